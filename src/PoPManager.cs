/*
 * Runs one spawn point as a per-frame state machine. Update dispatches on state: RestartPop draws
 * how many enemies to spawn and a delay, TimerWait hands over to Pop when the delay nearly runs
 * out, Pop creates an enemy for the current mission, and Wait restarts the timer once
 * RemoveEnemyData clears the enemy reference. That enemy field is the signal shared by all steps,
 * and no new spawn happens while it is set. isStop and popCount end the cycle. The status or
 * message window opens and closes with one animation clip played forward or backward, and SetEnemy
 * and ForcingPop let other code place an enemy or spawn one without the timer.
 */
using UnityEngine;
using System;

//-----------------------------------------------------------------------------
// @brief   ポップの管理クラス
//          ★ View ★
//-----------------------------------------------------------------------------
public class PoPManager : MonoBehaviour
{
    /// <summary>
    /// The enemy currently spawned here, or null when the point is empty; Pop, Wait and ForcingPop
    /// all branch on whether it is null.
    /// </summary>
    [SerializeField]
    private EnemyData           enemy;

    private GameObject          enemyParent;                // 敵の親です
    public TouchManager         touchManager    = null;     // タッチ管理クラスです
    private EnemyManager        enemyManager    = null;     // 敵の管理クラスです
    [SerializeField]
    private bool                isStatusShow    = false;    // ステータスを表示しているかフラグです
    [SerializeField]
    private bool                isStop          = false;    // 停止フラグです
    [SerializeField]
    private POP_STATE           state           = POP_STATE.STOP;   // 状態です
    /// <summary>
    /// Absolute wall-clock time of the next spawn, compared against DateTime.Now, so the delay runs
    /// on the system clock and not on Unity's scaled game time.
    /// </summary>
    private DateTime            popTime         = DateTime.Now;     // ポップタイミングです
    private PopWindow           popWindow       = null;             // ポップウィンドウクラスです
    [SerializeField]
    private int                 popCount        = 0;                // ポップカウンタです
    /// <summary>
    /// Passed unchanged to every enemy creation call; it stays -1 until SetCameraIndex is called.
    /// </summary>
    public int                  cameraIndex = -1;

    // 現在の状態を取得します
    public POP_STATE GetState()                         {   return state;   }

    // 状態を設定します
    public void SetState( POP_STATE _state )            {   state = _state; }

    // 現在の敵を取得します
    public EnemyData GetEnemyData()     {   return enemy;   }

    public void SetTouchManager( TouchManager _manager )
    {
        touchManager = _manager;
    }

    public void SetCameraIndex(int _index)
    {
        cameraIndex = _index;
    }

    // 敵の管理クラスを設定します
    public void SetEnemyManager( EnemyManager _manager )    {   enemyManager = _manager;    }

    // ステータス表示しているかを返します
    public bool IsStatusShow()          {   return isStatusShow;    }
    // ステータス表示フラグを設定します
    public void SetStatusShow( bool _flag ) {   isStatusShow = _flag;   }

    // ストップしてるかを返します
    public bool IsStop()                {   return isStop;          }
    // ストップさせます
    public void SetStop()               {   popCount = 0; isStop = true;    }

    // 出現回数を返します
    public int  GetPopCount()           { return popCount;  }
    // 出現回数を設定します
    public void SetPopCount( int _count ) { popCount = _count;  }

    //-----------------------------------------------------
    // 起動時に呼ばれます
    private void Awake()
    {
        // 必要なコンポーネントを取得します
        Transform trans = gameObject.transform.Find( "Enemy" );
        // Both child objects, Enemy and popwindow, must exist under this object for these lookups
        // to succeed; spawned enemies are parented under Enemy.
        enemyParent = trans.gameObject;

        trans = gameObject.transform.Find( "popwindow" );
        popWindow = trans.GetComponent< PopWindow >();
    }

    //-----------------------------------------------------
    // 開始時に呼ばれます
    private void Start()
	{
	}
	
    //-----------------------------------------------------
    // 更新毎に呼ばれます
	private void Update ()
    {
        // STOP has no case, so a stopped point stays idle until Init, RestartPop, ForcingPop or
        // SetEnemy changes the state.
        switch ( state )
        {
            // 初期化
            case POP_STATE.INIT :           Init();                     break;

            // 出現までのタイマー待ち
            case POP_STATE.TIMER_WAIT :     TimerWait();                break;

            // 出現する
            case POP_STATE.POP :            Pop();                      break;

            // 敵が撃破するまで待機
            case POP_STATE.WAIT :           Wait();                     break;
        }
	}

