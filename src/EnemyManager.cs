/*
 * Drives the eight enemy spawn points found as child objects Pop_0 to Pop_7. Awake gives each
 * point the TouchManager taken from FadeManager and the camera index registered for mainCamera.
 * PopStart reads the current mission to set how many kills end spawning, then either restores
 * enemies from saved field data or starts the points, or only a boss point for boss missions.
 * AddPopCount counts kills and stops the points once the target is reached. The other methods act
 * on all points together: status windows, stopping, restarting, killing or removing every enemy,
 * and checking whether a boss battle has ended.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {

	/// <summary>
	/// This must match the number of Pop_ children. A missing child makes Find return null, and the
	/// GetComponent call in Awake then throws.
	/// </summary>
	const int ENEMY_MAX = 8;
	
	
	private PoPManager[] popList;
	private TouchManager touchManager;
	
	[SerializeField] private Camera mainCamera;
	
	/// <summary>
	/// nowPopCount is the running kill count, compared against targetPopCount in AddPopCount.
	/// </summary>
	[SerializeField] private int nowPopCount;
	/// <summary>
	/// The default of 8 is replaced by the mission's number when PopStart runs.
	/// </summary>
	[SerializeField] private int targetPopCount = 8;
	
	/// <summary>
	/// Stays -1 until Awake registers mainCamera with the TouchManager.
	/// </summary>
	private int cameraIndex = -1;
	
	// 制御対象Popにて利用
	public PoPManager[] GetPopList() { return popList; }
	// 現在の倒した数を返します。
	public int GetNowPopCount() { return nowPopCount; }

	// Use this for initialization
	void Awake () 
	{	
		// A FadeManager object must exist in the scene by Awake, because the shared TouchManager
		// is taken from it.
		GameObject fadeManager = GameObject.Find("FadeManager");
		FadeManager fadeManagerClass = fadeManager.GetComponent<FadeManager>();
		touchManager = fadeManagerClass.GetTouchManager();
		cameraIndex = touchManager.AddCamera(mainCamera);
		
		// Auto Popの監視情報を取得。
		popList = new PoPManager[ENEMY_MAX];
		
		for( int i=0; i<ENEMY_MAX; ++i )
		{
			Transform pop = this.transform.Find( "Pop_" + i );
			popList[i] = pop.GetComponent<PoPManager>();
			popList[i].SetTouchManager(touchManager);
			popList[i].SetCameraIndex(cameraIndex);
			
			popList[i].SetEnemyManager(this);
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Returns true only when no point has a pop count left and no point holds an enemy.
	/// </summary>
	public bool IsPopStop()
	{
		foreach( PoPManager pop in popList )
		{
			if( pop.GetPopCount() > 0 ) return false;
			if( pop.GetEnemyData() != null ) return false;
		}
		
		return true;
	}

	// ステータスウィンドウを開く
	public void PopWindowOpen()
	{
		foreach( PoPManager pop in popList )
		{
			// ステータス表示中なら除外。
			if( pop.IsStatusShow() ) continue;
			// アニメーションの最中ならば除外。
			if( pop.animation.isPlaying ) continue;
			// Ememyデータが無ければ、終了。
			if( pop.GetEnemyData() == null ) continue;
			// アイテムならば除外。
			if( pop.GetEnemyData().GetEnemyType() == ENEMY_TYPE.KIND_OF_ITEM ) continue;
			
			
			pop.gameObject.SetActive(true);
			// The window animation plays forward from its start only when SetStatus returns true.
			if( pop.SetStatus() ) {
				pop.animation[ "enemy_popwindow" ].speed = 1;
				pop.animation[ "enemy_popwindow" ].time = 0;
				pop.animation.Play("enemy_popwindow");
			}
		}
	}
	
	// ステータスウィンドウを閉じる
	public void PopWindowClose()
	{
		foreach( PoPManager pop in popList )
		{
			// ステータス表示中なら除外。
			if( ! pop.IsStatusShow() ) continue;
			// アニメーションの最中ならば除外。
			if( pop.animation.isPlaying ) continue;
			// タイプがステータスでないなら除外。
			if( pop.GetPopWindowType() != WINDOW_TYPE.STATUS ) continue;
			
			pop.SetStatusShow(false);
			// A speed of -1 starting from the clip's end plays the open animation backward, which
			// closes the window.
			pop.animation[ "enemy_popwindow" ].speed = -1;
			pop.animation[ "enemy_popwindow" ].time = pop.animation[ "enemy_popwindow" ].length;
			pop.animation.Play("enemy_popwindow");
		}
	}
	
	public void AddPopCount( int _add ) 
	{
		nowPopCount += _add;
		
		// When kills reach the target, every point stops except points holding an enemy whose ID
		// is 3000 or more. For example, with a target of 8 the seventh kill changes nothing and
		// the eighth stops the points.
		if( nowPopCount >= targetPopCount )
		{
			foreach( PoPManager pop in popList )
			{
				if(pop.GetEnemyData() != null && pop.GetEnemyData().GetID() >= 3000)continue;
				
				pop.SetStop();
			}
		}
	}
	
	/// <summary>
	/// An enemy counts as remaining while any point is not stopped or still holds an enemy.
	/// </summary>
	public bool IsEnemyRemaining()
	{
		foreach( PoPManager pop in popList )
		{
			if( ! pop.IsStop() ) return true;
			if( pop.GetEnemyData() != null ) return true;
		}
		
		return false;
	}
	
	// 現在の倒した数を0に戻します。
	// 指定のポップ後の終了体数を指定する値を_targetNumで渡します。
	public void ResetKillCount( int _targetNum )
	{
		// PopStart then sets targetPopCount from the current mission, which replaces _targetNum,
		// and adds the saved kill count on top of the zero set here.
		nowPopCount = 0;
		targetPopCount = _targetNum;
		
		PopStart();
	}
	
	public void PopStop()
	{
		foreach( PoPManager pop in popList )
		{
			pop.Init();
			pop.SetState( POP_STATE.STOP );
			pop.SetStop();
		}
	}

	public void PopStart()
	{	
		string[] mission_data = null;
		string[] this_save_data = null;
		
		// 現在対象の任務を探す。
		int current_mission_index = UserDataManager.GetCurrentMissionID();
		
		CommonProcess.GetMissionData( current_mission_index, out mission_data );
		
		// The kill target comes from the mission row. The saved kill count is then added to
		// whatever nowPopCount already holds.
		targetPopCount = int.Parse( mission_data[ParamConst.MISSION_DATA_PARAM_NUM] );
		
		// 敵を倒した状態のデータを取得。
		nowPopCount += UserDataManager.GetNowMissionKillCount();
		
		// 敵を倒した状態のデータを取得。
		
		
		if( UserDataManager.GetFieldEnemyData( out this_save_data ) ) {
			// 再開ポップスタート。
			for( int i=0; i<this_save_data.Length; ++i )
			{
				// Empty save slots are skipped. Each stored entry is a comma list giving the point
				// slot, pop count, enemy ID and HP.
				if( this_save_data[i] == string.Empty ) continue;
				// 敵の途中データを抽出。
				string[] this_enemy = this_save_data[i].Split( ","[0] );
				// ポップから確認したデータを使って、途中の状態で復元を立ち上げる。
				int pop_index = int.Parse( this_enemy[SaveParamConst.ADVENTURE_ENEMY_SLOT] );
				int this_pop_count = int.Parse( this_enemy[SaveParamConst.ADVENTURE_ENEMY_POP_COUNT] );
				int this_enemy_id = int.Parse( this_enemy[SaveParamConst.ADVENTURE_ENEMY_ID] );
				int this_enemy_hp = int.Parse( this_enemy[SaveParamConst.ADVENTURE_ENEMY_HP] );
				
				Debug.Log( "index=" + pop_index + " popCount=" + this_pop_count + " enemyID=" + this_enemy_id + " enemyHP=" + this_enemy_hp );
				
				popList[pop_index].SetPopCount( this_pop_count );
				popList[pop_index].SetEnemy( this_enemy_id, this_enemy_hp, POP_STATE.WAIT );
				// Each restored enemy with an ID from 0 to 2999 adds one through AddPopCount,
				// which can also stop the points if the target is reached.
				if(this_enemy_id >= 0 && this_enemy_id < 3000)
				{
					AddPopCount(1);
				}
			}
			
		}else{
			// ボスモンスターの場合は、ボスのみポップさせる。
			if( PopBossEnemy( mission_data ) ) return;
			// それ以外のパターン…
			foreach( PoPManager pop in popList )
			{
				// For a mission that is not a boss battle and has no saved field, every point
				// starts from INIT.
				pop.SetState( POP_STATE.INIT );
			}
		}
	}
	
	// ボスモンスターの場合は、ボスのみポップさせて、終了。
	private bool PopBossEnemy( string [] _param )
	{
		// ボスバトルの指定。
		int missionType = int.Parse( _param[ParamConst.MISSION_DATA_PARAM_MISSION_TYPE] );
		// ボスバトルならば…
		if( CommonProcess.IsBossBattle( missionType ) ) 
		{
			// ボスを探す。
			int bossEnemyID = -1;
			// The scan takes the first of the five enemy columns whose ID lies in 2000–2999. For
			// example, columns "", "15", "2003" give 2003.
			for( int i=0; i<5; ++i )
			{
				if( _param[ParamConst.MISSION_DATA_PARAM_POP_EN_1+i] == string.Empty ) continue;
				
				bossEnemyID = int.Parse( _param[ParamConst.MISSION_DATA_PARAM_POP_EN_1+i] );
				
				// エネミーIDがボス上限、下限の間ならば、それ以外は、無視。
				if( bossEnemyID >= 2000 && bossEnemyID < 3000 ) break;
				bossEnemyID = -1;
			}

			// ボスを探せ場合は、通常パターン。
			if( bossEnemyID > 0 )
			{
				popList[0].SetState( POP_STATE.INIT );
				popList[1].SetState( POP_STATE.INIT );
				popList[2].SetState( POP_STATE.INIT );
				popList[3].SetState( POP_STATE.INIT );
				popList[4].SetState( POP_STATE.INIT );
				popList[5].SetState( POP_STATE.INIT );
				
				popList[6].SetEnemy( bossEnemyID, POP_STATE.WAIT );
				
				popList[7].SetState( POP_STATE.INIT );
			}
			
			return true;
		}
		
		return false;
	}
	
	public void RestartPop()
	{
		foreach( PoPManager pop in popList )
		{
			pop.RestartPop();
		}
	}
	
	// 敵を全て死亡させる。
	public void AllDeth()
	{
		foreach( PoPManager pop in popList )
		{
			if( pop.GetEnemyData() != null )
			{
				// Death is called on the enemy here, while AllRemove below calls Remove(false)
				// instead. In both cases each point's enemy reference is dropped and the point is
				// stopped.
				pop.GetEnemyData().Death();
				pop.RemoveEnemyData();
			}
			
			pop.SetStop();
		}
	}
	// 敵を全て消えた状態にする。
	public void AllRemove()
	{
		foreach( PoPManager pop in popList )
		{
			if( pop.GetEnemyData() != null )
			{
				pop.GetEnemyData().Remove(false);
				pop.RemoveEnemyData();
			}
			
			pop.SetStop();
		}
	}
	
	// チェインイベントならば、FALSEを返します。
	// ボスが倒れた状態ならば、TRUEを返します。
	// ボスが一体も配置されて無い状態ならば、TRUEを返します。
	public bool BossBattleEndCheck()
	{
		// 現在対象の任務を探す。
		int current_mission_index = UserDataManager.GetCurrentMissionID();
		// ミッションデータを抽出。
		string [] mission_data = null;
		CommonProcess.GetMissionData(current_mission_index, out mission_data );
		// チャートジャンプなら…
		int missionType = int.Parse( mission_data[ParamConst.MISSION_DATA_PARAM_MISSION_TYPE] );
		// A mission that is not a boss battle returns false at once.
		if( ! CommonProcess.IsBossBattle( missionType ) ) return false;
		
		// ポップ対象の数だけ回します。
		foreach( PoPManager pop in popList )
		{
			EnemyData ed = pop.GetEnemyData();
			// 敵データが無い場合はスルー
			if( ed == null ) continue;
			// 敵idがboss_idなら
			if( CommonProcess.IsBoss( ed.GetID() ) ) return false;
		}
		
		Debug.Log("BossBattleEndCheck()");
		
		return true;
	}
}
