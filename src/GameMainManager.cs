/*
 * Runs the main game screen as a state machine that Update advances once per frame, where each
 * state handler polls a dialog, event, fade or touch component and switches state when that
 * component reaches a given state. Init finds the cross-scene fade, touch, sound, ad and common UI
 * objects, registers cameras and colliders, then calls CheckChartID, which reads the saved chart
 * position to pick a field battle, a mission start banner, a story event page or a move to the
 * world map. The stay, item list, point shop and tutorial dialogs all share the dialog camera,
 * enabled when one opens and disabled when the path returns to MAIN. While a tutorial's flag is
 * unset it is shown first, and nextState records where to continue once it closes. Field enemy
 * data is saved on pause and quit except in INIT and MEMORY.
 */
using UnityEngine;

/// <summary>
/// INTERRUPT, IN_ANIMA, OUT_ANIMA, SCENE_MOVE, DIALOG_TEST and MEMORY_OUT have no case in
/// MainStateProcess, so nothing is polled in them; the public methods such as EndInterrupt,
/// InAnimaEnd and OutAnimaEnd move the screen on from these states.
/// </summary>
public enum MAIN_STATE
{
    INIT,
    INTERRUPT,//割り込み
    MAIN,//戦闘
    SHOW_STATUS,

    STAY,//ダイアログ(宿泊)
    DIALOG_RESULT,//ダイアログ(それ以外の共通リザルト)
    DIALOG_MOVE_POINT_SHOP,//ダイアログ(移動系)

    IN_ANIMA,//待機
    OUT_ANIMA,//待機
    MEMORY,//イベントイン

    SCENE_MOVE,

    DIALOG_TEST,//テスト

    ITEM_LIST_IN,
    ITEM_LIST,
    MEMORY_OUT,
    TUTORIAL,
}

/// <summary>
/// ゲームメインマネージャー
/// 画面上部の要素とプレイヤーとＢＧを除く殆どの処理を行っている
/// だからといってまとめるんじゃなかった
/// </summary>
public class GameMainManager : MonoBehaviour
{
    /// <summary>
    /// Starts at INIT, so the first Update runs Init; every branch of the CheckChartID call that
    /// Init makes sets another state, which keeps Init from running twice.
    /// </summary>
    [SerializeField]
    private MAIN_STATE state;

    /// <summary>
    /// Target state that DialogTutorial switches to after the tutorial dialog ends; it is set
    /// together with each switch to TUTORIAL.
    /// </summary>
    private MAIN_STATE nextState;

    private FadeManager fadeManager;
    private TouchManager touchManager;
    private SoundManager soundManager;
    private CommonUIManager commonUIManager;
    private AdManager adManager;

    /// <summary>
    /// Indices returned by touchManager.AddCamera in Init, used to index InputData.tap; they stay
    /// -1 until then.
    /// </summary>
    private int mainCameraIndex = -1;
    private Camera mainCamera;
    [SerializeField]
    private Camera uiCamera;
	private int uiCameraIndex = -1;
    [SerializeField]
    private Camera dialogCmaera;

    // ＢＧ管理用
    [SerializeField]
    private BGManager bgManager;
    // 敵（スライム）生成用
    [SerializeField]
    private EnemyManager enemyManager;

    //プレイヤー管理用
    [SerializeField]
    private PlayerManager playerManager;

    //宿泊イベント
    [SerializeField]
    private DialogYesNo dialogStay;
    /// <summary>
    /// Read from dialogStay on first use and kept; isMoneyShortage is set in Stay when YES is
    /// chosen without enough money, and is checked once the dialog reports RESULT_1 to choose the
    /// point shop dialog over returning to MAIN.
    /// </summary>
    StayPrice stayPrice;
    bool isMoneyShortage;

    //ダイアログ(リザルト用)
    [SerializeField]
    private DialogOneButton dialogResult;

    //ダイアログ(移動系)
    [SerializeField]
    private DialogYesNo dialogMovePointShop;

    [SerializeField]
    private DialogTutorial dialogTutorial;

    //サイドメニューのボタン
    [SerializeField]
    private ButtonObject buttonItem;
    /// <summary>
    /// Filled in Init from buttonItem children named by slot index.
    /// </summary>
    private ItemSlotMini[] itemSlotList = new ItemSlotMini[SaveParamConst.ITEM_SLOT_NUM];

    [SerializeField]
    private DialogItemList dialogItemList;

