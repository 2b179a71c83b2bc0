/*
 * Runs the title screen as a state machine that Update steps through once per frame. Init wires up
 * the shared fade, touch, sound and ad managers, registers the buttons and sounds, fits the
 * backgrounds to the screen and starts the music. A short wait then leads to MAIN, where a tap on
 * a button opens a link or the review dialog, and a tap elsewhere plays the touch sound. That tap
 * goes on either to the new-story dialog or straight into the fade to the "Adventure" scene. Each
 * dialog state polls its dialog until it closes, then moves on.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour
{

  [SerializeField]
  private TITLE_STATE state;
  private Camera MainCamera;
  private FadeManager fadeManager;
  private TouchManager touchManager;
  private SoundManager soundManager;
  private AdManager adManager;

  [SerializeField]
  AudioClip bgm;
  [SerializeField]
  AudioClip touchSe;
  [SerializeField]
  private ButtonObject buttonLica;
  [SerializeField]
  private ButtonObject buttonReview;
  [SerializeField]
  private ButtonObject buttonFollow;
  [SerializeField]
  private SpriteRenderer titleBack;
  [SerializeField]
  private SpriteRenderer whiteBack;
  [SerializeField]
  private Camera dialogCamera;
  [SerializeField]
  private DialogReview dialogReview;
  [SerializeField]
  private DialogOneButton dialogNextStroy;

  /// <summary>
  /// When true, a tap on the title screen shows the new-story dialog before the scene changes.
  /// </summary>
  [SerializeField]
  bool isNewStroy = false;

  [SerializeField]
  string lanviviaURL = "http://company.example/contents/";
  [SerializeField]
  string followURL = "https://social.example/studio";

  /// <summary>
  /// Index the touch manager returns for this camera; it selects this camera's entries in the input
  /// data.
  /// </summary>
  int cameraIndex = -1;
  System.DateTime waitTime;

  int bgmIndex = -1;
  int seIndex = -1;


  public TITLE_STATE GetState()
  {
    return state;
  }

  /// <summary>
  /// Both dialogs start hidden; they are shown only from MainProcess.
  /// </summary>
  void Awake()
  {
    MainCamera = GetComponent<Camera>();

    CommonProcess.CheckCommonObject();



    if (dialogReview != null) { dialogReview.SetActive(false); }
    if (dialogNextStroy != null) { dialogNextStroy.SetActive(false); }
  }

  // Use this for initialization
  void Start() { }

  // Update is called once per frame
  void Update()
  {
    switch (state)
    {
      case TITLE_STATE.INIT: Init(); break;
      case TITLE_STATE.WAIT: Wait(); break;
      case TITLE_STATE.MAIN: MainProcess(); break;
      case TITLE_STATE.REVIEW: Review(); break;
      case TITLE_STATE.DIALOG_NEXT_STORY: DialogNextStory(); break;
      case TITLE_STATE.END: End(); break;
    }
  }


  /// <summary>
  /// Needs objects named "FadeManager" and "AdManager" in the scene. The sound manager's local mute
  /// flag is copied from the saved setting before the music starts.
  /// </summary>
  private void Init()
  {
    GameObject get = GameObject.Find("FadeManager");
    fadeManager = get.GetComponent<FadeManager>();
    fadeManager.SetCurrentSceneName("Title");
    touchManager = fadeManager.GetTouchManager();
    soundManager = fadeManager.GetSoundManager();
    cameraIndex = touchManager.AddCamera(MainCamera);

    get = GameObject.Find("AdManager");
    adManager = get.GetComponent<AdManager>();

    buttonLica.ButtonInit(cameraIndex, touchManager, soundManager);
    buttonReview.ButtonInit(cameraIndex, touchManager, soundManager);
    buttonFollow.ButtonInit(cameraIndex, touchManager, soundManager);

    touchManager.AddCollider2ds(cameraIndex,
                                new Collider2D[] { buttonLica.GetCollider(),
                                                   buttonReview.GetCollider(),
                                                   buttonFollow.GetCollider() });

    soundManager.SetPlaySound(UserDataManager.IsPlaySound());

    bgmIndex = soundManager.AddBGM(bgm);
    seIndex = soundManager.AddSE(touchSe);

    // World-space half extents of the screen, from the bottom-left and top-right screen corners.
    Vector3 screenBottomLeft = MainCamera.ScreenToWorldPoint(Vector3.zero);
    Vector3 screenTopRight = MainCamera.ScreenToWorldPoint(new Vector3(MainCamera.pixelWidth, MainCamera.pixelHeight, 0));
    Vector3 halfScreenSize = (screenTopRight - screenBottomLeft) / 2.0f;

    // Dividing the half extent by the sprite's bounds max (its half size for a centred pivot)
    // gives the scale that fills the screen. The title back uses the width ratio on both axes to
    // keep its aspect, while the white back is stretched on each axis separately.
    float scaleW = halfScreenSize.x / titleBack.sprite.bounds.max.x;
    float scaleH = halfScreenSize.y / titleBack.sprite.bounds.max.y;
    titleBack.transform.localScale = new Vector3(scaleW, scaleW, 1f);

    scaleW = halfScreenSize.x / whiteBack.sprite.bounds.max.x;
    scaleH = halfScreenSize.y / whiteBack.sprite.bounds.max.y;
    whiteBack.transform.localScale = new Vector3(scaleW, scaleH, 1f);

    soundManager.PlayBGM(bgmIndex);

    dialogCamera.enabled = false;

    // Input is ignored for one second after Init, until Wait sees this time pass.
    waitTime = System.DateTime.Now.AddSeconds(1.0f);

    CheckStoryVersion();

    state = TITLE_STATE.WAIT;
  }

  /// <summary>
  /// Sets isNewStroy only when the saved story version has a non-negative end chart ID and both the
  /// player's newest chart and the last chart in the data pass it. For example, with an end ID of
  /// 100, a newest chart of 101 and a last data chart of 150, the flag is set.
  /// </summary>
  private void CheckStoryVersion()
  {
    int storyVersion = UserDataManager.GetStoryVersion();
    int chartID = UserDataManager.GetChartNewPosition();
    if (SaveParamConst.STORY_END_CHART_ID_LIST[storyVersion] < 0) { return; }
    if (chartID <= SaveParamConst.STORY_END_CHART_ID_LIST[storyVersion]) { return; }
    int chartEndID = GetEndChartID();
    if (chartEndID < 0) { return; }
    if (chartEndID <= SaveParamConst.STORY_END_CHART_ID_LIST[storyVersion]) { return; }

    isNewStroy = true;
  }

  /// <summary>
  /// Scans the chart data from the bottom for the line "eof" and returns the first comma-separated
  /// field of the line just above it. For "…\n150,x\neof" this returns 150; with no "eof" line it
  /// returns -1.
  /// </summary>
  private int GetEndChartID()
  {
    TextAsset csvText = Resources.Load("DATA/chart") as TextAsset;
    string[] csvList = csvText.text.Split("\n"[0]);

    for (int i = csvList.Length - 1; i >= 0; i--)
    {
      if (csvList[i] != "eof") { continue; }
      string[] data = csvList[i - 1].Split(","[0]);
      return int.Parse(data[ParamConst.CHART_PARAM_NO]);
    }

    return -1;
  }


  private void Wait()
  {
    if ((System.DateTime.Now - waitTime).TotalSeconds < 0) { return; }
    state = TITLE_STATE.MAIN;
  }

  private void MainProcess()
  {
    // Input is ignored while a fade is running.
    if (fadeManager.GetState() != FADE_STATE.NONE) { return; }

    InputData inputData = touchManager.GetInputData();
    if (inputData.phase != TouchPhase.Ended) { return; }
    // A hit on this camera means a button was touched, and such a touch never counts as the tap
    // that starts the game.
    if (inputData.hit[cameraIndex] != null)
    {
      if (inputData.tap[cameraIndex] == buttonLica.gameObject)
      {
        Application.OpenURL(lanviviaURL);
      }
      else if (inputData.tap[cameraIndex] == buttonReview.gameObject)
      {
        dialogReview.SetActive(true);
        dialogReview.startDialog(fadeManager);
        dialogCamera.enabled = true;
        state = TITLE_STATE.REVIEW;
      }
      else if (inputData.tap[cameraIndex] == buttonFollow.gameObject)
      {
        Application.OpenURL(followURL);
      }

      return;
    }

    soundManager.PlaySE(seIndex);

    if (isNewStroy)
    {//物語更新ダイアログ 
      dialogNextStroy.SetActive(true);
      dialogNextStroy.startDialog(fadeManager);
      dialogCamera.enabled = true;
      state = TITLE_STATE.DIALOG_NEXT_STORY;
    }
    else
    {
      fadeManager.PlayFadeAnima(new string[] { "Adventure" });
      state = TITLE_STATE.END;
    }
  }

  /// <summary>
  /// Ends the dialog once it reaches CLOSE_WAIT. When it reports END, all cameras are re-enabled
  /// for touch and control returns to MAIN.
  /// </summary>
  private void Review()
  {
    if (dialogReview.GetState() == DIALOG_STATE.CLOSE_WAIT)
    {
      dialogReview.EndDialog();
    }
    else if (dialogReview.GetState() == DIALOG_STATE.END)
    {
      touchManager.UseCameraAll();
      dialogReview.SetActive(false);
      dialogCamera.enabled = false;
      state = TITLE_STATE.MAIN;
    }
  }

  private void DialogNextStory()
  {
    if (dialogNextStroy.GetState() == DIALOG_STATE.CLOSE_WAIT)
    {
      dialogNextStroy.EndDialog();
    }
    else if (dialogNextStroy.GetState() == DIALOG_STATE.END)
    {
      // Moves the player to the chart just after the current version's end. It then picks the
      // first story version whose end ID is non-negative and at least the data's last chart, so
      // with end IDs {100, 200, -1} and a last chart of 150, version 1 is chosen.
      int chartEndID = GetEndChartID();
      UserDataManager.SetChartNowPosition(SaveParamConst.STORY_END_CHART_ID_LIST[UserDataManager.GetStoryVersion()] + 1);

      if (chartEndID >= 0)
      {
        for (int i = 0; i < SaveParamConst.STORY_END_CHART_ID_LIST.Length; i++)
        {
          if (SaveParamConst.STORY_END_CHART_ID_LIST[i] < 0) { continue; }
          if (SaveParamConst.STORY_END_CHART_ID_LIST[i] < chartEndID) { continue; }
          UserDataManager.SetStoryVersion(i);
          break;
        }
      }


      fadeManager.PlayFadeAnima(new string[] { "Adventure" });
      state = TITLE_STATE.END;
    }
  }

  /// <summary>
  /// Does nothing; the fade animation started earlier carries out the scene change.
  /// </summary>
  private void End() { }
}
