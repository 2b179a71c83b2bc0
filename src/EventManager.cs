/*
 * Runs a scripted story event as a state machine that advances once per frame. StartEvent loads a
 * text script from Resources into a command list, and ReadCommand carries out commands until a
 * page break. Update then picks a handler by state to wait for a tap, an animation, a held touch
 * or an open dialog. Tapping the LINE or Twitter button works out a screen rectangle, which
 * OnPostRender captures before it opens a share dialog. When the script runs out, NextEvent loads
 * the next event from the chart data; the END state then stays until the caller runs EndEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

/// <summary>
/// MAIN moves the saved chart position forward and reports to gameMainManager; MEMORY replays
/// events already unlocked and reports to memoryManager.
/// </summary>
public enum EVENT_TYPE
{
	MAIN,
	MEMORY,
};

/// <summary>
/// Update calls one handler for each value; NONE and END do nothing, so the manager sits idle in
/// them.
/// </summary>
public enum EVENT_STATE
{
	NONE,
	READ_COMMAND,
	EVENT,
	AUTO_EVENT,
	PROCESS_END_WAIT,
	END,
	DIALOG_SEND_TWITTER,
	DIALOG_SEND_LINE,
	DIALOG_SEND_RESULT,
	TUTORIAL,
	REVIEW,
};

/// <summary>
/// Needs a Camera component on the same GameObject, because StartEvent reads it to register touch
/// input and GetCaptureRect uses it to project world points to the screen.
/// </summary>
public class EventManager : MonoBehaviour {

	//ローカルデータ読み込みメソッドを呼ばないフラグ
	[SerializeField]
	private bool isLocalResorceLoad = false;

	//早送りのフラグ
	[SerializeField]
	private bool isDebugFastSkip = false;

	/// <summary>
	/// Set when a touch is held for more than a second and cleared when it is released;
	/// SetStateEvent reads it to choose AUTO_EVENT instead of EVENT after each page.
	/// </summary>
	[SerializeField]
	//自動ステップのフラグ
	private bool isAutoStep = false;

	[SerializeField]
	private EVENT_STATE state = EVENT_STATE.NONE;

	[SerializeField]
	private MemoryPage pageObject;

	[SerializeField]
	private ButtonObject buttonClose;

	[SerializeField]
	private ButtonObject buttonLine;

	[SerializeField]
	private ButtonObject buttonTwitter;

	//スキップ表示
	[SerializeField]
	private GameObject eventSkip;

	/// <summary>
	/// Taken from this GameObject in StartEvent; its index in touchManager (eventCameraIndex) picks
	/// this camera's entry out of every input array.
	/// </summary>
	private Camera eventCamera;

	//カメラインデックス
	private int eventCameraIndex = -1;

	//ステップ数
	private int eventStep = 0;

	//コマンドリスト
	private List<CommandData> commandList = new List<CommandData>(); 

	//フェードマネージャー
	private FadeManager fadeManager;

	//タッチマネージャー
	private TouchManager touchManager;

	//サウンドマネージャー
	private SoundManager soundManager;

	/// <summary>
	/// Set by StartEvent; it chooses the NextEvent branch, whether review commands apply, and which
	/// manager gets the in/out animation callbacks.
	/// </summary>
	[SerializeField]
	private EVENT_TYPE eventType;

	//自動進行の経過時間取得
	private DateTime pushTime;

	[SerializeField]
	//イベントファイル
	private TextAsset nowEventFile;
	//イベントファイル名
	private string nowEventFileName = string.Empty;

	//他イベント
	[SerializeField]
	private MemoryManager memoryManager;
	[SerializeField]
	private GameMainManager gameMainManager;

	//演出終了待機
	private bool isAnimaWait = false;
	//画面タップ待機
	private bool isNextWait = false;

	//SNS送信用ダイアログ
	[SerializeField]
	private DialogSendSNS dialogSendSNS;

	//画面キャプチャ範囲
	[SerializeField]
	private Rect captureRect;
	//画面キャプチャ指示の立ち上げ
	private bool isCapture = false;
	//画面キャプチャ取得済みの立ち上げ
	private bool isGetCapture = false;
	//選択状態のSNS種類を保持しておく
	private SNS_TYPE selectSNS = SNS_TYPE.NONE;

	//送信結果ダイアログ
	[SerializeField]
	private DialogOneButton dialogSendResult;
	//送信結果ダイアログメッセージ変更用
	private DialogMessage sendResultMessage;

	//チュートリアルダイアログ
	[SerializeField]
	private DialogTutorial dialogTutorial;

	//レビューダイアログ
	[SerializeField]
	private DialogReview dialogReview;
	//レビューダイアログの立ち上げ
	private bool isReview;

	/// <summary>
	/// Lets a caller see END, which this class keeps until EndEvent is called.
	/// </summary>
	public EVENT_STATE GetState()
	{
		return state;
	}

	/// <summary>
	/// Hides the skip indicator and each dialog that is assigned. The result dialog's DialogMessage
	/// is stored here so the send handlers can change its text later. eventSkip is used without a
	/// null check, so it must be assigned.
	/// </summary>
	private void Start () {
		eventSkip.SetActive(false);
		if (dialogSendSNS != null) {
			dialogSendSNS.SetActive(false);
		}
		if (dialogSendResult != null) {
			sendResultMessage = dialogSendResult.GetComponent<DialogMessage>();
			dialogSendResult.SetActive(false);
		}
		if (dialogReview != null) {
			dialogReview.SetActive(false);
		}
		if (dialogTutorial != null) {
			dialogTutorial.SetActive(false);
		}
	}

	/// <summary>
	/// Handlers change state for the next frame. StartEvent is the exception: it calls ReadCommand
	/// directly, so the first batch of commands runs at once.
	/// </summary>
	private void Update()
	{
		switch(state)
		{
		case EVENT_STATE.READ_COMMAND:
			ReadCommand();
			break;
		case EVENT_STATE.EVENT:
			Event();
			break;
		case EVENT_STATE.AUTO_EVENT:
			AutoEvent();
			break;
		case EVENT_STATE.PROCESS_END_WAIT:
			ProcessWait();
			break;
		case EVENT_STATE.END:
			//呼び出し側から消されるまで待機
			break;
		case EVENT_STATE.DIALOG_SEND_TWITTER:
			SendTwitter();
			break;
		case EVENT_STATE.DIALOG_SEND_LINE:
			SendLine();
			break;
		case EVENT_STATE.DIALOG_SEND_RESULT:
			SendResult();
			break;
		case EVENT_STATE.REVIEW:
			DialogReview();
			break;
		case EVENT_STATE.TUTORIAL:
			DialogTutorial();
			break;
		}
	}

	/// <summary>
	/// Runs after the camera renders, so ReadPixels copies the finished frame. It does nothing
	/// until EventPushButton raises isCapture. If GetCaptureRect found no sprite, isGetCapture is
	/// false and the dialog gets a null texture. The state then moves to the dialog state for the
	/// chosen SNS, or back to EVENT for any other value.
	/// </summary>
	void OnPostRender() 
	{
		if (isCapture == false) {
			return;
		}
		Texture2D capTex = null;
		if (isGetCapture == true) {
			// The rectangle has already been floored in GetCaptureRect, so these int casts lose
			// nothing.
			capTex = new Texture2D((int)captureRect.width, (int)captureRect.height, TextureFormat.RGB24, false);
			capTex.ReadPixels(captureRect, 0, 0);
			capTex.Apply();
		}
		isCapture = false;

		dialogSendSNS.SetActive(true);
		dialogSendSNS.StartDialog(fadeManager, selectSNS, isGetCapture, capTex, captureRect, pageObject.GetSendMessage(), pageObject.IsDownloadedErrorImage());
		if (selectSNS == SNS_TYPE.TWITTER) {
			state = EVENT_STATE.DIALOG_SEND_TWITTER;
		} else if (selectSNS == SNS_TYPE.LINE) {
			state = EVENT_STATE.DIALOG_SEND_LINE;
		} else {
			state = EVENT_STATE.EVENT;
		}
		// Cleared so that a later request with no sprite does not reuse the rectangle flag from
		// this capture.
		isGetCapture = false;
	}

	//イベント中
	private void Event()
	{
		//ボタンアニメーション再生中は何も出来ないように
		if (pageObject.animation.isPlaying == false &&
		    pageObject.IsDownloading() == false) {
			// The skip indicator shows only while no page animation or download is running;
			// otherwise the whole frame's input is ignored.
			eventSkip.SetActive(true);
		} else {
			return;
		}

		InputData input = touchManager.GetInputData();

		// Called before the release check, so a touch held on the page can switch to AUTO_EVENT
		// before it ends.
		CheckEventAutoStep(input);

		if (input.phase != TouchPhase.Ended) {
			return;
		}

		// Buttons act only on release. The checks that follow keep the page from turning when the
		// touch began on UI or landed on a registered collider, such as one of these buttons.
		EventPushButton(input);

		//スタートでUIだったらスキップ
		if (input.firstPush[eventCameraIndex] != null) {
			return;
		}
		//イベント外をタップしていたらスキップ
		if (input.tap[eventCameraIndex] != null) {
			return;
		}

		//演出を抜ける
		CheckAnimation();

		// Moves the page counter forward one page; the next batch of commands is read on the next
		// frame.
		pageObject.AddPageNow(1);
		pageObject.SetPageIndex();

		state = EVENT_STATE.READ_COMMAND;
	}

	/// <summary>
	/// Jumps any page animation that is running to its end state, chosen by clip name. The fade
	/// clip plays in both directions: negative speed means fade-in and positive means fade-out.
	/// Each branch stops the whole Animation component.
	/// </summary>
	private void CheckAnimation()
	{
		if (pageObject.animation.isPlaying == false) 
		{
			return;
		}

		if (pageObject.animation.IsPlaying("BackImage_FadeOut")) 
		{
			if (pageObject.animation["BackImage_FadeOut"].speed < 0) 
			{
				pageObject.EndFadeIn();
				pageObject.animation.Stop();
			}else if (pageObject.animation["BackImage_FadeOut"].speed > 0) 
			{
				pageObject.EndFadeOut();
				pageObject.animation.Stop();
			}
		}

		if (pageObject.animation.IsPlaying("BackImage_CrossFade")) 
		{
			pageObject.EndCrossFade();
			pageObject.animation.Stop();
		}

		if (pageObject.animation.IsPlaying("BackImage_LenghtShake") || 
		    pageObject.animation.IsPlaying("BackImage_SideShake") ||
		    pageObject.animation.IsPlaying("BackImage_Shake")) 
		{
			pageObject.EndShakeAnima();
			pageObject.animation.Stop();
		}

		if (pageObject.animation.IsPlaying("BackImage_Flash")) 
		{
			pageObject.BackFlashEnd();
			pageObject.animation.Stop();
		}
	}

	//自動ステップチェック
	private void CheckEventAutoStep(InputData _input)
	{
		//ボタンが押されたら
		if (_input.phase == TouchPhase.Began) {
			// A touch that begins on UI does not start the hold timer, so it cannot start
			// auto-step.
			if (_input.firstPush[eventCameraIndex] != null) {
				return;
			}
			pushTime = DateTime.Now;
		}
		//移動・静止
		else if (_input.phase == TouchPhase.Moved || _input.phase == TouchPhase.Stationary) {
			//スタートでUIだったらスキップ
			if (_input.firstPush[eventCameraIndex] != null) {
				return;
			}
			//イベント外をタップしていたらスキップ
			if (_input.hit[eventCameraIndex] != null) {
				return;
			}
			//1秒以内ならスキップ
			TimeSpan _time = DateTime.Now - pushTime;
			// Worked example: pushTime is 0.0 s and the touch is still down at 1.2 s, so 1.2 > 1.0
			// and the manager switches to auto mode. At exactly 1.0 s it does not switch yet.
			if (_time.TotalSeconds > 1.0d) {
				isAutoStep = true;
				state = EVENT_STATE.AUTO_EVENT;
			}
		}
	}

	//オート
	private void AutoEvent()
	{
		// While the touch stays down, each visit turns one page. The next visit comes after
		// ReadCommand, and after any animation wait, returns here through SetStateEvent. Releasing
		// or cancelling the touch ends auto mode.
		InputData _input = touchManager.GetInputData();

		if (_input.phase == TouchPhase.Ended || _input.phase == TouchPhase.Canceled) {
			//ボタンが離されたら取得イベントに戻す
			isAutoStep = false;
			state = EVENT_STATE.EVENT;
			return;
		}

		pageObject.GetImagePicture1().color = new Color(1f, 1f, 1f, 1f);

		pageObject.AddPageNow(1);
		pageObject.SetPageIndex();

		state = EVENT_STATE.READ_COMMAND;
		//ボタンを押し続けていたら 自動進行
		pushTime = DateTime.Now;
	}

	//次のイベントを取得
	private bool NextEvent()
	{
		// Both branches return true only after loading a new script and setting READ_COMMAND. A
		// false result makes SetStateEvent move to END.
		if (eventType == EVENT_TYPE.MAIN) {
			return NextEventMain();
		} else {
			return NextEventMemory();
		}
	}

	//メインで次のイベントを取得
	private bool NextEventMain()
	{
		//章を進める
		int chartPosition = UserDataManager.GetChartNowPosition();
		// Unlocks the picture-book entry for the chart position just finished, then saves the next
		// position, so progress is kept before the next row is read.
		UserDataManager.AddPictureBookReleaseFlag(chartPosition);
		chartPosition = chartPosition + 1;
		UserDataManager.SetChartNowPosition(chartPosition);

		gameMainManager.EventLvSet(chartPosition);

		//chartを読む
		string[] textLine = null;

		CommonProcess.GetChartParam(chartPosition, out textLine);

		// An "eof" row ends the story: the position is set to the last mission ID and the manager
		// fades to the "Title" scene.
		if (textLine[0] == "eof") {
			//終了
			UserDataManager.SetChartNowPosition(CommonProcess.GetLastMissionID());
			fadeManager.PlayFadeAnima("Title");
			return false;
		}

		//missionかどうか
		if (textLine[ParamConst.CHART_PARAM_TYPE] == "mission") {
			//Mission情報を設定して返す
			int missionID = int.Parse(textLine[ParamConst.CHART_PARAM_DATA]);
			UserDataManager.SetCurrentMissionID(missionID);
			return false;
		}

		nowEventFileName = textLine[ParamConst.CHART_PARAM_DATA];

		//リスト初期化
		commandList.Clear();

		// commandList is cleared first because LoadEvent appends to it.
		if (LoadEvent(nowEventFileName) == false) {
			return false;
		}

		eventStep = 0;

		state = EVENT_STATE.READ_COMMAND;

		return true;
	}

	//メモリでの次のイベントを取得
	private bool NextEventMemory()
	{
		Debug.Log("End  Scripte : " + nowEventFileName);

		// Reads the chart CSV straight from Resources: lines are split on '\n' and fields on ','.
		// It finds the row whose data field equals the current file name, then scans forward for
		// the next "event" row.
		TextAsset chart = Resources.Load("DATA/chart") as TextAsset; 
		string[] allText = chart.text.Split('\n');
		for (int i = 0; i < allText.Length; i++) {
			if (allText[i] == "eof") {
				//終了
				Debug.Log("NextEventMemory() End of File");
				return false;
			}
			string[] allParam = allText[i].Split(',');
			if (allParam[ParamConst.CHART_PARAM_DATA] != nowEventFileName) {
				//該当イベントじゃない
				continue;
			}else{
				if (allParam[ParamConst.CHART_PARAM_TYPE] != "event") {
					//読み込んだイベントがeventじゃない
					Debug.Log("NextEventMemory() typeError");
					return false;
				}

				// Worked example: the current row has ID 10 and the next event row has ID 12. If
				// GetChartNewPosition is 11, the next event is still locked and the method returns
				// false, which leads to END. IDs that run backwards are logged as an error.
				int nowChartID = int.Parse(allParam[ParamConst.CHART_PARAM_NO]);
				//現在のコマンドが該当イベント
				for (int j = i + 1; j < allText.Length; j++) {
					if (allText[j] == "eof") {
						//終了
						Debug.Log("NextEventMemory() End of File");
						return false;
					}
					//次のeventを探す
					allParam = allText[j].Split(',');
					if (allParam[ParamConst.CHART_PARAM_TYPE] != "event") {
						//eventじゃない
						continue;
					}else{
						int nextChartID = int.Parse(allParam[ParamConst.CHART_PARAM_NO]);
						//ID順になっているはずなので
						if (nowChartID > nextChartID) {
							Debug.LogError("NextEventMemory() ChartID Error ; now= " + nowChartID + " next = " + nextChartID);
							return false;
						}

						//開放されているかどうか
						if (nextChartID > UserDataManager.GetChartNewPosition()) {
							return false;
						}
						//次のeventだったら
						nowEventFileName = allParam[ParamConst.CHART_PARAM_DATA];
						// Only the file name changes here; the script is loaded below, after the
						// scan.
						break;
					}
				}
				//ループを抜ける
				break;
			}
		}

		//リスト初期化
		commandList.Clear();

		if (LoadEvent(nowEventFileName) == false) {
			return false;
		}

		eventStep = 0;

		state = EVENT_STATE.READ_COMMAND;

		Debug.Log("Start Scripte : " + nowEventFileName);

		return true;
	}

	//ボタン演出
	private void EventPushButton(InputData _input)
	{
		//×ボタン
		if (buttonClose != null && _input.tap[eventCameraIndex] == buttonClose.gameObject) {
			// buttonClose is optional; tapping it ends the event through END, which the caller
			// must notice.
			state = EVENT_STATE.END;
			return;
		}

		//LINE送信
		if (_input.tap[eventCameraIndex] == buttonLine.gameObject) {
			// Works out the capture area now and raises isCapture, so OnPostRender captures it and
			// opens the dialog at the end of this frame.
			GetCaptureRect();
			isCapture = true;
			selectSNS = SNS_TYPE.LINE;
			return;
		}

		//Tw送信
		if (_input.tap[eventCameraIndex] == buttonTwitter.gameObject) {
			GetCaptureRect();
			isCapture = true;
			selectSNS = SNS_TYPE.TWITTER;
			return;
		}
	}

	private void GetCaptureRect()
	{
		// Projects the bounds of the page's first picture onto the screen. The sprite's world size
		// is scaled by the page's and the image's local scales, and the two corners come from the
		// centre ± half the size.
		SpriteRenderer imageObject = pageObject.GetImagePicture1();
		Sprite sprite = imageObject.sprite;
		Vector3 spritePosition = imageObject.transform.position;
		// With no sprite the method returns early and isGetCapture stays false, so the share
		// dialog opens without an image.
		if (sprite == null) {
			return;
		}
		Vector3 spriteSize = sprite.bounds.size;
		Vector3 pageScale = pageObject.GetPageObject().transform.localScale;
		Vector3 objectScale = imageObject.transform.localScale;

		spriteSize = new Vector3(spriteSize.x * pageScale.x * objectScale.x,
			spriteSize.y * pageScale.y * objectScale.y,
			1);

		Vector3 world_LT = new Vector3(spritePosition.x - spriteSize.x / 2,
			spritePosition.y + spriteSize.y / 2,
			0);
		Vector3 world_RB = new Vector3(spritePosition.x + spriteSize.x / 2,
			spritePosition.y - spriteSize.y / 2,
			0);

		Vector3 view_LT = eventCamera.WorldToScreenPoint(world_LT);
		Vector3 view_RB = eventCamera.WorldToScreenPoint(world_RB);

		// Screen y grows upward, so the rectangle's origin is (left x, bottom y). Example: LT
		// (100.0, 500.7) and RB (400.6, 100.2) give x 100, y 100.2, width floor(300.6) = 300 and
		// height floor(400.5) = 400.
		float posX = view_LT.x;
		float posY = view_RB.y;
		float sizeX = view_RB.x - view_LT.x;
		float sizeY = view_LT.y - view_RB.y;
		sizeX = Mathf.Floor(sizeX);
		sizeY = Mathf.Floor(sizeY);

		captureRect = new Rect(posX, posY, sizeX, sizeY);
		isGetCapture = true;
	}

	//初期化
	public void Init()
	{
		pageObject.Reset();
	}

	//イベント開始
	public bool StartEvent(string _eventFileName, EVENT_TYPE _type)
	{
		// Starts the script at its first command.
		return StartEvent(_eventFileName, 0 ,_type);
	}

	//イベント開始
	public bool StartEvent(string _eventFileName, int _step, EVENT_TYPE _type)
	{
		//リセット
		pageObject.Reset();

		//アセットインポートをしないように調整
		pageObject.SetLocalResourceLoad(isLocalResorceLoad);

		// commandList is not cleared here. EndEvent or NextEvent must have emptied it, or
		// LoadEvent will append to old commands. It returns false only when the script file is
		// missing.
		nowEventFileName = _eventFileName;

		//ファイル有無チェック
		if (LoadEvent(nowEventFileName) == false) {
			return false;
		}
		//共通イベント処理開始

		//フェイドマネージャーを取得していない場合取得する
		if (fadeManager == null) {
			// The managers are found once by the GameObject name "FadeManager" and kept for later
			// calls.
			GameObject nowFade = GameObject.Find("FadeManager");
			fadeManager = nowFade.GetComponent<FadeManager>();
			touchManager = fadeManager.GetTouchManager();
			soundManager = fadeManager.GetSoundManager();
		}

		eventCamera = gameObject.GetComponent<Camera>();
		// Registers the camera on every start. Limiting input to this camera stops other cameras
		// from taking touches while the event runs.
		eventCameraIndex = touchManager.AddCamera(eventCamera);

		//UIに割り込ませないようにする
		//UIをどけられては困るので「どんな場合もUI優先」にしている
		touchManager.UseCameraIndexOnly(eventCameraIndex);

		// The close button (if any) and the SNS buttons are registered as colliders, so taps on
		// them appear in input.tap and do not turn the page.
		Collider2D[] col;
		if (buttonClose != null) {
			col = new Collider2D[1];
			col[0] = buttonClose.GetCollider();
			touchManager.AddCollider2ds(eventCameraIndex, col);
		}

		col = new Collider2D[2];
		col[0] = buttonLine.GetCollider();
		col[1] = buttonTwitter.GetCollider();
		touchManager.AddCollider2ds(eventCameraIndex, col);

		if (buttonClose != null) {
			buttonClose.ButtonInit(eventCameraIndex, touchManager, soundManager);
		}
		buttonLine.ButtonInit(eventCameraIndex, touchManager, soundManager);
		buttonTwitter.ButtonInit(eventCameraIndex, touchManager, soundManager);

		// These are set before ReadCommand because it reads eventType and starts reading commands
		// from eventStep.
		eventType = _type;
		eventStep = _step;
		ReadCommand();

		return true;
	}

	//演出終了待機
	private void ProcessWait()
	{
		//演出、ダウンロードが終わってから
		if (pageObject.IsEndAnimation() == false) {
			// Waits until page animations and downloads have finished.
			return;
		}

		// After an effect with no message wait, control returns to EVENT (or AUTO_EVENT) to wait
		// for a tap. A "mes FF" wait, or no wait at all, reads the next commands without a tap.
		if (isAnimaWait == true && isNextWait == false) {
			pushTime = DateTime.Now;
			SetStateEvent();
		} else {
			state = EVENT_STATE.READ_COMMAND;
		}
	}

	//ツイート送信確認
	private void SendTwitter()
	{
		//ツイート送信確認ダイアログでのOKを選択、Timeerが動いている状態
		if (dialogSendSNS.GetState() == DIALOG_STATE.CLOSE_WAIT) {
			// Polls the share dialog each frame. CLOSE_WAIT is closed, RESULT_1 and RESULT_2 open
			// the result dialog with a success or failure message, and RESULT_3 opens the tutorial
			// dialog. On END, input is limited to the event camera again and the event resumes.
			dialogSendSNS.EndDialog();
			return;
		}
		//ツイート送信確認ダイアログのwebView起動後
		else if (dialogSendSNS.GetState() == DIALOG_STATE.RESULT_1) {
			//イベントを表示させて
			dialogSendSNS.SetActive(false);
			//送信結果を表示させる
			dialogSendResult.SetActive(true);
			sendResultMessage.SetMessage("送信しました");
			dialogSendResult.startDialogNoneAnima(fadeManager);
			state = EVENT_STATE.DIALOG_SEND_RESULT;
			return;
		}
		//ツイート送信確認ダイアログのwebView起動失敗後
		else if (dialogSendSNS.GetState() == DIALOG_STATE.RESULT_2) {
			//イベントを表示させて
			dialogSendSNS.SetActive(false);

			dialogSendResult.SetActive(true);
			sendResultMessage.SetMessage("送信に\n失敗しました");
			dialogSendResult.startDialogNoneAnima(fadeManager);
			state = EVENT_STATE.DIALOG_SEND_RESULT;
			return;
		}
		//チュートリアル起動
		else if (dialogSendSNS.GetState() == DIALOG_STATE.RESULT_3) {
			Debug.Log("RESULT_3");
			dialogSendSNS.SetActive(false);

			dialogTutorial.SetActive(true);
			dialogTutorial.startDialog(fadeManager, 12);
			state = EVENT_STATE.TUTORIAL;
			return;
		}
		//ツイート送信確認ダイアログでのCancelを選択
		else if (dialogSendSNS.GetState() == DIALOG_STATE.END) {
			//イベントを表示させて
			touchManager.UseCameraIndexOnly(eventCameraIndex);
			dialogSendSNS.SetActive(false);
			state = EVENT_STATE.EVENT;
			return;
		}
	}

	//LINE送信確認
	private void SendLine()
	{

		//送信確認ダイアログでのOKを選択、Timeerが動いている状態
		if (dialogSendSNS.GetState() == DIALOG_STATE.CLOSE_WAIT) {
			// Uses the same dialog states and moves as SendTwitter.
			dialogSendSNS.EndDialog();
			return;
		}
		//送信確認ダイアログのwebView起動後
		else if (dialogSendSNS.GetState() == DIALOG_STATE.RESULT_1) {
			//イベントを表示させて
			dialogSendSNS.SetActive(false);
			//送信結果を表示させる
			dialogSendResult.SetActive(true);
			sendResultMessage.SetMessage("送信しました");
			dialogSendResult.startDialogNoneAnima(fadeManager);

			state = EVENT_STATE.DIALOG_SEND_RESULT;
		}
		//送信確認ダイアログのwebView起動失敗後
		if (dialogSendSNS.GetState() == DIALOG_STATE.RESULT_2) {
			//イベントを表示させて
			dialogSendSNS.SetActive(false);

			dialogSendResult.SetActive(true);
			sendResultMessage.SetMessage("送信に\n失敗しました");
			dialogSendResult.startDialogNoneAnima(fadeManager);
			state = EVENT_STATE.DIALOG_SEND_RESULT;
		}
		//チュートリアル起動
		if (dialogSendSNS.GetState() == DIALOG_STATE.RESULT_3) {
			dialogSendSNS.SetActive(false);

			dialogTutorial.SetActive(true);
			dialogTutorial.startDialog(fadeManager, 12);
			state = EVENT_STATE.TUTORIAL;
			return;
		}
		//送信確認ダイアログでのCancelを選択
		else if (dialogSendSNS.GetState() == DIALOG_STATE.END) {
			//イベントを表示させて
			touchManager.UseCameraIndexOnly(eventCameraIndex);
			dialogSendSNS.SetActive(false);
			state = EVENT_STATE.EVENT;
			return;
		}
	}

	//SNS送信確認
	private void SendResult()
	{
		//送信結果ダイアログでのOKを選択、Timeerが動いている状態
		if (dialogSendResult.GetState() == DIALOG_STATE.CLOSE_WAIT) {
			// Closes the result dialog, then limits input to the event camera again and returns to
			// EVENT.
			dialogSendResult.EndDialog();
			return;
		} else if (dialogSendResult.GetState() == DIALOG_STATE.END) {
			touchManager.UseCameraIndexOnly(eventCameraIndex);
			dialogSendResult.SetActive(false);
			state = EVENT_STATE.EVENT;
			return;
		}
	}

	//レビュダイアログ
	private void DialogReview()
	{
		// Follows the same close-then-resume pattern as SendResult.
		if (dialogReview.GetState() == DIALOG_STATE.CLOSE_WAIT) {
			dialogReview.EndDialog();
			return;
		} else if (dialogReview.GetState() == DIALOG_STATE.END) {
			touchManager.UseCameraIndexOnly(eventCameraIndex);
			dialogReview.SetActive(false);
			state = EVENT_STATE.EVENT;
			return;
		}
	}

	//チュートリアル
	private void DialogTutorial()
	{
		// Follows the same close-then-resume pattern as SendResult.
		if (dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT) {
			dialogTutorial.EndDialog();
			return;
		} else if (dialogTutorial.GetState() == DIALOG_STATE.END) {
			touchManager.UseCameraIndexOnly(eventCameraIndex);
			dialogTutorial.SetActive(false);
			state = EVENT_STATE.EVENT;
			return;
		}
	}

	//イベント終了
	public void EndEvent()
	{
		// Undoes StartEvent: it removes this camera's colliders, lets all cameras take input
		// again, clears the commands and resets the page. It then unloads unused assets and forces
		// a GC. NONE makes Update idle until StartEvent runs again.
		pageObject.SetTitle(string.Empty);

		touchManager.RemoveCollider(eventCameraIndex);

		touchManager.UseCameraAll();

		eventSkip.SetActive(false);

		commandList.Clear();

		pageObject.Reset();

		Resources.UnloadUnusedAssets();

		System.GC.Collect();

		state = EVENT_STATE.NONE;
	}

	//イベントロード 戻り値はイベントが無かった場合はfalse
	private bool LoadEvent(string _eventFileName)
	{
		// Loads the TextAsset "EventFile/<name>" and parses one CommandData per line. A true
		// result from SetParam ends parsing, and commands tagged "comment" are dropped. The page
		// display is then set to page 1 of GetPageNum().
		Debug.Log("Load Scripte : " + _eventFileName);
		//イベント読み込み

		nowEventFile = Resources.Load("EventFile/" + _eventFileName) as TextAsset; 
		if (nowEventFile == null) {
			//ファイルが無い
			Debug.LogError("File Missing:" + _eventFileName);
			return false;
		}
		string[] allText = nowEventFile.text.Split('\n');
		for (int i = 0; i < allText.Length; i++) {
			CommandData command = new CommandData();
			if (command.SetParam(i, allText[i])) {
				//終了
				break;
			} else {
				if (command.controlTag != "comment") {
					commandList.Add(command);
				}
			}
		}
		//ページ数を取得
		pageObject.SetPageIndex(1, GetPageNum());

		Debug.Log("Load End Scripte : " + _eventFileName);
		return true;
	}

	//次のコマンドを読み込む
	private void ReadCommand()
	{
		// Runs one page's worth of commands. If the step is already past the list, eventStep
		// becomes Count + 1, which tells SetStateEvent to fetch the next event.
		eventSkip.SetActive(false);
		//画面遷移フラグ
		bool isNextPage = false;
		//各初期化
		isNextWait = false;
		// The wait flags are reset for each batch; the command handlers below set them again.
		isAnimaWait = false;
		//コマンドを末まで読んだかどうか
		if (eventStep >= commandList.Count) {
			//eventStepを初期化
			eventStep = commandList.Count + 1;
			//終了処理
			SetStateEvent();
		} else {
			// Graphics, sound, title and review commands run back to back. The loop stops after a
			// "mes" or "eof" command, or at the end of the list.
			while(eventStep < commandList.Count){
				//終了処理を外しているので使われないかも
				CommandData command = commandList[eventStep];
				switch (command.controlTag) {
				// Sets the step to Count; the increment below then makes it Count + 1, so
				// SetStateEvent loads the next event with no extra tap.
				case "eof":
					eventStep = commandList.Count;
					isNextPage = true;
					break;
				case "comment":
					//コメント
					break;
				// isNextWait comes back true only for "FF", which clears the message and makes
				// ProcessWait read on without a tap.
				case "mes":
					//メッセージ変更
					isNextWait = ReadCommandMessage(command);
					isNextPage = true;
					break;
				case "gr":
					//画像等演出
					ReadCommandGraphics(command);
					break;
				case "sd":
					//SE、BGM演出
					ReadCommandSound(command);
					break; 
				case "title":
					//タイトル設定
					ReadCommandTitle(command);
					break;
				// Review applies only to MAIN events, when the dialog is assigned and IsMoveReview
				// is false. The dialog opens once a batch ends with no pending wait; until then
				// isReview stays set.
				case "review":
					//レビュ表示
					if (eventType == EVENT_TYPE.MAIN) {
						if (dialogReview != null) {
							if (UserDataManager.IsMoveReview() == false) {
								Debug.Log("DailogReview startWait");
								isReview = true;
							}
						}
					}
					break;
				default:
					Debug.LogError("ReadCommand error ControlTag : " + command.controlTag);
					break;
				}

				//step増加
				eventStep++;
				if (eventStep >= commandList.Count) {
					break;
				}
				if (isNextPage == true) {
					break;
				}
			}

			// Animation and message waits come before the review dialog.
			if (isNextWait == true || isAnimaWait == true) {
				//演出、タップ等待機
				state = EVENT_STATE.PROCESS_END_WAIT;
			} else if (isReview == true) {
				Debug.Log("DailogReview start");
				//レビュダイアログ表示
				dialogReview.SetActive(true);
				dialogReview.startDialog(fadeManager);
				state = EVENT_STATE.REVIEW;
				isReview = false;
			} else {
				//終了処理
				SetStateEvent();
			}
		}
	}

	//メッセージ制御タグ
	private bool ReadCommandMessage(CommandData _command)
	{
		// "00" replaces the message, "01" appends to it and "FF" removes it; only "FF" returns
		// true.
		bool result = false;
		switch (_command.controlOption) {
		case "00":
			pageObject.SetMessage(_command.messageText);
			break;
		case "01":
			pageObject.AddMessage(_command.messageText);
			break;
		case "FF":
			pageObject.RemoveMessage();
			result = true;
			break;
		default:
			Debug.LogError("ReadCommandMessage error ControlOption : " + _command.controlOption);
			break;
		}
		return result;
	}

	//画像制御タグ
	private void ReadCommandGraphics(CommandData _command)
	{
		// backImageCode is the background and popCode holds nine icon slots; "<t>" marks a slot as
		// a target. Effects A0–A6 set isAnimaWait for any targeted layer, so ReadCommand waits in
		// PROCESS_END_WAIT.
		int loopIndex;
		switch (_command.controlOption) {
		case "FF":
			//画像削除
			{
				pageObject.RemoveImage();
				pageObject.AllRemoveIconImage();
				Resources.UnloadUnusedAssets();
			}
			break;
		case "00":
			//画像削除
			{
				if (_command.backImageCode == "<t>") {
					pageObject.RemoveImage();
				}
				// The loop always reads nine popCode entries, so popCode must hold at least nine.
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (_command.popCode[loopIndex] == "<t>") {
						pageObject.RemoveIconImage(loopIndex);
					}
				}
				Resources.UnloadUnusedAssets();
			}
			break;
		case "01":
			//誰かと会話 画像設定
			{
				// Unlike the effect cases, these codes are image names, and all nine icon slots
				// are assigned.
				pageObject.SetImage(_command.backImageCode, false);
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					pageObject.SetIconImage(loopIndex, _command.popCode[loopIndex]);
				}
				Resources.UnloadUnusedAssets();
			}
			break;
		case "A0":
			//ホワイトアウト
			{
				if (_command.backImageCode == "<t>") {
					pageObject.SetWhiteOut();
					isAnimaWait = true;
				}
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (_command.popCode[loopIndex] == "<t>") {
						pageObject.SetIconWhiteOut(loopIndex);
						isAnimaWait = true;
					}
				}
			}
			break;
		case "A1":
			//黒スクリーンアウト
			{
				if (_command.backImageCode == "<t>") {
					pageObject.SetBlackOut();
					isAnimaWait = true;
				}
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (_command.popCode[loopIndex] == "<t>") {
						pageObject.SetIconBlackOut(loopIndex);
						isAnimaWait = true;
					}
				}
			}
			break;
		case "A2":
			//クロスフェード
			{
				// Cross-fade also takes image codes, and it waits only when pageObject reports
				// that a fade began.
				if (pageObject.SetCrossFade(_command.backImageCode) == true) {
					isAnimaWait = true;
				}
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (pageObject.SetIconCrossFade(loopIndex,_command.popCode[loopIndex])) {
						isAnimaWait = true;
					}
				}
			}
			break;
		case "A3":
			//長さ指定の揺れ演出
			{
				if (_command.backImageCode == "<t>") {
					pageObject.SetLengthShake();
					isAnimaWait = true;
				}
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (_command.popCode[loopIndex] == "<t>") {
						pageObject.SetIconLengthShake(loopIndex);
						isAnimaWait = true;
					}
				}
			}
			break;
		case "A4":
			//左右揺れ演出
			{
				if (_command.backImageCode == "<t>") {
					pageObject.SetSideShake();
					isAnimaWait = true;
				}
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (_command.popCode[loopIndex] == "<t>") {
						pageObject.SetIconSideShake(loopIndex);
						isAnimaWait = true;
					}
				}
			}
			break;
		case "A5":
			//揺れ演出
			{
				if (_command.backImageCode == "<t>") {
					pageObject.SetShake();
					isAnimaWait = true;
				}
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (_command.popCode[loopIndex] == "<t>") {
						pageObject.SetIconShake(loopIndex);
						isAnimaWait = true;
					}
				}
			}
			break;
		case "A6":
			//フラッシュ演出
			{
				if (_command.backImageCode == "<t>") {
					pageObject.SetFlash();
					isAnimaWait = true;
				}
				for (loopIndex = 0; loopIndex < 9; loopIndex++) {
					if (_command.popCode[loopIndex] == "<t>") {
						pageObject.SetIconFlash(loopIndex);
						isAnimaWait = true;
					}
				}
			}
			break;
		default:
			Debug.LogError("ReadCommandGraphics error ControlOption : " + _command.controlOption);
			break;
		}
	}

	//サウンド制御タグ
	private void ReadCommandSound(CommandData _command)
	{
		//BGM、SE読み込め次第再生フラグ
		int readEndBGM = -1;

		// Each bgmCode index is a channel. "<t>" marks channels to stop, and empty names are
		// skipped. Other names load from "Sound/BGM/" or "Sound/SE/", and the ID that comes back
		// is passed to the play call.
		switch (_command.controlOption) {
		case "FF":
			//すべて停止
			{
				soundManager.StopBGM();
			}
			break;
		case "00":
			//指定チャンネルBGMストップ
			{
				for (int j = 0; j < _command.bgmCode.Length; j++) {
					if (_command.bgmCode[j] == "<t>") {
						soundManager.StopBGM(j);
					}
				}
			}
			break;
		case "01":
			//BGM
			{
				//指定チャンネル数を鳴らす
				for (int j = 0; j < _command.bgmCode.Length; j++) {
					if (_command.bgmCode[j] == string.Empty) {
						continue;
					}
					readEndBGM = soundManager.AddBGM("Sound/BGM/" + _command.bgmCode[j]);
					// "01" passes false as the third argument; "02" below calls PlayBGM without
					// it.
					soundManager.PlayBGM(j, readEndBGM, false);
				}


				//SE
				for (int j = 0; j < _command.seCode.Length; j++) {
					if (_command.seCode[j] == string.Empty) {
						continue;
					}
					readEndBGM = soundManager.AddSE("Sound/SE/" + _command.seCode[j]);
					soundManager.PlaySE(readEndBGM);
				}

			}
			break;
		case "02":
			//指定チャンネルを鳴らし続ける
			{
				for (int j = 0; j < _command.bgmCode.Length; j++) {
					if (_command.bgmCode[j] == string.Empty) {
						continue;
					}
					readEndBGM = soundManager.AddBGM("Sound/BGM/" + _command.bgmCode[j]);
					soundManager.PlayBGM(j, readEndBGM);
				}
			}
			break;
		case "03":
			//指定チャンネルBGMをフェードイン再生
			{
				for (int j = 0; j < _command.bgmCode.Length; j++) {
					if (_command.bgmCode[j] == string.Empty) {
						continue;
					}
					readEndBGM = soundManager.AddBGM("Sound/BGM/" + _command.bgmCode[j]);
					soundManager.PlayFadein(j, readEndBGM);
				}
			}
			break;
		case "04":
			//指定ちゃんねるをフェードアウトストップ
			{
				for (int j = 0; j < _command.bgmCode.Length; j++) {
					if (_command.bgmCode[j] == "<t>") {
						soundManager.StopFadeOut(j);
					}
				}
			}
			break;
		default:
			Debug.LogError("ReadCommandSound error ControlOption : " + _command.controlOption);
			break;
		} 
	}

	//タイトル設定
	private void ReadCommandTitle(CommandData _command)
	{
		Debug.Log("ReadCommandTitle");
		// EndEvent clears the title again with an empty string.
		pageObject.SetTitle(_command.messageText);
	}

	//ページ数取得
	private int GetPageNum()
	{
		// Counts pages as "mes" commands other than "FF". Example: mes 00, mes 01, mes FF and gr
		// give 2.
		int result = 0;
		foreach (CommandData command in commandList) {
			if (command.controlTag != "mes") {
				continue;
			}else if (command.controlOption == "FF") {
				continue;
			}
			result++;
		}

		return result;
	}

	//終了状態の設定
	private void SetStateEvent()
	{
		// Unloads unused assets and forces a GC on every call, which happens at every page end.
		Resources.UnloadUnusedAssets();

		System.GC.Collect();
		
		// Greater than Count means the script has finished; when NextEvent succeeds it has already
		// set READ_COMMAND.
		if (eventStep > commandList.Count) {
			if (NextEvent() == false) {
				state = EVENT_STATE.END;
			}
		} else {
			pushTime = DateTime.Now;
			if (isAutoStep == true) {
				state = EVENT_STATE.AUTO_EVENT;
			}else{
				state = EVENT_STATE.EVENT;
			}
		}
	}

	//イン演出終了検知
	public void InAnimaEnd()
	{
		// One clip serves both directions. InAnimaEnd ignores reverse playback (speed < 0), and
		// OutAnimaEnd ignores forward playback.
		if (eventType == EVENT_TYPE.MEMORY) {
			if (memoryManager != null) {
				if (animation["event_in"].speed < 0) {
					return;
				}
				memoryManager.InAnimaEnd();
			}
		}

		if (eventType == EVENT_TYPE.MAIN) {
			if (gameMainManager != null) {
				if (animation["gameMain_event_in"].speed < 0) {
					return;
				}
				gameMainManager.InAnimaEnd();
			}
		}
	}

	//アウト演出終了検知
	public void OutAnimaEnd()
	{
		if (eventType == EVENT_TYPE.MEMORY) {
			if (memoryManager != null) {
				if (animation["event_in"].speed > 0) {
					return;
				}
				memoryManager.OutAnimaEnd();
			}
		}

		if (eventType == EVENT_TYPE.MAIN) {
			if (gameMainManager != null) {
				if (animation["gameMain_event_in"].speed > 0) {
					return;
				}
				gameMainManager.OutAnimaEnd();
			}
		}
	}

	//アセットをローカルから読み込む設定
	public void SetResourceLocalLoad()
	{
		// Takes effect at the next StartEvent, which passes the flag to pageObject, so call this
		// before starting.
		isLocalResorceLoad = true;
	}
}