    //SE
    [SerializeField]
    private AudioClip seleceSE;
	[SerializeField]
	private AudioClip staySE;
	/// <summary>
	/// Index returned by soundManager.AddBGM in PlayCurrentMissionBGM.
	/// </summary>
	private int bgmIndex = -1;
    private int selectSEIndex = -1;
	private int staySeIndex = -1;

    //割り込み(ミッションはじめ、クリアー)用背景
    //実体はTouchManagerにある
    [SerializeField]
    private InterruptManager interruptManager;

    //イベントシーン(回想画面)
    [SerializeField]
    private Camera eventCamera;
    [SerializeField]
    private EventManager eventManager;
    [SerializeField]
    //イベントシーン用カメラ管理リスト
    private Camera[] cameraList;
    [SerializeField]
    private SpriteRenderer pageWindow;
    [SerializeField]
    private GameObject pageObject;
    [SerializeField]
    private SpriteRenderer whiteFade;
    //イベント画面でのみ
    private string selectMemoryFileName = string.Empty;

    /// <summary>
    /// Result of CameraAspectSetting for the event camera; when true the top ad is hidden while an
    /// event page shows and shown again in OutAnimaEnd.
    /// </summary>
    private bool isHideAd;

    //暫定的機能
    [SerializeField]
    private SpriteNumber targetCount;
    /// <summary>
    /// Kill target of the current mission, taken from mission data in CheckChartID; the counter
    /// shows it minus the kill count, so a target of 10 with 3 kills shows 7.
    /// </summary>
    [SerializeField]
    private int targetNum;
    private bool isNextEvent;//ミッションクリア中に次のストーリーイベントがあるか

    /// <summary>
    /// TutorialType, as an int, whose flag DialogTutorial sets when the open tutorial dialog
    /// closes.
    /// </summary>
    private int selectTutorialSaveIndex = -1;

    public MAIN_STATE GetState()
    {
        return state;
    }

