/*
 * Runs the how-to screen with a per-frame state machine: INIT finds the cross-scene managers,
 * builds the scroll list and moves on; SELECT scrolls the list and opens the tutorial dialog for a
 * tapped entry; DIALOG waits for that dialog to close and returns to SELECT. The MEMORY states
 * have no case in Update, so nothing runs in them.
 */
using UnityEngine;
using System.Collections.Generic;

public enum HOW_TO_STATE
{
    INIT,
    SELECT,

    MEMORY_IN,
    MEMORY,
    MEMORY_OUT,

    DIALOG,
}

/// <summary>
/// 遊び方画面マネージャー
/// チュートリアル一覧の表示と選択されたチュートリアルの表示を行う
/// </summary>
public class HowToManager : MonoBehaviour
{
    [SerializeField]
    private HOW_TO_STATE state;
    private FadeManager fadeManager;
    private TouchManager touchManager;
    private SoundManager soundManager;
    private ScrollItemList scrollItemList;
    private CommonUIManager commonUIManager;

    [SerializeField]
    private Camera scrollListCamera;
    private int scrollListCameraIndex = -1;
    [SerializeField]
    private Camera dialogCamera;
    [SerializeField]
    private DialogTutorial dialogTutorial;

    [SerializeField]
    private List<ButtonObject> tutorialList = new List<ButtonObject>();

    //スクロールアイテム
    //大本
    [SerializeField]
    private GameObject baseList;
    //スクロールバー
    [SerializeField]
    private GameObject scrollBar;

    [SerializeField]
    private AudioClip mainBgm;
    private int mainBgmIndex = -1;

    // Use this for initialization
    void Awake()
    {
        CommonProcess.CheckCommonObject();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case HOW_TO_STATE.INIT:
                Init();
                break;
            case HOW_TO_STATE.SELECT:
                Select();
                scrollItemList.Scroll(true);
                break;
            case HOW_TO_STATE.DIALOG:
                Dialog();
                break;
        }
    }

    /// <summary>
    /// commonUIManager has to be found before SetScrollItem, which reads the common UI heights.
    /// Each tutorial button is registered under the scroll camera, so its taps come back under that
    /// index. Switching to SELECT at the end keeps Init from running again.
    /// </summary>
    void Init()
    {
		//シーン越えて保持する
		GameObject fm = GameObject.Find("FadeManager");
		fadeManager = fm.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();

        scrollListCameraIndex = touchManager.AddCamera(scrollListCamera);

        GameObject cui = GameObject.Find("CommonUI");
        commonUIManager = cui.GetComponent<CommonUIManager>();

        SetScrollItem();

        foreach (ButtonObject button in tutorialList)
        {
            button.ButtonInit(scrollListCameraIndex, touchManager, soundManager);
            touchManager.AddCollider2d(scrollListCameraIndex, button.GetCollider());
        }

        dialogTutorial.SetActive(false);
        dialogCamera.enabled = false;

        mainBgmIndex = soundManager.AddBGM(mainBgm);
        soundManager.PlayBGM(mainBgmIndex);

        int nowid = UserDataManager.GetChartNowPosition();
        if (nowid == 2 &&
            nowid == UserDataManager.GetChartNewPosition())
        {
            commonUIManager.SetUseButton(true);
        }

        state = HOW_TO_STATE.SELECT;
    }

    /// <summary>
    /// スクロールアイテムリストの初期位置とかを
    /// ここに書いていくぜ
    /// </summary>
    void SetScrollItem()
    {
        float maxPos = 0;
        float minPos = 0;

        float firstPos = 0;
        float lastPos = 0;

        scrollItemList = new ScrollItemList();
        scrollItemList.SetCamera(scrollListCamera);
        Rect bottomBackRect = fadeManager.GetBottomAdBack().GetAdBackScreenRect();
        float commonBottomHeight = commonUIManager.GetBottomUIHeight();

        SetScrollCameraViewPortSize(bottomBackRect.height + commonBottomHeight);

        //セットする値を手動ですべて指定する場合はここに直接書いてけろ
        //↓の例はmin,maxをスクロールアイテムの数分空ける
        //操作しやすい位置に合わせるために三つに留める
        float first = Screen.height / 2 + scrollListCamera.pixelHeight / 2f;
        Vector3 worldFirstPos = scrollListCamera.ScreenToWorldPoint(new Vector3(0, first, 0));
        minPos = worldFirstPos.y - 1.5f;

        //スクロールアイテムの描画開始地点を設定
        firstPos = minPos;

        float last = bottomBackRect.height + commonBottomHeight;
        worldFirstPos = scrollListCamera.ScreenToWorldPoint(new Vector3(0, last, 0));

        int list_num = tutorialList.Count;

        maxPos = ((list_num) * 0.5f) - minPos - 0.5f;

        if (maxPos < minPos)
        {
            maxPos = minPos;
        }

        lastPos = worldFirstPos.y - 0.5f;
        scrollItemList.SetListBase(baseList);
        scrollItemList.SetScrollMaxMin(maxPos, minPos);
        scrollItemList.SetScrollBar(scrollBar, firstPos, lastPos);
        scrollItemList.SetTouchManager(touchManager);
        scrollItemList.Init();
        scrollItemList.SetScrollBarPos();
    }

    /// <summary>
    /// Converts pixel heights to screen fractions: the bottom offset is _height / Screen.height,
    /// and the view is what remains after the top ad, the top UI and the bottom. On a 1920 screen
    /// with 150, 200 and 300 it gives 0.156 and 1270 / 1920 ≈ 0.661.
    /// </summary>
    private void SetScrollCameraViewPortSize(float _height)
    {
        float bottomHeight = _height / Screen.height;

        Rect topScreenRect = fadeManager.GetTopAdBack().GetAdBackScreenRect();
        float viewHeight = Screen.height - topScreenRect.height - commonUIManager.GetTopUIHeight() - _height;
        viewHeight /= Screen.height;

        scrollItemList.SetCameraSize(bottomHeight, viewHeight);
    }

    /// <summary>
    /// Acts only on touch end, not while the list is moving, and only inside the scroll camera's
    /// area. The tapped object is matched against the buttons, and its HowtoItem gives the tutorial
    /// page to open.
    /// </summary>
    void Select()
    {
        InputData input = touchManager.GetInputData();

        if (input.phase != TouchPhase.Ended)
        {
            return;
        }

        if (scrollItemList.IsMove())
        {
            return;
        }

        if (!touchManager.IsCameraContains(scrollListCameraIndex, input.nowPosition))
        {
            return;
        }

        if (input.tap[scrollListCameraIndex] == null)
        {
            return;
        }

        foreach (ButtonObject button in tutorialList)
        {
            if (input.tap[scrollListCameraIndex] != button.gameObject)
            {
                continue;
            }
            HowtoItem item = button.GetComponent<HowtoItem>();

            dialogTutorial.SetActive(true);
            dialogTutorial.startDialog(fadeManager, item.GetTutorialIndex());
            dialogCamera.enabled = true;

            state = HOW_TO_STATE.DIALOG;
            break;
        }
    }

    /// <summary>
    /// Same close sequence as the main screen's tutorial: CLOSE_WAIT ends the dialog, and END
    /// restores the cameras and returns to SELECT.
    /// </summary>
    void Dialog()
    {
        // チュートリアルダイアログを触る処理
        if (dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            dialogTutorial.EndDialog();
            return;
        }

        if (dialogTutorial.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            dialogTutorial.SetActive(false);
            dialogCamera.enabled = false;
            state = HOW_TO_STATE.SELECT;
            return;
        }
    }
}