    //-----------------------------------------------------
    // 初期化
    public void Init()
    {
        // 初期化状態からリポップしてもいいように状態変更
        RestartPop();

        // ウィンドウを無効に
        popWindow.gameObject.SetActive( false );
    }

    //-----------------------------------------------------
    // 出現までのタイマー待ち
    private void TimerWait()
    {
        TimeSpan span = popTime - System.DateTime.Now;

        // The stop flag is checked before the delay, so a stop requested while waiting takes
        // effect on the next frame.
        if ( isStop )
        {
            state = POP_STATE.STOP;
            return;
        }

        // Moves on once less than one second remains; for example, a 3000 ms delay reaches POP
        // about 2 seconds after SetPopTime.
        if ( span.TotalSeconds < 1 )
        {
            state = POP_STATE.POP;
        }
    }

    //-----------------------------------------------------
    // 出現する
    private void Pop()
    {
        if ( isStop )
        {
            state = POP_STATE.STOP;
            return;
        }

        // An enemy already present, such as one placed by SetEnemy, is not replaced; control just
        // moves on to waiting for it.
        if ( enemy != null )
        {
            state = POP_STATE.WAIT;
            return;
        }

        if ( popCount <= 0 )
        {
            SetStop();
            return; 
        }

        // 敵データを作成します
        enemy = EnemyData.CreateFromMissionID( UserDataManager.GetCurrentMissionID(), 
                                               this , enemyParent.transform, Vector3.zero, 11 ,touchManager,cameraIndex);

        // もし、敵が作れなかったら、処理を止めます
        if ( enemy == null )
        {
            // A failed creation ends the cycle instead of retrying on every frame.
            SetStop();
            return;
        }

        // ポップウィンドウに現在の敵を設定
        popWindow.SetEnemyData( enemy );

        // 出現アニメ
        enemy.animation.Play( "enemy_pop" );

        // 状態表示をOFF
        isStatusShow = false;

        //-------------------------------------------
        // ミッションを取得
        string[]        missionData;
        CommonProcess.GetMissionData( UserDataManager.GetCurrentMissionID(), out missionData );

        // 状態進化カウント
        if ( enemy.GetID() < 3000 )
        {
            // Only enemies whose ID is below 3000 are counted by the enemy manager and consume
            // popCount; other enemies spawn without using up the count.
            enemyManager.AddPopCount(1);

            // カウントを進める
            popCount--;

            // もし、ポップカウントが０以下なら、停止状態へ移行する
            if ( popCount <= 0 )
            {
                // With popCount at 1 this spawn is the last one: isStop is set while the enemy is
                // still alive, so Wait later goes to STOP instead of restarting the timer.
                SetStop();
            }
        }

        state = POP_STATE.WAIT;
    }

    //-----------------------------------------------------
    // 敵を撃破するまで待機
    private void Wait()
    {
        // まだ敵が存在するなら、戻る
        if ( enemy != null )            {   return; }

        // もし、ストップフラグがたったら、ストップ状態に移行する
        if ( isStop )
        {
            // popCount is zeroed again so GetPopCount reports nothing left to spawn.
            popCount = 0;
            state = POP_STATE.STOP;
            return;
        }

        // タイマーの初期化
        SetPopTime();

        state = POP_STATE.TIMER_WAIT;
    }

    //-----------------------------------------------------
    // ポップした敵を外部から削除します
    public void RemoveEnemyData()
    {
        // Clearing the reference is what lets Wait stop returning early and schedule the next
        // spawn.
        enemy = null;

        // ステータス表示中なら、ステータス画面を閉じる
        if ( isStatusShow )
        {
            // Playing the opening clip backwards from its end closes the window;
            // ShowStatusAnimaEnd and CloseStatusAnimaEnd read this negative speed to tell the
            // direction.
            base.animation["enemy_popwindow"].speed = -1;
            base.animation["enemy_popwindow"].time = base.animation["enemy_popwindow"].length;
            base.animation.Play( "enemy_popwindow" );
            isStatusShow = false;
        }
    }

    //-----------------------------------------------------
    // ポップを強制で行います
    public void ForcingPop()
    {
        // 現在、敵がポップしているなら表示しない
        if ( enemy != null )   {   return;   }

        // Skips the timer only; Pop still checks isStop and popCount on the next frame.
        state = POP_STATE.POP;
    }

    //-----------------------------------------------------
    // ポップし直します
    public void RestartPop()
    {
        isStop = false;

        // Unity's integer Random.Range excludes the maximum, so 0 to 4 enemies are drawn, and a
        // draw of 0 stops the point at once.
        popCount = UnityEngine.Random.Range( 0, 5 );

        if ( popCount == 0 )
        {
            isStop = true;
            state = POP_STATE.STOP;
            return;
        }

        // タイマーの初期化
        SetPopTime();

        // タイマー状態に変更
        state = POP_STATE.TIMER_WAIT;
    }

