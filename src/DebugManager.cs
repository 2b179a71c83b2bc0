/*
 * A debug screen drawn with IMGUI. Start copies the saved level, HP, EXP, money, attention flags,
 * three cheat flags and chart position into private fields. OnGUI edits those fields with text
 * boxes, sliders and toggles, and the edits stay in memory until Save writes them back through
 * UserDataManager and flushes PlayerPrefs. Init deletes every PlayerPrefs key, writes starting
 * values and reloads the fields. Other buttons unlock all scenario picture-book flags and quests,
 * mark unlocked quests as cleared, and empty the asset bundle cache.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour {
	
	
	// プレーヤーのステータス関連
	private int nowHP;
	private int myMoney;
	private int nowExp;
	private int maxHP;
	private int maxExp;
	
	// プレイヤーデータ
	private int isAttentionQuest = 0;
	private int isAttentionMemory = 0;
	private int isAttentionData = 0;
	
	// シナリオデータ
	private int chartID;
	
	private int lv = 1;
	/// <summary>
	/// lv is the level whose max HP and next-level EXP are loaded, and nowLv is the level being
	/// edited. OnGUI compares the two to know when to reload those limits.
	/// </summary>
	private int nowLv;
	/// <summary>
	/// Entry i is cheat ENUM_CHEAT.POWERUP + i, so the three entries depend on the cheat values
	/// following POWERUP in order. The toggles label them attack doubled, inn half price and goods
	/// half price.
	/// </summary>
	private bool [] cheatFlagList = new bool[3];
	
	private Vector2 scrollPos = new Vector2( 0, 0) ;


	// Use this for initialization
	void Start () {
		LoadSaveData();
	}
	
	private void LoadSaveData()
	{
		// LV。
		lv = UserDataManager.GetLV();
		nowLv = lv;
		
		// 今のHP。
		nowHP = UserDataManager.GetHP();
		
		// 今の経験値。
		nowExp = UserDataManager.GetExp();
		
		// 持っているお金。
		myMoney = UserDataManager.GetMoney();
		
		// レベルから、最大HPと最大経験値を取得。
		string [] chara_param;
		// maxHP and maxExp come from the player data row for the level. They only set the upper
		// ends of the HP and EXP sliders and are never saved.
		CommonProcess.GetPlayerData( lv, out chara_param );
		maxHP = int.Parse( chara_param[ParamConst.PLAYER_PARAM_MAX_HP] );
		maxExp = int.Parse( chara_param[ParamConst.PLAYER_PARAM_NEXT_EXP] );
		
		// 行動要請関連(0 = 無効, 1 = 有効)
		isAttentionQuest = UserDataManager.GetAttention("ATTENTION_QUEST");
		isAttentionMemory = UserDataManager.GetAttention("ATTENTION_MEMORY");
		isAttentionData = UserDataManager.GetAttention("ATTENTION_DATA");
		
		// チート関連
		for( int i=0; i<3; ++i ) cheatFlagList[i] = UserDataManager.GetCheat( (int)ENUM_CHEAT.POWERUP + i );
		
		// シナリオの進行状態。
		chartID = UserDataManager.GetChartNowPosition();
	}
	
	
	// Update is called once per frame
	void Update () {

	}
	
	void OnGUI()
	{
		GUILayout.BeginHorizontal("box");
			// Goto Title
			if( GUILayout.Button( "Go to Title", GUILayout.Height(100) ) ) {
				// Loading the title scene drops any edits not yet written by Save.
				Application.LoadLevel("Title");
				return;
			}
			// Save
			if( GUILayout.Button( "Save", GUILayout.Height(100) ) ) {
				// LV。
				UserDataManager.SetLV( lv );
				// 今のHP。
				UserDataManager.SetHP( nowHP );
				// 今の経験値。
				UserDataManager.SetExp( nowExp );
				// 持っているお金。
				UserDataManager.SetMoney( myMoney );
				// 行動要請関連(0 = 無効, 1 = 有効)
				UserDataManager.SetAttention( "ATTENTION_QUEST", isAttentionQuest );
				// Attention values are stored as ints, where 0 means off and 1 means on.
				UserDataManager.SetAttention( "ATTENTION_MEMORY", isAttentionMemory );
				UserDataManager.SetAttention( "ATTENTION_DATA", isAttentionData );
				// チート関連
				for( int i=0; i<3; ++i ) UserDataManager.SetCheat( (int)ENUM_CHEAT.POWERUP + i, cheatFlagList[i] );
				// シナリオの進行状態。
				UserDataManager.SetChartNowPosition( chartID );
				// 保存。
				PlayerPrefs.Save();
			}
			// Init
			if( GUILayout.Button( "Init", GUILayout.Height(100) ) ) {
				// セーブに関するデータを削除。
				PlayerPrefs.DeleteAll();
				// LVに関して再設定。
				UserDataManager.SetLV( 1 );
				// HPに関して再設定。
				UserDataManager.SetHP( CommonProcess.GetMaxHP() );
				// 経験値に関して再設定。
				UserDataManager.SetExp( 0 );
				// お金に関して再設定。
				UserDataManager.SetMoney( 1000 );
				// アイテムスロットに関して再設定。
				UserDataManager.LoadItemSlot();
				// The slots are loaded first so that itemSlotList exists. Every slot is then
				// marked empty with -1 and saved.
				for( int i=0; i<UserDataManager.itemSlotList.Length; ++i ) {
					UserDataManager.itemSlotList[i].itemIndex = -1;
				}
				UserDataManager.SaveItemSlot();
				// アイテムストックに関して再設定。
				UserDataManager.LoadItemStock();
				// Every stock count is set to zero before the stock list is saved back.
				for( int i=0; i<UserDataManager.itemStockList.Length; ++i ) {
					UserDataManager.itemStockList[i] = 0;
				}
				UserDataManager.SaveItemStock();
				// 行動回復に関して再設定。
				UserDataManager.SetRecoveryTime( System.DateTime.Now );
				// 行動要請関連(0 = 無効, 1 = 有効)
				UserDataManager.SetAttention( "ATTENTION_QUEST", SaveParamConst.ATTENTION_FLAG_NONE );
				UserDataManager.SetAttention( "ATTENTION_MEMORY", SaveParamConst.ATTENTION_FLAG_NONE );
				UserDataManager.SetAttention( "ATTENTION_DATA", SaveParamConst.ATTENTION_FLAG_NONE );
				// チート
				for( int i=0; i<3; ++i ) UserDataManager.SetCheat( (int)ENUM_CHEAT.POWERUP + i, false );
				// チャートIDを戻す。
				UserDataManager.ResetChartID();
				// 解放済みシナリオを戻す。
				UserDataManager.ResetPictureBookReleaseFlag();
				// クエスト討伐数対象リセット
				UserDataManager.ResetQuestTargetNum();
				// 退治した敵の数を0にする。
				UserDataManager.ResetFieldEnemyData();
				// チュートリアルフラグリセット
				UserDataManager.ResetTutorialFlag();
				// レビュー済フラグリセット
				UserDataManager.SetMoveReview( false );
				// 保存。
				PlayerPrefs.Save();

				// データ再読み込み
				LoadSaveData();
				// Reloading refills the fields from the freshly written save. The return skips
				// drawing the rest of the screen for this frame.
				return;
			}
		GUILayout.EndHorizontal();

		// Main
		scrollPos = GUILayout.BeginScrollView(scrollPos, false, true, GUILayout.Width(Screen.width) );
		
		GUILayout.BeginVertical("box");
			GUILayout.BeginHorizontal("box");
				GUILayout.Space(20);
				GUILayout.Label("LV:");
				// The text box shows lv, the last applied level. Input that is not a number keeps
				// nowLv unchanged, and the slider below then clamps the value to 1–99.
				nowLv = int.TryParse( GUILayout.TextField( lv.ToString() ), out int typedLv ) ? typedLv : nowLv;

			GUILayout.EndHorizontal();
			// The slider's clamped value is what reaches the level-change check further down. For
			// example, typing 150 gives 99.
			nowLv = (int) GUILayout.HorizontalSlider( (float) nowLv, 1, 99, GUILayout.Height(50) );
					
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("box");
			GUILayout.BeginHorizontal("box");
				GUILayout.Space(20);
				GUILayout.Label("HP:");
				nowHP = int.TryParse( GUILayout.TextField( nowHP.ToString() ), out int typedHp ) ? typedHp : nowHP;
			GUILayout.EndHorizontal();
			// HP is clamped to the range 0 to maxHP of the current level in the same frame. With
			// maxHP 80, a typed 500 becomes 80.
			nowHP = (int) GUILayout.HorizontalSlider( (float) nowHP, 0, (float)maxHP, GUILayout.Height(50) );
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("box");
			GUILayout.BeginHorizontal("box");
				GUILayout.Space(20);
				GUILayout.Label("EXP:");
				nowExp = int.TryParse( GUILayout.TextField( nowExp.ToString(), maxExp ), out int typedExp ) ? typedExp : nowExp;
			GUILayout.EndHorizontal();
			// EXP is clamped to the range 0 to maxExp in the same way as HP.
			nowExp = (int) GUILayout.HorizontalSlider( (float) nowExp, 0, (float)maxExp, GUILayout.Height(50) );
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("box");
			GUILayout.BeginHorizontal("box");
				GUILayout.Space(20);
				GUILayout.Label("所持金:");
				myMoney = int.TryParse( GUILayout.TextField( myMoney.ToString(), 999999999 ), out int typedMoney ) ? typedMoney : myMoney;
			GUILayout.EndHorizontal();
			// The money slider runs from 0 to 1,000,000,000, and its float value is cast back to
			// int.
			myMoney = (int) GUILayout.HorizontalSlider( (float) myMoney, 0, 1000000000, GUILayout.Height(50) );
		GUILayout.EndVertical();
		

		// LVがかわったら、|最大HP|最大経験値|を更新。
		if( lv != nowLv ) {
			lv = nowLv;
			string [] chara_param;
			CommonProcess.GetPlayerData( lv, out chara_param );
			maxHP = int.Parse( chara_param[ParamConst.PLAYER_PARAM_MAX_HP] );
			maxExp = int.Parse( chara_param[ParamConst.PLAYER_PARAM_NEXT_EXP] );
			if( maxHP < nowHP ) nowHP = maxHP;
			if( maxExp < nowExp ) nowExp = maxExp - 1;
		}

		// Cheat
		GUILayout.BeginHorizontal("box");
			GUILayout.Space(30);
			// Each toggle only changes the in-memory flag, which is saved when Save is pressed.
			cheatFlagList[0] = GUILayout.Toggle( cheatFlagList[0], "攻撃力２倍", GUILayout.Height(30) );
			cheatFlagList[1] = GUILayout.Toggle( cheatFlagList[1], "たびの宿半額", GUILayout.Height(30) );
			cheatFlagList[2] = GUILayout.Toggle( cheatFlagList[2], "商品半額", GUILayout.Height(30) );
			
		GUILayout.EndHorizontal();
		
		// Chart Control
		
		GUILayout.BeginHorizontal("box");
			GUILayout.Label( "Chart ID:" );
			// The chart ID has no slider, so any integer typed here is kept until Save.
			chartID = int.TryParse( GUILayout.TextField( chartID.ToString() ), out int typedChartID ) ? typedChartID : chartID;
		GUILayout.EndHorizontal();
		
		
		GUILayout.BeginHorizontal("box");
			if( GUILayout.Button( "全シナリオ・図鑑解放", GUILayout.Height(100) ) ) {
				// 全シナリオを解放。
				string [] chart_param;
				int id = 0;
				// The loop walks chart ids from 0 until it reaches a row whose first field is eof,
				// adding each row's picture-book flag as released. When it stops, id holds the
				// number of rows read before eof.
				for( ;true;id++)
				{
					CommonProcess.GetChartParam( id, out chart_param );
					if(chart_param[0] == "eof")
					{
						break;
					}else{
						// 解放済みシナリオの配列に追加
						UserDataManager.AddPictureBookReleaseFlag( chart_param[ParamConst.CHART_PARAM_PICTUREBOOK_FLAG] );
					}
				}
				
				// 現在のチャート位置。
				print(id);
				// 取得。
				int now_chart_id = UserDataManager.GetChartNowPosition();
				// 登録。
				UserDataManager.SetChartNowPosition( id );
				
				// 現在のチャート位置。
				UserDataManager.SetChartNowPosition( now_chart_id );
			}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("box");
			// クエスト全て解放・クリアボタン
			if(GUILayout.Button("全クエスト解放",GUILayout.Height(100)))
			{
				// クエストデータ
				TextAsset text_asset = Resources.Load("DATA/quest_data") as TextAsset;
				// The quest table is split on newlines, and a line that is exactly eof ends the
				// scan.
				string[] data_list = text_asset.text.Split("\n"[0]);
				for( int i=0; i<data_list.Length; ++i )
				{
					if( data_list[i] == "eof" ) break;
					string[] param = data_list[i].Split(","[0]);
					int this_id = int.Parse( param[ParamConst.QUEST_PARAM_NO] );
					string[] this_save_data;
					
					// Each quest's saved entry is fetched, its start field is set to True, and it
					// is written back under the same quest number.
					UserDataManager.GetQuestItemSaveData( this_id, out this_save_data );
					this_save_data[SaveParamConst.QUEST_ITEM_PARAM_START] = true.ToString();
					UserDataManager.SetQuestItemSaveData( this_id, this_save_data );
				}
			}
			if(GUILayout.Button("解放済みクエストのクリア",GUILayout.Height(100)))
			{
				// クエストデータ
				TextAsset text_asset = Resources.Load("DATA/quest_data") as TextAsset;
				string[] data_list = text_asset.text.Split("\n"[0]);
				for( int i=0; i<data_list.Length; ++i )
				{
					if( data_list[i] == "eof" ) break;
					string[] param = data_list[i].Split(","[0]);
					int this_id = int.Parse( param[ParamConst.QUEST_PARAM_NO] );
					string[] this_save_data;
					
					// データが無いものは除外
					if( ! UserDataManager.GetQuestItemSaveData( this_id, out this_save_data ) ) continue;
					this_save_data[SaveParamConst.QUEST_ITEM_PARAM_START] = true.ToString();
					this_save_data[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] = true.ToString();
					this_save_data[SaveParamConst.QUEST_ITEM_PARAM_GET_REWARD] = false.ToString();
					this_save_data[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM] = param[ParamConst.QUEST_PARAM_NUM];
					UserDataManager.SetQuestItemSaveData( this_id, this_save_data );
				}
			}
		GUILayout.EndHorizontal();
		
		if(GUILayout.Button("アセットバンドルのキャッシュ全削除",GUILayout.Height(100)))
		{
			// Caching.CleanCache deletes every asset bundle held in Unity's download cache.
			Caching.CleanCache();
		}

		GUILayout.EndScrollView();
	}
}
