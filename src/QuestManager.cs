/*
 * Drives the quest screen as a per-frame state machine. Init runs on the first frame: it fetches
 * the shared fade, touch and sound managers, builds the quest list, and then chooses between the
 * tutorial and selection. Quest rows come from two bundled CSV text assets merged with per-quest
 * save data. Each row becomes a QuestItem prefab whose ButtonObject takes taps under the scroll
 * list camera. Select rebuilds the list on a tab change or opens a quest's details, and GetReward
 * grants every cleared, unclaimed reward in the current list. Every dialog state returns to SELECT
 * once its dialog ends, and memoryCamera is on only while a dialog is open.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// クエスト管理
/// </summary>
public class QuestManager : MonoBehaviour {
    /// <summary>
    /// Every state other than INIT uses managers and camera indices that only Init assigns, so the
    /// value must begin as INIT.
    /// </summary>
    [SerializeField]
    QUEST_STATE state;

    // UIカメラ
    [SerializeField] Camera uiCamera;

    // スクロールリスト表示カメラ
    [SerializeField] Camera scrollListCamera;

    // 思い出カメラ
    [SerializeField] Camera memoryCamera;

    // スクロールリストベース
    [SerializeField] GameObject baseList;

    // 報酬受け取りボタン
    [SerializeField] ButtonObject buttonGetReward;

    // スクロールバー
    [SerializeField] GameObject scrollBar;

    // フェードマネージャー
    FadeManager fadeManager;

    // タッチマネージャー
    TouchManager touchManager;

    // サウンドマネージャー
    SoundManager soundManager;

    // スクロールリスト
    ScrollItemList scrollItemList;

    // 共通UIマネージャー
    CommonUIManager commonUIManager;

    // UIタブ
    [SerializeField] UITab uiTab;

    // 選択したインデックス
    int selectIndex = 0;

    // 確認ダイアログ
    [SerializeField] DialogOneButton dialogQuest;

    // ポイント獲得ダイアログ
    [SerializeField] DialogOneButton dialogGetReward;

    // チュートリアルダイアログ
    [SerializeField] DialogTutorial dialogTutorial;

    // BGM
    [SerializeField] AudioClip mainBgm;

    // SE
    [SerializeField] AudioClip selectSe;

    // クエストタイトルテキスト
    [SerializeField] TextMesh questTitle;

    // クエスト条件テキスト
    [SerializeField] TextMesh questTerms;

    // クエストヒントテキスト
    [SerializeField] TextMesh questHint;

    // クエスト内容テキスト
    [SerializeField] TextMesh questContent;

    // UIカメラインデックス
    int uiCameraIndex = -1;

    // スクロールリストカメラインデックス
    int scrollListCameraIndex = -1;

    // クエストボタンリスト
    List<ButtonObject> questList = new List<ButtonObject>();

    // BGMインデックス
    int mainBgmIndex = -1;

    /// <summary>
    /// 選択時Seインデックス
    /// </summary>
    int selectSeIndex = -1;

    /// <summary>
    /// 現在の状態を取得
    /// </summary>
    /// <returns></returns>
    public QUEST_STATE GetState()
    {
        return state;
    }

    // Use this for initialization
    void Awake() {
        CommonProcess.CheckCommonObject();

        // Each dialog is hidden before the first frame so none appears until a state opens it.
        if (dialogQuest != null)
        {
            dialogQuest.SetActive(false);
        }
        if (dialogGetReward != null)
        {
            dialogGetReward.SetActive(false);
        }
        if (dialogTutorial != null)
        {
            dialogTutorial.SetActive(false);
        }
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        // One handler runs per frame for the current state; handlers change state themselves, and
        // the new handler first runs on the next frame.
        switch (state)
        {
            case QUEST_STATE.INIT:
                Init();
                break;
            case QUEST_STATE.SELECT:
                Select();
                // Scroll runs after Select on every frame that began in SELECT, including the
                // frame in which Select reloads the list or opens a dialog.
                scrollItemList.Scroll(true);
                break;
            case QUEST_STATE.QUEST:
                Quest();
                break;
            case QUEST_STATE.GET_REWARD:
                GetReward();
                break;
            case QUEST_STATE.RESULT:
                Result();
                break;
            case QUEST_STATE.TUTORIAL:
                DialogTutorial();
                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {// クエスト通知リセット
        // Clears the quest attention count as soon as the screen opens.
        UserDataManager.SetAttention("ATTENTION_QUEST", SaveParamConst.ATTENTION_FLAG_NONE);

        GameObject obj = GameObject.Find("FadeManager");
        fadeManager = obj.GetComponent<FadeManager>();
        touchManager = fadeManager.GetTouchManager();
        soundManager = fadeManager.GetSoundManager();

        // Cameras are registered before LoadQuest because LoadQuestData registers each item's
        // collider under scrollListCameraIndex; taps are later read from inputData.tap at these
        // indices.
        uiCameraIndex = touchManager.AddCamera(uiCamera);
        scrollListCameraIndex = touchManager.AddCamera(scrollListCamera);

        obj = GameObject.Find("CommonUI");
        commonUIManager = obj.GetComponent<CommonUIManager>();

        // Loads both cleared and uncleared quests, matching tab index 0 that selectIndex starts
        // at; SetScrollItem must come after because it reads the last item's position to set the
        // scroll range.
        LoadQuest(true, true);

        // スクロールリスト設定
        SetScrollItem(true);

        memoryCamera.enabled = false;

        // CheckGetReward scans the freshly loaded list, so the claim button is wired for taps only
        // when some cleared quest still has an unclaimed reward; otherwise it is hidden.
        if (CheckGetReward())
        {
            buttonGetReward.ButtonInit(uiCameraIndex, touchManager, soundManager);
            touchManager.AddCollider2d(uiCameraIndex, buttonGetReward.GetCollider());
        }
        else
        {
            buttonGetReward.SetActive(false);
        }

        mainBgmIndex = soundManager.AddBGM(mainBgm);
        selectSeIndex = soundManager.AddSE(selectSe);

        soundManager.PlayBGM(mainBgmIndex);

        // On the first visit tutorial flag 8 is unset, so the tutorial dialog opens with argument
        // 9 over memoryCamera and the machine waits in TUTORIAL until DialogTutorial sets the
        // flag.
        if(UserDataManager.GetTutorialFlag(SaveParamConst.TUTORIAL_QUEST)==false)
        {
            memoryCamera.enabled = true;
            dialogTutorial.SetActive(true);
            dialogTutorial.startDialog(fadeManager, 9);
            state = QUEST_STATE.TUTORIAL;
        }
        else
        {
            state = QUEST_STATE.SELECT;
        }
    }

    /// <summary>
    /// クエスト読み込み
    /// </summary>
    /// <param name="_achievement"></param>
    /// <param name="_notAchievement"></param>
    void LoadQuest(bool _achievement, bool _notAchievement)
    {// リスト初期化
        // Only drops the references; Select destroys the old objects through RemoveQuest before
        // reloading.
        questList.Clear();
        // クエストデータ読み込み
        TextAsset csv = Resources.Load("DATA/ex_quest_data") as TextAsset;
        // ex_quest_data rows are loaded with _isSaveCheck false, so they are listed even without a
        // save entry, while quest_data rows appear only once save data exists for them; both calls
        // append to questList, so the second set is laid out below the first.
        LoadQuestData(csv.text, _achievement, _notAchievement, false);
        csv = Resources.Load("DATA/quest_data") as TextAsset;
        LoadQuestData(csv.text, _achievement, _notAchievement, true);
    }

    /// <summary>
    /// クエスト読み込み
    /// </summary>
    /// <param name="_questData"></param>
    /// <param name="_achievement"></param>
    /// <param name="_notAchievement"></param>
    /// <param name="_isSaveCheck"></param>
    void LoadQuestData(string _questData,bool _achievement,bool _notAchievement,bool _isSaveCheck)
    {
        // Each CSV line is one quest; col[0] is its integer quest index and the full column array
        // is handed to QuestItem.SetQuestData.
        string[] row = _questData.Split('\n');

        // Starting from the existing count lets the second call continue the vertical layout where
        // the first stopped.
        int itemCount = questList.Count;

        for (int rowCount = 0; rowCount < row.Length; rowCount++)
        {
            // A line reading exactly eof ends parsing, and any lines after it are ignored.
            if (row[rowCount] == "eof")
            {
                break;
            }
            string[] col = row[rowCount].Split(',');
            int questIndex = int.Parse(col[ParamConst.QUEST_PARAM_NO]);
            string[] saveParam = null;
            // saveParam[1] holds the cleared flag as a bool string, compared below against
            // true.ToString() and false.ToString(), which give True and False.
            if (UserDataManager.GetQuestItemSaveData(questIndex, out saveParam) == false && _isSaveCheck!=false)
            {
                continue;
            }
            // _achievement false drops cleared quests (tab 1), _notAchievement false drops
            // uncleared ones (tab 2), and both true keeps every row.
            if (_achievement == false)
            {
                // 未達成表示の場合
                if (saveParam[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] == true.ToString())
                {
                    // 達成していたら次へ
                    continue;
                }
            }
            if (_notAchievement == false)
            {
                // 達成済み表示の場合
                if (saveParam[SaveParamConst.QUEST_ITEM_PARAM_CLEAR] == false.ToString())
                {
                    // 未達成なら次へ
                    continue;
                }
            }

            GameObject inst = Instantiate(Resources.Load("Prefabs/QuestItem")) as GameObject;
            QuestItem setObj = inst.GetComponent<QuestItem>();
            setObj.SetQuestData(col, saveParam);
            setObj.name = "Quest_" + col[ParamConst.QUEST_PARAM_NO];
            setObj.transform.parent = baseList.transform;
            // Items stack downward 1.2 world units apart, so with itemCount 2 the item sits at y
            // -2.4; SetScrollItem reads the last item's y to size the scroll range.
            float posY = -(itemCount * 1.2f);
            setObj.transform.localPosition = new Vector3(0, posY);

            ButtonObject buttonObj = setObj.GetComponent<ButtonObject>();
            // Without a ButtonObject the load stops here, so this row and every later row are left
            // out of questList.
            if (buttonObj == null)
            {
                return;
            }
            // Registered under the scroll list camera index so that Select can match
            // inputData.tap[scrollListCameraIndex] against these objects.
            buttonObj.ButtonInit(scrollListCameraIndex, touchManager, soundManager);
            touchManager.AddCollider2d(scrollListCameraIndex, buttonObj.GetCollider());
            questList.Add(buttonObj);
            itemCount++;
        }
    }

    /// <summary>
    /// クエスト削除
    /// </summary>
    void RemoveQuest()
    {
        foreach (ButtonObject obj in questList)
        {
            Destroy(obj.gameObject);
        }
        questList.Clear();
    }

    /// <summary>
    /// スクロール用のカメラのViewPort設定
    /// </summary>
    /// <param name="_height"></param>
    void SetScrollCameraViewPortSize(float _height)
    {
        // Converts pixel heights to viewport fractions. With _height 300 and Screen.height 1920,
        // viewY is 0.15625. viewHeight is the screen y of a point 0.1 units below uiTab, minus
        // 300, over 1920. As a result, viewHeight plus viewY equals that point's screen y over the
        // screen height.
        float viewY = _height / Screen.height;
        float pos = uiTab.transform.localPosition.y - 0.1f;
        Vector3 scrPos = uiCamera.WorldToScreenPoint(new Vector3(0, pos, 0));
        float viewHeight = (scrPos.y - _height) / Screen.height;

        scrollItemList.SetCameraSize(viewY, viewHeight);
    }

    // スクロールアイテムリスト設定
    /// <summary>
    /// スクロールリスト設定
    /// </summary>
    /// <param name="_isInit"></param>
    void SetScrollItem(bool _isInit)
    {
        // リストの縦幅
        float maxPos = 0.0f;
        float minPos = 0.0f;

        // バーの縦幅
        float minSbarR = 0.0f;
        float maxSbarR = 0.0f;

        // Adphoneの大きさを縦幅に使う
        Rect rect = fadeManager.GetBottomAdBack().GetAdBackScreenRect();

        // UIの大きさを取得
        float heightSize = commonUIManager.GetBottomUIHeight();

        // Only the first call creates the ScrollItemList and sizes its camera viewport; tab
        // changes pass false, reuse both and only recompute the range.
        if (_isInit == true)
        {
            scrollItemList = new ScrollItemList();
            scrollItemList.SetCamera(scrollListCamera);

            // The viewport height is the bottom ad area plus the bottom UI height, in pixels.
            SetScrollCameraViewPortSize(rect.height + heightSize);
        }

        // リストの位置
        Vector3 screenPos = new Vector3(0, (Screen.height / 2) + (scrollListCamera.pixelHeight / 2f));
        // Converts the screen point at Screen.height/2 (integer division) plus half the camera's
        // pixel height to world space; with Screen.height 1920 and pixelHeight 600 that point is
        // at y 1260.
        Vector3 worldPos = scrollListCamera.ScreenToWorldPoint(screenPos);

        // 最終位置
        minPos = worldPos.y - 1.2f;
        // minPos is that world y less one item spacing of 1.2, and the bar's lower limit sits 0.25
        // above it.
        minSbarR = minPos + 0.25f;

        // 先頭位置
        screenPos = new Vector3(0, (rect.height + heightSize));
        worldPos = scrollListCamera.ScreenToWorldPoint(screenPos);
        Vector3 lastItemPos = Vector3.zero;

        // With an empty list, as when a tab has no matching quests, the lookup is skipped and
        // lastItemPos stays zero.
        if (questList.Count > 0)
        {
            lastItemPos = questList[questList.Count - 1].transform.localPosition;
        }

        // maxPos adds the list's depth to the top position: with the last item at y -12.0, maxPos
        // is worldPos.y + 12.7.
        maxPos = worldPos.y - (lastItemPos.y - 0.7f);

        // A list short enough to fit would give maxPos below minPos; clamping makes them equal, so
        // such a list cannot scroll.
        if ((maxPos) < (minPos))
        {
            maxPos = minPos;
        }

        maxSbarR = worldPos.y + 0.5f;

        scrollItemList.SetListBase(baseList);
        scrollItemList.SetScrollMaxMin(maxPos, minPos);
        scrollItemList.SetScrollBar(scrollBar, minSbarR, maxSbarR);
        scrollItemList.SetTouchManager(touchManager);
        scrollItemList.Init();

        scrollItemList.SetScrollBarPos();
    }

    /// <summary>
    /// 下のか画像に合わせてクエスト画面のサイズを設定
    /// </summary>
    void QuestCameraAspectSetting()
    {

        // Fits memoryCamera between the two ad areas in viewport units. With Screen.height 1920
        // and both ad heights 100, the rect starts at y 100/1920 ≈ 0.052. Its height is 1720/1920
        // ≈ 0.896.
        float scr = Screen.height;

        AdBackImage TopAd = fadeManager.GetTopAdBack();
        AdBackImage BottomAd = fadeManager.GetBottomAdBack();

        float x;
        float y;
        Rect rect = BottomAd.GetAdBackScreenRect();

        x = rect.height;
        y = ((TopAd.GetAdBackScreenRect().height + BottomAd.GetAdBackScreenRect().height));
        y = scr - y;

        x /= scr;
        y /= scr;

        memoryCamera.rect = new Rect(0, x, 1.0f, y);
    }

    /// <summary>
    /// クエスト選択
    /// </summary>
    void Select()
    {
        // A tab change is handled first and ends the frame. The old items are destroyed, the list
        // is reloaded with that tab's filter (0 all, 1 uncleared only, others cleared only), the
        // scroll range is recomputed and the claim button shows only when that list has a reward
        // to claim, so a tap in the same frame is ignored.
        int uiSelect = uiTab.GetSelectIndex();
        if (selectIndex != uiSelect)
        {
            selectIndex = uiSelect;
            RemoveQuest();
            if(selectIndex==0)
            {
                LoadQuest(true, true);
                SetScrollItem(false);
            }
            else if(selectIndex==1)
            {
                LoadQuest(false, true);
                SetScrollItem(false);
            }
            else
            {
                LoadQuest(true, false);
                SetScrollItem(false);
            }
            buttonGetReward.SetActive(CheckGetReward());
            return;
        }

        InputData inputData = touchManager.GetInputData();
        // Taps count only on the frame the touch ends.
        if (inputData.phase != TouchPhase.Ended)
        {
            return;
        }
        // The claim button is tested before the scroll and camera-area checks, so it responds even
        // while the list reports movement.
        if (inputData.tap[uiCameraIndex] == buttonGetReward.gameObject)
        {
            state = QUEST_STATE.GET_REWARD;
            return;
        }
        // While the list reports movement, no quest opens.
        if (scrollItemList.IsMove() == true)
        {
            return;
        }
        // Ignores touches outside the scroll list camera's area, such as on the UI above or below
        // it.
        if (touchManager.IsCameraContains(scrollListCameraIndex, inputData.nowPosition) == false)
        {
            return;
        }
        foreach (ButtonObject obj in questList)
        {
            if (inputData.tap[scrollListCameraIndex] != obj.gameObject)
            {
                continue;
            }
            soundManager.PlaySE(selectSeIndex);
            memoryCamera.enabled = true;
            dialogQuest.SetActive(true);
            QuestItem qItem = obj.GetComponent<QuestItem>();
            questTitle.text = qItem.GetTitleText();
            questTerms.text = qItem.GetTermsText();
            questHint.text = qItem.GetHintText();
            questContent.text = qItem.GetContentText();

            // If startDialog returns false, the details are discarded and the state stays SELECT.
            if (dialogQuest.startDialog(fadeManager) == false)
            {
                memoryCamera.enabled = false;
                dialogQuest.SetActive(false);
                return;
            }
            state = QUEST_STATE.QUEST;
            return;
        }
    }

    /// <summary>
    /// クエスト表示
    /// </summary>
    void Quest()
    {
        // Quest and Result share a two-step close: EndDialog once the dialog reaches CLOSE_WAIT,
        // then hide it and return to SELECT once it reports END.
        if (dialogQuest.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            dialogQuest.EndDialog();
            return;
        }
        if (dialogQuest.GetState() == DIALOG_STATE.END)
        {
            dialogQuest.SetActive(false);
            memoryCamera.enabled = false;
            state = QUEST_STATE.SELECT;
            return;
        }
    }

    /// <summary>
    /// 報酬受け取り
    /// </summary>
    void GetReward()
    {
        // Reloads stored item counts first so that isAddItemStock checks current stock.
        UserDataManager.LoadItemStock();
        // Grants every cleared, unclaimed quest in the current list in one pass, so the filter of
        // the selected tab limits what is granted.
        for(int cnt=0; cnt < questList.Count; cnt++)
        {
            // クエスト情報取得
            QuestItem questObj = questList[cnt].GetComponent<QuestItem>();
            // クリアしていなかったら飛ばす
            if(questObj.IsClear()==false)
            {
                continue;
            }
            // 受け取っていたら飛ばす
            if(questObj.IsGetReward()==true)
            {
                continue;
            }

            int questIndex = questObj.GetQuestIndex();
            int rewardType = questObj.GetRewardType();
            int rewardNum = questObj.GetRewardNum();

            // 報酬をストックに追加
            if (rewardType == (int)ITEM_CATEGORY.MONEY)
            {
                // Money is granted only when isAddMoney returns true for the amount. Otherwise the
                // quest is skipped and stays unclaimed, as are items that isAddItemStock rejects,
                // so the claim button remains.
                if (UserDataManager.isAddMoney(rewardNum) == true)
                {
                    UserDataManager.AddNowMoney(rewardNum);
                }
                else
                {
                    continue;
                }
            }
            else
            {
                if (UserDataManager.isAddItemStock(rewardType, rewardNum) == false)
                {
                    continue;
                }
                UserDataManager.AddItemStock(rewardType, rewardNum);
            }

            // 保存データ変更
            string[] saveParam;
            UserDataManager.GetQuestItemSaveData(questIndex, out saveParam);
            // The first three save fields become True, including the cleared flag at index 1, and
            // the fourth is kept; the entry is then read back so the row shows the claimed state.
            UserDataManager.SetQuestItemSaveData(questIndex, new string[]{ true.ToString(), true.ToString(),
                                                                        true.ToString(), saveParam[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM] });

            // 表示も変更
            UserDataManager.GetQuestItemSaveData(questIndex, out saveParam);
            questObj.SetQuestItemParam(saveParam);
        }

        // The reward dialog opens after the loop whether or not anything was granted.
        memoryCamera.enabled = true;
        dialogGetReward.SetActive(true);

        // If startDialog returns false, the state stays GET_REWARD and this method runs again on
        // the next frame.
        if (dialogGetReward.startDialog(fadeManager) == false)
        {
            memoryCamera.enabled = false;
            dialogGetReward.SetActive(false);
            return;
        }

        // The button is hidden only when no cleared, unclaimed quest remains in the current list.
        if (CheckGetReward() == false)
        {
            buttonGetReward.SetActive(false);
        }
        state = QUEST_STATE.RESULT;
    }

    /// <summary>
    /// 報酬受け取り結果
    /// </summary>
    void Result()
    {
        if (dialogGetReward.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            dialogGetReward.EndDialog();
            return;
        }
        if (dialogGetReward.GetState() == DIALOG_STATE.END)
        {
            dialogGetReward.SetActive(false);
            memoryCamera.enabled = false;
            state = QUEST_STATE.SELECT;
            return;
        }
    }

    /// <summary>
    /// まだ受け取ってない報酬があるかチェック
    /// </summary>
    /// <returns></returns>
    bool CheckGetReward()
    {
        // Returns true at the first cleared quest whose reward is not yet taken; an empty list
        // returns false.
        UserDataManager.LoadItemStock();
        for (int cnt = 0; cnt < questList.Count; cnt++)
        {
            // クエスト情報取得
            QuestItem questObj = questList[cnt].GetComponent<QuestItem>();
            // クリアしていなかったら飛ばす
            if (questObj.IsClear() == false)
            {
                continue;
            }
            // 受け取っていたら飛ばす
            if (questObj.IsGetReward() == true)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// チュートリアルダイアログ
    /// </summary>
    void DialogTutorial()
    {
        // The tutorial flag is saved at CLOSE_WAIT, before the dialog finishes, so later visits go
        // straight to SELECT.
        if (dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            UserDataManager.SetTutorialFlag(SaveParamConst.TUTORIAL_QUEST, true);
            dialogTutorial.EndDialog();
            return;
        }
        if (dialogTutorial.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            dialogTutorial.SetActive(false);
            memoryCamera.enabled = false;
            state = QUEST_STATE.SELECT;
            return;
        }
    }
}
