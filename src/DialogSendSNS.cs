/*
 * Dialog that posts a message, with an optional captured image, to Twitter or LINE through
 * SNSManager. StartDialog sets up touch, fits any image to a display height of 2.5, builds the
 * text with a download URL (plus the hashtag for Twitter) and plays the open clip. OpenAnimaEnd
 * registers the buttons, starts Twitter OAuth if needed, shows the connecting object and enters
 * MAIN. Send hides the window, and the listener callbacks later set RESULT_1 (sent), RESULT_2
 * (failed) or RESULT_3 (authorization failed). Cancel sets CLOSE_WAIT, and CloseAnimaEnd destroys
 * the image objects and disables the camera.
 */
using UnityEngine;

public class DialogSendSNS : MonoBehaviour, ITwitterEventListener, ILineEventListener {

	/* ダイアログ状態の取得 */
	public DIALOG_STATE GetState() {
		return state;
	}

	/* シーン制御 */
	[SerializeField]
	private DIALOG_STATE		state			= DIALOG_STATE.MAIN;			// ステートの初期化

	/* インスペクタ参照用の変数 */
	[SerializeField]
	private SNS_TYPE			snsType			= SNS_TYPE.TWITTER;				// SNSタイプ
	[SerializeField]
	private Camera				dialogCamera	= null;							// ダイアログ用カメラ

	/* カメラ制御 */
	private TouchManager		touchManager;
	private SoundManager		soundManager;
	[SerializeField]
	private bool				isAutoClose		= false;

	/* 情報取得用の変数 */
	private Texture2D			capture			= null;							// キャプチャ画像
	[SerializeField]
	private SpriteRenderer		captureImage	= null;							// キャプチャ画像
	[SerializeField]
	private TextMesh			message			= null;							// 文章メッセージメッシュ
	[SerializeField]
	private ButtonObject		buttonSend		= null;							// 送信ボタン
	[SerializeField]
	private ButtonObject		buttonCancel	= null;							// キャンセルボタン

	/* オブジェクト制御 */
	[SerializeField]
	private GameObject			windowObject	= null;							// ウインドウ用オブジェクト
	[SerializeField]
	private GameObject			connecting		= null;							// 接続中オブジェクト

	/* ダイヤログ用定数 */
	[SerializeField]
	private string				hashTag = "#勇者ああああ";	// 勇者ああああのハッシュタグ
	[SerializeField]
	private string				downloadURLforTwitter = "http://dl.example/twitter";
	[SerializeField]
	private string				downloadURLforLine = "http://dl.example/line";	// ライン内部ブラウザで開くための専用URL

	/* ローカル変数 */
	private int					dialogCameraIndex = -1;			// ダイアログ用カメラ番号

	/* 画像取得失敗時の文章 */
	[SerializeField]
	private string				failedImageTest = "でんぱとかの関係であらわれる。\n山の中とかでよくみかける\nうごいていない様に見えるが、\nじつはうごいているという…\n";

	/* 自動クローズ用 */
	public void SetAutoClose(bool _flag) {
		isAutoClose = _flag;
	}

	/* 継承元処理 */
	private void Awake() {
		// SNSの初期化
		SNSManager.init();
		// コールバック用GameObjectを登録
		SNSManager.registerGameObjectForSNS(this.gameObject);
	}


	private void Start() {

	}


	private void Update() {

		// 実行中でないならここから先は処理しない
		if(state != DIALOG_STATE.MAIN) {
			return;
		}

		Select();

	}