    // Use this for initialization
    void Awake()
    {
        // Taken from this object, so the component has to sit on the main camera.
        mainCamera = GetComponent<Camera>();

        CommonProcess.CheckCommonObject();

        // Every dialog is hidden before the first Update, so nothing shows until a state opens it.
        if (dialogStay != null)
        {
            dialogStay.SetActive(false);
        }

        if (dialogResult != null)
        {
            dialogResult.SetActive(false);
        }

        if (dialogMovePointShop != null)
        {
            dialogMovePointShop.SetActive(false);
        }

        if (dialogTutorial != null)
        {
            dialogTutorial.SetActive(false);
        }

        if (dialogItemList != null)
        {
            dialogItemList.SetActive(false);
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        MainStateProcess();
    }

    /// <summary>
    /// PopWindowClose runs every frame in MAIN, STAY, DIALOG_RESULT and ITEM_LIST, so the enemy
    /// popup opened by UIPushShowStatus stays closed outside SHOW_STATUS.
    /// </summary>
    void MainStateProcess()
    {
        switch (state)
        {
            case MAIN_STATE.INIT:
                Init();
                targetCount.Set(targetNum - UserDataManager.GetNowMissionKillCount());
                break;
            case MAIN_STATE.MAIN:
                MainProcess();
                enemyManager.PopWindowClose();
                targetCount.Set(targetNum - UserDataManager.GetNowMissionKillCount());
                break;
            case MAIN_STATE.SHOW_STATUS:
                ShowStatus();
                break;
            case MAIN_STATE.STAY:
                Stay();
                enemyManager.PopWindowClose();
                break;
            case MAIN_STATE.DIALOG_RESULT:
                Result();
                enemyManager.PopWindowClose();
                break;
            case MAIN_STATE.DIALOG_MOVE_POINT_SHOP:
                MovePointShop();
                break;
            case MAIN_STATE.ITEM_LIST_IN:
                ItemListIn();
                break;
            case MAIN_STATE.ITEM_LIST:
                ItemList();
                enemyManager.PopWindowClose();
                break;
            case MAIN_STATE.MEMORY:
                Memory();
                break;
			case MAIN_STATE.TUTORIAL:
				DialogTutorial();
				break;
        }
    }

    /// <summary>
    /// Saves only when the app is paused, not when it resumes, then flushes PlayerPrefs so the
    /// field survives if the process is killed in the background.
    /// </summary>
    void OnApplicationPause(bool _pauseStatus)
    {
        //アプリバックグラウンドに行ったとき
        if (!_pauseStatus)
        {
            return;
        }

        // 初期化前は除外
		if (state == MAIN_STATE.INIT)
		{
			return;
		}

		// 回想は除外（次読み込んだ時点で変更されているため保存すると値が狂う）
		if (state == MAIN_STATE.MEMORY)
		{
			return;
		}

        SaveFieldEnemyData();
        PlayerPrefs.Save();
    }

    void OnApplicationQuit()
    {
        // 初期化前は除外
        if (state == MAIN_STATE.INIT)
        {
            return;
        }

        // 回想は除外（次読み込んだ時点で変更されているため保存すると値が狂う）
        if (state == MAIN_STATE.MEMORY)
        {
            return;
        }

        SaveFieldEnemyData();
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        //シーン越えて保持する
        GameObject fm = GameObject.Find("FadeManager");
        // GameObject.Find returns null when the named object is missing, so FadeManager, AdManager
        // and CommonUI must already exist in the scene when Init runs.
        fadeManager = fm.GetComponent<FadeManager>();
        touchManager = fadeManager.GetTouchManager();
        soundManager = fadeManager.GetSoundManager();
        // Registers this manager with the fade manager; CheckChartID clears it again with null
        // before it leaves for the world map.
        fadeManager.SetGameMainManager(this);

        GameObject obj = GameObject.Find("AdManager");
        adManager = obj.GetComponent<AdManager>();

        obj = GameObject.Find("CommonUI");
        commonUIManager = obj.GetComponent<CommonUIManager>();

        //カメラを登録
        mainCameraIndex = touchManager.AddCamera(mainCamera);
        uiCameraIndex = touchManager.AddCamera(uiCamera);

        // The item button is registered under the UI camera and the player under the main camera,
        // so taps come back in inputData.tap under those two indices.
        buttonItem.ButtonInit(uiCameraIndex, touchManager, soundManager);
        touchManager.AddCollider2d(uiCameraIndex, buttonItem.GetCollider());
        touchManager.AddCollider2d(mainCameraIndex, playerManager.GetMyCollider());

		for(int i = 0; i < SaveParamConst.ITEM_SLOT_NUM; i++)
		{
            // Needs children named with indices 0 up to ITEM_SLOT_NUM - 1; a missing child gives a
            // null transform and the next line throws.
            Transform tra = buttonItem.transform.Find("ItemSrot_mini_"+i);
            itemSlotList[i] = tra.GetComponent<ItemSlotMini>();
		}

		playerManager.SetGameMainManager(this);
        bgManager.SetGameMainManager(this);

        interruptManager.SetTouchManager(touchManager);
        interruptManager.SetSoundManager(soundManager);
        interruptManager.SetActive(false);

        selectSEIndex = soundManager.AddSE(seleceSE);
		staySeIndex = soundManager.AddSE(staySE);

        isHideAd = fadeManager.CameraAspectSetting(eventCamera);

        SetMemoryPageScale();

        // The event camera stays off until StartMemoryPage turns it on.
        eventCamera.enabled = false;

        // Init mode: a pending move position is used as the chart ID instead of leaving for the
        // world map.
        CheckChartID(true, false,false);

    }

    /// <summary>
    /// Shrinks the event page when the event camera shows less width than the page, with both
    /// widths and the ratio cut to two decimals. Example: page width 6.40 and camera width 5 ×
    /// 0.5625 × 2 = 5.625, cut to 5.62, give a ratio of 0.878, cut to 0.87; the page is scaled by
    /// 0.87 and moved up by (6.40 - 5.62) / 2 = 0.39.
    /// </summary>
    void SetMemoryPageScale()
    {
        Bounds bound = pageWindow.sprite.bounds;
        float pageWidth = bound.size.x / pageWindow.transform.localScale.x;
        pageWidth = Mathf.Floor(pageWidth * 100);
        pageWidth /= 100;

        float cameraWidth = eventCamera.orthographicSize * ((float)Screen.width / (float)Screen.height) * 2;
        cameraWidth = Mathf.Floor(cameraWidth * 100);
        cameraWidth /= 100;

        if (cameraWidth < pageWidth)
        {
            float offset = cameraWidth / pageWidth;
            offset = Mathf.Floor(offset * 100);
            offset /= 100;

            pageObject.transform.localScale = new Vector3(offset, offset, 1);
            pageObject.transform.localPosition += new Vector3(0, (pageWidth - cameraWidth) / 2, 0);
        }
    }

    /// <summary>
    /// Returns early until the main camera is in use. The item button is locked while the
    /// background is not WAIT or an interrupt is running. Tapping the idle, unmoving player with HP
    /// below maximum opens the stay dialog, priced at the missing HP: max 120 with 90 left costs
    /// 30.
    /// </summary>
    void MainProcess()
    {
        if(!touchManager.IsUseCamera(mainCameraIndex))
        {
            return;
        }

        InputData inputData = touchManager.GetInputData();
        if(bgManager.GetState() != BG_STATE.WAIT ||
            interruptManager.GetState() != INTERRUPT_STATE.NONE)
        {
            buttonItem.SetUseButton(false);
            return;
        }
        buttonItem.SetUseButton(true);

        if(inputData.tap[mainCameraIndex] == playerManager.GetMyCollider().gameObject && 
            playerManager.GetState() == PLAYER_STATE.WAIT && playerManager.GetMoveState() == MOVE_STATE.NONE)
        {
            int maxhp = CommonProcess.GetMaxHP();
            int nowhp = UserDataManager.GetHP();
            if (maxhp == nowhp)
            {
                return;
            }
            StartStayDialog(maxhp - nowhp);
        }

        if (inputData.tap[uiCameraIndex] == buttonItem.gameObject)
        {
            soundManager.PlaySE(selectSEIndex);
            dialogCmaera.enabled = true;
            dialogItemList.SetActive(true);
            dialogItemList.StartListDialog();
            state = MAIN_STATE.ITEM_LIST_IN;
        }
    }

    /// <summary>
    /// While the STAY tutorial flag is unset, tutorial page 3 opens instead, and DialogTutorial
    /// opens the stay dialog later with a price worked out again from HP, not from _price.
    /// </summary>
    public void StartStayDialog(int _price)
    {
        playerManager.ResetSkillTarget();
        enemyManager.PopWindowClose();
        isMoneyShortage = false;

        if (!UserDataManager.GetTutorialFlag(TutorialType.STAY))
        {
            selectTutorialSaveIndex = (int)TutorialType.STAY;

            dialogCmaera.enabled = true;
            dialogTutorial.SetActive(true);
            dialogTutorial.startDialog(fadeManager, 3);
            nextState = MAIN_STATE.STAY;
            state = MAIN_STATE.TUTORIAL;
            return;
        }

        dialogStay.SetActive(true);

        if(stayPrice == null)
        {
            stayPrice = dialogStay.GetComponent<StayPrice>();
        }

        stayPrice.SetPrice(_price);
        dialogCmaera.enabled = true;
        dialogStay.startDialog(fadeManager);
        state = MAIN_STATE.STAY;
    }

    /// <summary>
    /// Ignored while the stay dialog is shown or the state is STAY; from any other state it opens
    /// the enemy popup and switches to SHOW_STATUS.
    /// </summary>
    public void UIPushShowStatus()
    {
        if(playerManager.IsShowStayDialog())
        {
            return;
        }

        if (state == MAIN_STATE.STAY)
        {
            return;
        }

        enemyManager.PopWindowOpen();
        state = MAIN_STATE.SHOW_STATUS;
    }

    void ShowStatus()
    {
        if(!touchManager.IsUseCamera(mainCameraIndex))
        {
            return;
        }

        InputData inputData = touchManager.GetInputData();
        // Any touch that ends or is canceled closes the popup and returns to MAIN.
        if(inputData.phase == TouchPhase.Ended || inputData.phase == TouchPhase.Canceled)
        {
            enemyManager.PopWindowClose();
            SetMainState();
        }
    }

    /// <summary>
    /// Polled every frame. At CLOSE_WAIT with YES chosen, the stay is paid only if money covers the
    /// price: HP is filled to maximum and the price deducted, otherwise the shortage is flagged;
    /// money 20 against a price of 30 flags it. The dialog is then ended. When it reports RESULT_1,
    /// a shortage opens the point shop dialog, and otherwise the screen returns to MAIN; END also
    /// returns to MAIN.
    /// </summary>
    void Stay()
    {
        if (dialogStay.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            if (dialogStay.GetResultState() == DIALOG_STATE.RESULT_1)
            {
                if (UserDataManager.GetMoney() < stayPrice.GetPrice())
                {
                    isMoneyShortage = true;
                }
                else
                {
                    soundManager.PlaySE(staySeIndex);
					UserDataManager.SetHP(CommonProcess.GetMaxHP());
					UserDataManager.AddNowMoney(-stayPrice.GetPrice());
                }
            }
            dialogStay.EndDialog();
            playerManager.ResetSkillTarget();
            return;
        }

        if (dialogStay.GetState() == DIALOG_STATE.RESULT_1)
        {
            if (isMoneyShortage)
            {
                dialogStay.SetActive(false);
                dialogMovePointShop.SetActive(true);
                dialogMovePointShop.startDialog(fadeManager);
                state = MAIN_STATE.DIALOG_MOVE_POINT_SHOP;
            }
            else
            {
                touchManager.UseCameraAll();
                dialogStay.SetActive(false);
				dialogCmaera.enabled = false;
				SetMainState();
            }
        }

        if (dialogStay.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            dialogStay.SetActive(false);
            dialogCmaera.enabled = false;
            SetMainState();
        }
    }

    /// <summary>
    /// YES starts the fade to the PointShop scene and switches to SCENE_MOVE, which has no handler,
    /// so nothing more is polled here; END closes the dialog and returns to MAIN.
    /// </summary>
    void MovePointShop()
    {
        if (dialogMovePointShop.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            dialogMovePointShop.EndDialog();
            return;
        }

        if (dialogMovePointShop.GetState() == DIALOG_STATE.RESULT_1)
        {
            fadeManager.PlayFadeAnima(new string[] { "PointShop" });
            state = MAIN_STATE.SCENE_MOVE;
            return;
        }

        if (dialogMovePointShop.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            dialogMovePointShop.SetActive(false);
            dialogCmaera.enabled = false;
            SetMainState();
            return;
        }
    }

    /// <summary>
    /// Waits for the result dialog to reach END, then closes it and returns to MAIN.
    /// </summary>
    void Result()
    {
        if (dialogResult.GetState() != DIALOG_STATE.END)
        {
            return;
        }
        touchManager.UseCameraAll();
        dialogResult.EndDialog();
        dialogResult.SetActive(false);
        dialogCmaera.enabled = false;
		SetMainState();
    }

    /// <summary>
    /// Waits until the item list's open animation ends. While the ITEM_LIST tutorial flag is unset,
    /// tutorial page 4 shows first, and DialogTutorial calls dialogItemList.Init in place of this
    /// method.
    /// </summary>
    void ItemListIn()
    {
        if(dialogItemList.GetState() != LIST_DIALOG_STATE.ANIMA_END)
        {
            return;
        }

        if(!UserDataManager.GetTutorialFlag(TutorialType.ITEM_LIST))
        {
            selectTutorialSaveIndex = (int)TutorialType.ITEM_LIST;
            dialogCmaera.enabled = true;
            dialogTutorial.SetActive(true);
            dialogTutorial.startDialog(fadeManager, 4);
            nextState = MAIN_STATE.ITEM_LIST;
            state = MAIN_STATE.TUTORIAL;
            return;
        }
        dialogItemList.Init();
        state = MAIN_STATE.ITEM_LIST;
    }

    void ItemList()
    {
        if(dialogItemList.GetState() == LIST_DIALOG_STATE.CLOSE_WAIT)
        {
            dialogItemList.EndListDialog();
            return;
        }

        if(dialogItemList.GetState() == LIST_DIALOG_STATE.END)
        {
            dialogItemList.SetActive(false);
            dialogCmaera.enabled = false;
            SetMainState();
        }
    }

    void SetMainState()
    {
        state = MAIN_STATE.MAIN;
    }

    public void StartBGScroll()
    {
        bgManager.StartScroll();
    }

    public void RestartPop()
    {
        // Remaining kills equal the mission's target minus the kills so far: a target of 10 with 4
        // kills passes 6.
        int missionIndex = UserDataManager.GetCurrentMissionID();
        string[] missionParams;
        CommonProcess.GetMissionData(missionIndex, out missionParams);

        int killtarget = int.Parse(missionParams[ParamConst.MISSION_DATA_PARAM_NUM]);

        enemyManager.ResetKillCount(killtarget - UserDataManager.GetNowMissionKillCount());
    }

    /// <summary>
    /// Resets the kill count to 0, pauses combo checks and shows the mission banner, whose two text
    /// lines and two sizes pair by index. isNextEvent false makes EndInterrupt resume the battle.
    /// </summary>
    public void SetInterrupt()
    {
        int missionIndex = UserDataManager.GetCurrentMissionID();
        string[] missionParams;
        CommonProcess.GetMissionData(missionIndex, out missionParams);

        UserDataManager.SetNowMissionKillCount(0);

        WaitCombo();

        interruptManager.SetActive(true);

        interruptManager.SetStrings(
            new string[]{
				"ミッション！！",
				missionParams[ParamConst.MISSION_DATA_PARAM_TITLE]
            }
                                   );
        interruptManager.SetCharaSizes(
            new float[]{
                0.10f,
                0.06f,
                }
                                          );
        interruptManager.StartInterruptAnimaStart();

        isNextEvent = false;
    }

    /// <summary>
    /// Stops the BGM and shows the clear banner; isNextEvent true makes EndInterrupt move to the
    /// next chart entry.
    /// </summary>
    public void SetMissionClearInterrupt()
    {
        soundManager.StopBGM();

        WaitCombo();

        interruptManager.SetActive(true);

        interruptManager.SetStrings(
            new string[]{
				"ミッション<@r>クリア！！"
            }
                                   );
        interruptManager.SetCharaSizes(
            new float[]{
                0.10f,
                }
                                          );
        interruptManager.ClearInterruptAnimaStart();

        isNextEvent = true;
    }

    public void WaitCombo()
    {
        playerManager.WaitComboCheck();
    }

    public void RestartCombo()
    {
        playerManager.RestartComboCheck();
        enemyManager.RestartPop();
    }

    public void RecoveryPlayerHp(int _add, float _zPos)
    {
        playerManager.AddPlayerHp(_add, _zPos);
    }

    /// <summary>
    /// Waits until the event script has ended and no fade is running. It turns the cameras in
    /// cameraList back on, stops and unloads audio, and runs CheckChartID in memory mode. It then
    /// plays the event-in animation backward from its end, and OUT_ANIMA replaces whatever state
    /// CheckChartID set.
    /// </summary>
    void Memory()
    {
        //スクリプトの再生が終わるまで待つ
        if (eventManager.GetState() != EVENT_STATE.END)
        {
            return;
        }

        if (fadeManager.GetState() != FADE_STATE.NONE)
        {
            return;
        }

        foreach (Camera cameraObj in cameraList)
        {
            cameraObj.enabled = true;
        }

        soundManager.StopBGM();
        soundManager.RemoveAudioClip();

        CheckChartID(false, true, false);

        eventManager.animation["gameMain_event_in"].time = eventManager.animation["gameMain_event_in"].length;
        eventManager.animation["gameMain_event_in"].speed = -1;
        eventManager.animation.Play("gameMain_event_in");

        state = MAIN_STATE.OUT_ANIMA;
    }

    /// <summary>
    /// If the event script fails to start, it returns with the state unchanged. At chart position
    /// 3, when that equals the newest position, level, HP, experience and money are reset and the
    /// item button is shown, the reverse of EventLvSet at position 2. The cameras in cameraList are
    /// then turned off while the event shows.
    /// </summary>
    public void InAnimaEnd()
    {
        if (!eventManager.StartEvent(selectMemoryFileName, EVENT_TYPE.MAIN))
        {
            return;
        }

        int nowid = UserDataManager.GetChartNowPosition();
        if (nowid == 3 &&
            nowid == UserDataManager.GetChartNewPosition())
        {
            UserDataManager.SetLV(1);
            UserDataManager.SetHP(CommonProcess.GetMaxHP());
            UserDataManager.SetExp(0);
            UserDataManager.SetMoney(50);

            commonUIManager.SetUseButton(false);
            buttonItem.gameObject.SetActive(true);
        }

        playerManager.ResetComboCheck();

        state = MAIN_STATE.MEMORY;

        foreach (Camera cameraObj in cameraList)
        {
            cameraObj.enabled = false;
        }
    }

    /// <summary>
    /// Applies only when _chartID is 2 and equals the newest chart position: level 99, HP filled to
    /// the new maximum, common UI buttons enabled and the item button hidden.
    /// </summary>
    public void EventLvSet(int _chartID)
    {
        if (_chartID == 2 && 
            _chartID == UserDataManager.GetChartNewPosition())
        {
            UserDataManager.SetLV(99);

            UserDataManager.SetHP(CommonProcess.GetMaxHP());

            commonUIManager.SetUseButton(true);
            buttonItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the event, turns the event camera off, shows the top ad again if it was hidden, frees
    /// unused assets and returns to MAIN.
    /// </summary>
    public void OutAnimaEnd()
    {
        eventManager.EndEvent();
        eventCamera.enabled = false;
        if (isHideAd)
        {
            adManager.ShowScreenTopAd();
        }

		Resources.UnloadUnusedAssets();

        state = MAIN_STATE.MAIN;
    }


    //　GotoMemory(TextAsset _scriptFile, bool _isLocal)
    // _scriptFile	再生するスクリプトファイル
    // _isLocal		ローカルから読み込むかどうか
    public void GotoMemory(TextAsset _scriptFile, bool _isLocal)
    {
        // A null script is logged and ignored, and any state other than MAIN ignores the call. The
        // local-load flag is set before the page starts, whose animation then plays from the
        // beginning.
        if (_scriptFile == null)
        {
            Debug.LogError("Missing Scripte File");
            return;
        }

        if (state != MAIN_STATE.MAIN)
        {
            return;
        }
        //ローカルから読む場合
        if (_isLocal)
        {
            eventManager.SetResourceLocalLoad();
        }
        StartMemoryPage(_scriptFile.name,false);
    }

    //イベントを最初から再生するか、中断時の変わりにチャート移動か、中断時に前回起動中のイベントを再生するか
    public void CheckChartID(bool _isInit,bool _isMemory,bool _isInterrupt)
    {
        int chartID = UserDataManager.GetChartNowPosition();
        //移動系はひとまずここで処理する(移動時でなくミッションのときは上書きされる)
        if (UserDataManager.GetMovePosition() >= 0)
        {
            if (_isInit)
            {
                chartID = UserDataManager.GetMovePosition();
            }
            else
            {
                UserDataManager.ResetMovePosition();
                UserDataManager.ResetFieldEnemyData();
                enemyManager.AllRemove();
                // 消したフィールドをフェードアウト時に保存し直さない
                fadeManager.SetGameMainManager(null);

                fadeManager.PlayFadeAnima(new string[] { "WorldMap" });
                return;
            }
        }
        Debug.Log("CheckChartID : " + chartID);

		string[] chartParams;
		// 移動系以外のストーリーイベントはここで処理する
		if (!CommonProcess.GetChartParam(chartID, out chartParams))
		{
			bgManager.Load();
			enemyManager.PopStart();

            PlayCurrentMissionBGM();

			if (!_isMemory)
			{
				SetMainState();
			}
			return;
		}

        if (chartParams[ParamConst.CHART_PARAM_TYPE] == "mission")
        {
            if(_isInterrupt)
            {
                UserDataManager.ResetFieldEnemyData();
            }
            // The chart's data column is the mission index, which selects the mission data row for
            // the target, the player texture and the BGM.
            int missionIndex = int.Parse(chartParams[ParamConst.CHART_PARAM_DATA]);
            UserDataManager.SetCurrentMissionID(missionIndex);
            string[] missionParams;
            CommonProcess.GetMissionData(missionIndex, out missionParams);

            targetNum = int.Parse(missionParams[ParamConst.MISSION_DATA_PARAM_NUM]);

            bgManager.Load();
            playerManager.ChangePlayerTexture(int.Parse(missionParams[ParamConst.MISSION_DATA_PARAM_CHARAID]));

            EventLvSet(chartID);

            //最初に飛んできた時と、中断時の場合は割り込みシーンへ
            if (!UserDataManager.IsFieldEnemyData() || _isMemory || _isInterrupt)
            {
                // Saved field enemies mean a suspended battle, which resumes without the banner
                // below; with no saved field, or when coming from an event or interrupt, the
                // banner runs and enemy popping stops until EndInterrupt.
                SetInterrupt();
                enemyManager.PopStop();

                state = MAIN_STATE.INTERRUPT;
            }
            else
            {
                PlayCurrentMissionBGM();
                enemyManager.PopStart();

                SetMainState();
            }
        }
        else
        {
            // Saved field enemies are dropped before an event page, so nothing stale is restored
            // after it.
            UserDataManager.ResetFieldEnemyData();
            enemyManager.PopStop();

            StartMemoryPage(chartParams[ParamConst.CHART_PARAM_DATA],_isInit);
        }
    }

    /// <summary>
    /// 記録ページ
    /// イベント以外は使わないので気をつけてくだされ
    /// </summary>
    /// <param name="fileName">File name.</param>
    /// <param name="_isInit">If set to <c>true</c> init.</param>
    public void StartMemoryPage(string fileName,bool _isInit)
    {
        // Kept for InAnimaEnd, which starts the event script with it.
        selectMemoryFileName = fileName;

        if(isHideAd)
        {
            adManager.HideScreenTopAd();
        }

        eventCamera.enabled = true;

        // Scales the white fade sprite to cover the event camera view: half the view size divided
        // by the sprite's max bounds. A view of 11.25 × 20 world units with bounds max of 1 × 1
        // gives a scale of 5.625 × 10.
        Vector3 min = eventCamera.ScreenToWorldPoint(Vector3.zero);
        Vector3 max = eventCamera.ScreenToWorldPoint(new Vector3(eventCamera.pixelWidth, eventCamera.pixelHeight, 0));
        Vector3 size = (max - min) / 2;

        float xSize = size.x / whiteFade.sprite.bounds.max.x;
        float ySize = size.y / whiteFade.sprite.bounds.max.y;
        whiteFade.transform.localScale = new Vector3(xSize, ySize, 1);

        soundManager.StopFadeOut();

        int chartID = UserDataManager.GetChartNowPosition();
        string[] chartParams;
        CommonProcess.GetChartParam(chartID, out chartParams);

        // In init mode the in animation starts at its end, so the page shows without the
        // transition.
        if (_isInit)
        {
            eventManager.animation["gameMain_event_in"].time = eventManager.animation["gameMain_event_in"].length;
        }
        else
        {
            eventManager.animation["gameMain_event_in"].time = 0;
        }
        eventManager.animation["gameMain_event_in"].speed = 1;
        eventManager.animation.Play("gameMain_event_in");

        state = MAIN_STATE.IN_ANIMA;
	}

    /// <summary>
    /// After a mission clear, the chart advances in interrupt mode. Otherwise mission BGM plays,
    /// and while the MAIN_BATTLE tutorial flag is unset, page 1 opens; DialogTutorial then chains
    /// the INTERRUPT tutorial before the pop and combo restart.
    /// </summary>
    public void EndInterrupt()
    {        
        if(isNextEvent)//ミッションクリア中に次のストーリーイベントがあるか
        {
            CheckChartID(false,false,true);
            isNextEvent = false;
        }
        else
        {
            PlayCurrentMissionBGM();

			if (!UserDataManager.GetTutorialFlag(TutorialType.MAIN_BATTLE))
			{
                selectTutorialSaveIndex = (int)TutorialType.MAIN_BATTLE;
                dialogTutorial.SetActive(true);
                dialogTutorial.startDialog(fadeManager, 1);
                dialogCmaera.enabled = true;

                nextState = MAIN_STATE.MAIN;
                state = MAIN_STATE.TUTORIAL;
                return;
            }

            RestartPop();
            RestartCombo();
            state = MAIN_STATE.MAIN;
        }
    }

    private void PlayCurrentMissionBGM()
    {
        string[] missionParams;
        CommonProcess.GetMissionData(UserDataManager.GetCurrentMissionID(), out missionParams);
        string bgm = missionParams[ParamConst.MISSION_DATA_PARAM_BGM];
        // The BGM name from mission data is loaded from the Sound/BGM resource path.
        bgmIndex = soundManager.AddBGM("Sound/BGM/" + bgm);
        soundManager.PlayBGM(0, bgmIndex);
    }

	public void SaveFieldEnemyData()
	{
		// Stores the enemy manager's pop list; called on pause and on quit.
		UserDataManager.SaveFieldEnemyData(enemyManager.GetPopList());
	}

	// チュートリアルダイアログを触る処理
	private void DialogTutorial()
	{
		if (dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT)
		{
            UserDataManager.SetTutorialFlag(selectTutorialSaveIndex, true);
			dialogTutorial.EndDialog();
			return;
		}

		if (dialogTutorial.GetState() == DIALOG_STATE.END)
		{
			touchManager.UseCameraAll();
            dialogTutorial.SetActive(false);

			if (nextState == MAIN_STATE.ITEM_LIST)
			{
				dialogItemList.Init();
			}
			else if(nextState == MAIN_STATE.STAY)
			{
                dialogStay.SetActive(true);

                if (stayPrice == null)
                {
                    stayPrice = dialogStay.GetComponent<StayPrice>();
                }

                int maxhp = CommonProcess.GetMaxHP();
                int nowhp = UserDataManager.GetHP();
                stayPrice.SetPrice(maxhp - nowhp);
                dialogCmaera.enabled = true;
                dialogStay.startDialog(fadeManager);
            }
            else
			{
				if (!UserDataManager.GetTutorialFlag(TutorialType.INTERRUPT))
                {
                    selectTutorialSaveIndex = (int)TutorialType.INTERRUPT;

                    dialogCmaera.enabled = true;
                    dialogTutorial.SetActive(true);
                    dialogTutorial.startDialog(fadeManager, 2);
                    nextState = MAIN_STATE.MAIN;
                    state = MAIN_STATE.TUTORIAL;
                    return;
                }

                RestartPop();
                RestartCombo();
				dialogCmaera.enabled = false;	
            }
			state = nextState;
			return;
		}
	}
}