    //-----------------------------------------------------
    // ポップタイミングを設定します
    private void SetPopTime()
    {
        // Gives 1000 to 3499 ms, because the integer upper bound is exclusive.
        int             time    = UnityEngine.Random.Range( 1000, 3500 );

        popTime = DateTime.Now.AddMilliseconds( time );
    }

    //-----------------------------------------------------
    // 状態表示が開いたときのアニメ終了直後
    public void ShowStatusAnimaEnd()
    {
        // Both end callbacks run for either direction of the same clip, so a negative speed marks
        // a close and is ignored here.
        if ( base.animation["enemy_popwindow"].speed < 0 )     { return; }

        isStatusShow = true;
    }

    //-----------------------------------------------------
    // 状態表示が閉じたときのアニメ終了直後
    public void CloseStatusAnimaEnd()
    {
        // 開く方向なら処理を終える
        if ( base.animation["enemy_popwindow"].speed > 0 )  { return; }

        isStatusShow = false;

        // A message window removes its enemy when it closes, which clears the field and lets Wait
        // move on.
        if ( popWindow.GetWindowType() == WINDOW_TYPE.MESSAGE && enemy != null )
        {
            enemy.Remove( true );
            enemy = null;
        }

        // ウィンドウを閉じる
        popWindow.CloseWindow();
    }

    //-----------------------------------------------------
    //　現在のポップウィンドウの状態を返す
    public WINDOW_TYPE GetPopWindowType()
    {
        return popWindow.GetWindowType();
    }

    //-----------------------------------------------------
    // メッセージを表示する
    public bool SetMessage()    {   return popWindow.SetMessage();  }

    //-----------------------------------------------------
    // ステータスを表示する
    public bool SetStatus()    {   return popWindow.SetStatus();   }

    //-----------------------------------------------------
    // 敵を出現させる( IDは敵マスタから通常ポップさせるものとする )
    public void SetEnemy( int _id, int _hp, POP_STATE _state )
    {
        // ステイトを変更
        state = _state;

        // Any current enemy is removed first, so the point never holds more than one enemy.
        if ( enemy != null )
        {
            enemy.Remove( false );
            enemy = null;
        }

        // 敵指定なしで飛ばされてきたら、このままリターンする
        if ( _id < 0 )
        {
            // A negative ID only clears the point: the window is hidden, the stop flag is cleared,
            // and the state set above is kept.
            isStop = false;
            isStatusShow = false;
            popWindow.gameObject.SetActive( false );
            return;
        }

        // 敵データを作成します
        enemy = EnemyData.CreateFromEnemyID( _id, this, enemyParent.transform, Vector3.zero, 11 ,touchManager,cameraIndex );

        // もし、敵が作れなかったら、処理を止めます
        if ( enemy == null ) { return; }

        // 敵体力設定
        enemy.SetHp( _hp );

        // ポップウィンドウに現在の敵を設定
        popWindow.SetEnemyData( enemy );

        // 出現アニメ
        enemy.animation.Play( "enemy_pop" );

        // 状態表示をOFF
        isStop = false;
        isStatusShow = false;
        popWindow.gameObject.SetActive( false );
    }

    //-----------------------------------------------------
    // 敵を出現させる( IDは敵マスタから通常ポップさせるものとする )
    public void SetEnemy( int _id, POP_STATE _state )
    {
        // ステイトを変更
        state = _state;

        if ( enemy != null )
        {
            enemy.Remove( false );
            enemy = null;
        }

        // 敵指定なしで飛ばされてきたら、このままリターンする
        if ( _id < 0 )
        {
            // Unlike the overload that takes HP, this one leaves isStop unchanged, so a stopped
            // point stays stopped after a placement.
            isStatusShow = false;
            popWindow.gameObject.SetActive( false );
            return;
        }

        // 敵データを作成します
        enemy = EnemyData.CreateFromEnemyID( _id, this, enemyParent.transform, Vector3.zero, 11 ,touchManager,cameraIndex );

        // もし、敵が作れなかったら、処理を止めます
        if ( enemy == null ) { return; }

        // ポップウィンドウに現在の敵を設定
        popWindow.SetEnemyData( enemy );

        // 出現アニメ
        enemy.animation.Play( "enemy_pop" );

        // 状態表示をOFF
        isStatusShow = false;
        popWindow.gameObject.SetActive( false );
    }
}