	private void Select() {

		InputData input = touchManager.GetInputData();

		if(input.phase != TouchPhase.Ended) {
			return;
		}

		// もしタップされたものが送信ボタンなら
		if(input.tap[dialogCameraIndex] == buttonSend.gameObject) {
			// SNSの判定をしてその後に送信処理
			if(snsType == SNS_TYPE.TWITTER) {
				// Posts only when already authorized, counting the post through CommonProcess;
				// with a capture, the image is PNG-encoded at send time. If not authorized, the
				// state goes straight to RESULT_2.
				if(SNSManager.isTwitterAuthorized()) {
					Debug.Log("postToTwitterWithPicture");
					CommonProcess.AddTwitterCount();
					if(capture != null) {
						SNSManager.postToTwitterWithPicture(message.text, capture.EncodeToPNG());
					} else {
						SNSManager.postToTwitter(message.text);
					}
				} else {
					state = DIALOG_STATE.RESULT_2;	// SNS送信ミス
				}
			} else if(snsType == SNS_TYPE.LINE) {
				CommonProcess.AddLineCount();
				// LINE gets the text only; the capture is never sent there.
				SNSManager.postToLine(message.text);
			}

			// ウインドウを一旦非表示に
			windowObject.SetActive(false);

			// The state stays MAIN after a send. The outcome arrives later through a listener
			// callback, except the unauthorized Twitter case set above.
			return;
		}

		// もしタップされたものがcancelなら
		if(input.tap[dialogCameraIndex] == buttonCancel.gameObject) {
			state = DIALOG_STATE.CLOSE_WAIT;
			if(isAutoClose) {
				EndDialog();
			}
			return;
		}

	}


	/* 発動タイミング */
	public bool StartDialog(FadeManager _fm, SNS_TYPE _type, bool _isGet, Texture2D _tex, Rect _rect, string _message, bool _isFailed) {

		// ダイアログの開始時の参照とmainの処理をまとめました
		// もしFadeManagerが取得不能だったらfalseを返す
		if(_fm == null) {
			GameObject obj = GameObject.Find("FadeManager");
			if(obj == null) {
				return false;
			}
			_fm = obj.GetComponent<FadeManager>();
			if(_fm == null) {
				return false;
			}
		}

		// ダイアログ用のカメラの設定
		// TouchManagerを参照として持っておく
		touchManager = _fm.GetTouchManager();
		soundManager = _fm.GetSoundManager();
		// SNSタイプをセット
		snsType = _type;
		// ダイアログが使うカメラのみ有効化
		dialogCameraIndex = touchManager.AddCamera(dialogCamera);
		touchManager.UseCameraIndexOnly(dialogCameraIndex);
		// 選択ボタンを初期化
		buttonSend.ButtonInit(dialogCameraIndex, touchManager, soundManager);
		buttonCancel.ButtonInit(dialogCameraIndex, touchManager, soundManager);

		// 画像があるならセットする
		if(_isGet) {
			// Builds the sprite from the rect's width and height starting at the origin, with a
			// centered pivot at 100 pixels per unit, so a 1000x500 rect gives a sprite 10 by 5
			// units.
			captureImage.sprite = Sprite.Create(_tex, new Rect(0, 0, _rect.width, _rect.height), new Vector2(0.5f, 0.5f), 100);
			captureImage.sprite.name = "CaptureImage";
			capture = _tex;
		} else {
			captureImage.sprite = null;
			capture = null;
		}

		// 画像取得に失敗していたら専用の文章にする
		if(_isFailed) {
			// With _isFailed, failedImageTest replaces the caller's text whether or not an image
			// was passed.
			_message = failedImageTest;
		}
		// 文章をセット
		if(snsType == SNS_TYPE.TWITTER) {
			message.text = _message + "\n\n" + downloadURLforTwitter + "\n" + hashTag;
		} else {
			message.text = _message + "\n\n" + downloadURLforLine;
		}

		// 画像があるならサイズを調整してセットする
		if(_isGet) {
			// For example, a sprite 5 units tall gives 2.5 / 5 = 0.5 on both axes.
			float captureHeightScale = 2.5f / captureImage.sprite.bounds.size.y ;	// 表示の高さが2.5になるようにスケールを求める
			captureImage.transform.localScale = new Vector3(captureHeightScale, captureHeightScale, 1);
		} else {
			// Resetting to unit scale keeps a previous capture's scale from carrying over.
			captureImage.transform.localScale = new Vector3(1, 1, 1);
		}

		// カメラを有効に
		dialogCamera.enabled = true;

		// 接続中をオフ
		connecting.SetActive(false);

		// ウインドウ用オブジェクトをオンに
		windowObject.SetActive(true);

		// ここからアニメーション
		animation["dialog_open"].time = 0.0f;
		animation["dialog_open"].speed = 1.0f;
		animation.Play("dialog_open");
		state = DIALOG_STATE.OPEN_ANIMA;

		return true;

	}


