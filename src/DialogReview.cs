/*
 * Dialog with three buttons. The first one increments a counter through CommonProcess, sets a flag
 * in UserDataManager and opens the URL held in reviewURLforAndroid. The second opens a mailto:
 * link to supportMailAdress, and the third only closes. startDialog gets the managers from a
 * FadeManager (found by name when null), registers its camera as the only touch source, enables it
 * and plays the open clip. OpenAnimaEnd registers the three colliders and enters MAIN, and every
 * button sets CLOSE_WAIT. The caller then calls EndDialog, which removes the colliders and plays
 * the clip backward, until CloseAnimaEnd sets END.
 */
using UnityEngine;

public class DialogReview : MonoBehaviour {

	/* ダイアログ状態の取得 */
	public DIALOG_STATE GetState() {
		return state;
	}

	/* シーン制御 */
	[SerializeField]
	private DIALOG_STATE		state			= DIALOG_STATE.MAIN;			// ステートの初期化

	/* インスペクタ参照用の変数 */
	[SerializeField]
	private ButtonObject		buttonReview	= null;							// レビューボタン
	[SerializeField]
	private ButtonObject		buttonSupport	= null;							// サポートボタン
	[SerializeField]
	private ButtonObject		buttonClose		= null;							// 閉じるボタン
	[SerializeField]
	private Camera				viewCamera		= null;							// ダイアログ用カメラ

	/* カメラ制御 */
	private TouchManager		touchManager;

	/* 定数 */
	[SerializeField]
	private string reviewURLforiOS = "http://itunes.apple.com/app/id000000000?mt=8";
	[SerializeField]
	private string reviewURLforAndroid = "https://play.google.com/store/apps/details?id=com.example.aaaa";
	[SerializeField]
	private string supportMailAdress = "support@mail.example";

	/* ローカル変数 */
	private int					cameraIndex = -1;			// ダイアログ用カメラ番号
	private SoundManager soundManager;


	// = MonoBehaviourメソッド =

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

		// もしタップされたものがレビューボタンなら
		if(input.tap[cameraIndex] == buttonReview.gameObject) {
			// The counter and the flag are updated before the URL opens.
			Debug.Log("GotoReview");
			CommonProcess.AddReviewCount();
			UserDataManager.SetMoveReview(true);
			Application.OpenURL(reviewURLforAndroid);
			state = DIALOG_STATE.CLOSE_WAIT;
			return;
		}

		// もしタップされたものがサポートボタンなら
		if(input.tap[cameraIndex] == buttonSupport.gameObject) {
			Debug.Log("SendMail");
			// A mailto: link hands the address to the device's mail handler.
			Application.OpenURL("mailto:" + supportMailAdress);
			state = DIALOG_STATE.CLOSE_WAIT;
			return;
		}

		// もしタップされたものがcloseボタンなら
		if(input.tap[cameraIndex] == buttonClose.gameObject) {
			state = DIALOG_STATE.CLOSE_WAIT;
			return;
		}

	}


	/* ダイアログを開く */
	public bool startDialog(FadeManager _fm) {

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
		// ダイアログが使うカメラのみ有効化
		cameraIndex = touchManager.AddCamera(viewCamera);
		touchManager.UseCameraIndexOnly(cameraIndex);
		// 選択ボタンを初期化
		buttonReview.ButtonInit(cameraIndex, touchManager, soundManager);
		buttonSupport.ButtonInit(cameraIndex, touchManager, soundManager);
		buttonClose.ButtonInit(cameraIndex, touchManager, soundManager);

		// カメラを有効に
		viewCamera.enabled = true;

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
		touchManager.RemoveCollider(buttonReview.GetCollider());
		touchManager.RemoveCollider(buttonSupport.GetCollider());
		touchManager.RemoveCollider(buttonClose.GetCollider());
		// ダイアログが使用していたカメラ番号をリセットしておく
		cameraIndex = -1;

		// ここからアニメーション
		animation["dialog_open"].time = animation["dialog_open"].length;
		// Playing backward from the clip's full length reverses the opening; CloseAnimaEnd detects
		// this by the negative speed.
		animation["dialog_open"].speed = -1.0f;
		animation.Play("dialog_open");
		state = DIALOG_STATE.CLOSE_ANIMA;

	}


	/* ダイアログが開き終わった */
	public void OpenAnimaEnd() {
		// もしアニメーションのスピードがマイナススピードなら閉じる時の処理なので、この先を処理しない
		if(animation["dialog_open"].speed <= 0.0f) {
			// A non-positive speed means the clip is closing, so the buttons must not be
			// registered again.
			return;
		}

		// ダイアログのコマンドのボタンをタッチマネージャに登録
		touchManager.AddCollider2ds(
			cameraIndex,
			new Collider2D[]{
				buttonReview.GetCollider(),
				buttonSupport.GetCollider(),
				buttonClose.GetCollider()
			});

		state = DIALOG_STATE.MAIN;

	}


	/* ダイアログが閉じ終わった */
	public void CloseAnimaEnd() {
		if(animation["dialog_open"].speed >= 0.0f) {	// ダイアログオープン時はここから先は処理しない
			return;
		}

		// END is the final state; callers reading GetState see it once the close clip finishes.
		state = DIALOG_STATE.END;
	}


	public void SetActive(bool _flag) {
		gameObject.SetActive(_flag);
	}


}