	/* ダイアログを閉じる */
	public void EndDialog() {

		// ボタンの選択をタッチマネージャから削除
		touchManager.RemoveCollider(buttonSend.GetCollider());
		touchManager.RemoveCollider(buttonCancel.GetCollider());
		// 全カメラのタッチを有効に
		touchManager.UseCameraAll();
		// ダイアログが使用していたカメラ番号をリセットしておく
		dialogCameraIndex = -1;

		// ここからアニメーション
		animation["dialog_open"].time = animation["dialog_open"].length;
		animation["dialog_open"].speed = -1.0f;
		animation.Play("dialog_open");
		state = DIALOG_STATE.CLOSE_ANIMA;

	}


	/* ダイアログが開き終わった */
	public void OpenAnimaEnd() {
		// もしアニメーションのスピードがマイナススピードなら閉じる時の処理なので、この先を処理しない
		if(animation["dialog_open"].speed <= 0.0f) {
			return;
		}

		// ダイアログのコマンドのボタンをタッチマネージャに登録
		touchManager.AddCollider2d(dialogCameraIndex, buttonSend.GetCollider());
		touchManager.AddCollider2d(dialogCameraIndex, buttonCancel.GetCollider());

		// 送信するSNSが「Twitter」なら
		// 連携済みではない場合連携する
		if(snsType == SNS_TYPE.TWITTER) {
			// If not yet authorized, OAuth starts now. On success, onTwitterAuthorized shows the
			// window and replays the open clip; on failure, the state becomes RESULT_3.
			if(!SNSManager.isTwitterAuthorized()) {
				Debug.Log("startTwitterOAuth");
				SNSManager.startTwitterOAuth();
			}
		}

		// 接続中をオン
		connecting.SetActive(true);

		state = DIALOG_STATE.MAIN;

	}


	/* ダイアログが閉じ終わった */
	public void CloseAnimaEnd() {
		if(animation["dialog_open"].speed >= 0.0f) {	// ダイアログオープン時はここから先は処理しない
			return;
		}

		// メモリ解放
		Destroy(capture);
		// The texture passed to StartDialog is destroyed along with its sprite, so the caller must
		// not use it after the dialog closes.
		Destroy(captureImage.sprite);

		// カメラを閉じる
		dialogCamera.enabled = false;

		state = DIALOG_STATE.END;
	}


	public void SetActive(bool _flag) {
		gameObject.SetActive(_flag);
	}


	// ====================
	// = リスナの各処理系 =
	// ====================

	// == Twitter専用 ==

	/* 継承元処理Twitter認証失敗 */
	public void onTwitterAuthorizeFailed() {
		Debug.Log("onTwitterAuthorizeFailed()");
		// RESULT_3 means authorization failed, as opposed to a failed post.
		state = DIALOG_STATE.RESULT_3;	// SNS認証ミス
	}


	/* 継承元処理Twitter認証成功 */
	public void onTwitterAuthorized() {
		Debug.Log("onTwitterAuthorized()");
		// ウインドウ用オブジェクトをオン
		windowObject.SetActive(true);
		// ここからアニメーション
		animation["dialog_open"].time = 0.0f;
		// The state is left unchanged, and the window opens again from time 0 after OAuth
		// succeeds.
		animation["dialog_open"].speed = 1.0f;
		animation.Play("dialog_open");
	}


	/* 継承元処理Twitter投稿成功 */
	public void onTwitterPost() {
		Debug.Log("onTwitterPost()");
		// A successful post sets RESULT_1, the same result a successful LINE post gives.
		state = DIALOG_STATE.RESULT_1;	// SNS送信成功
	}


	/* 継承元処理Twitter投稿失敗 */
	public void onTwitterPostFailed() {
		Debug.Log("onTwitterPostFailed()");
		// A failed post sets RESULT_2, the same result as tapping send while not authorized.
		state = DIALOG_STATE.RESULT_2;	// SNS送信失敗
	}

	// == Line専用 ==

	/* 継承元処理Line投稿成功 */
	public void onLinePost() {
		Debug.Log("onLinePosts()");
		// LINE success maps to RESULT_1, just as Twitter success does.
		state = DIALOG_STATE.RESULT_1;	// SNS送信成功
	}


	/* 継承元処理Line投稿失敗 */
	public void onLinePostFailed() {
		Debug.Log("onLinePostFailed()");
		// LINE failure maps to RESULT_2, just as Twitter failure does.
		state = DIALOG_STATE.RESULT_2;	// SNS送信失敗
	}
}
