/*
 * Dialog with one button. startDialog, or its variant, gets the managers from a FadeManager (found
 * by name when null), registers its camera as the only touch source, and plays the open clip
 * forward. OpenAnimaEnd registers the button collider and enters MAIN. A tap on the button sets
 * CLOSE_WAIT, and the caller then calls EndDialog unless isAutoClose is set. EndDialog unregisters
 * the button, re-enables all cameras and plays the clip backward, and CloseAnimaEnd sets END for
 * callers polling GetState.
 */
using UnityEngine;

/*
 * 一つの選択肢を持つダイアログウィンドウ
 */
public class DialogOneButton : MonoBehaviour {

	/* ダイアログ状態の取得 */
	public DIALOG_STATE GetState() {
		return state;
	}

	/* シーン制御 */
	[SerializeField]
	private DIALOG_STATE		state		= DIALOG_STATE.MAIN;			// ステートの初期化

	/* インスペクタ参照用の変数 */
	[SerializeField]
	private ButtonObject		button		= null;							// ボタンオブジェクト
	[SerializeField]
	private Camera				viewCamera	= null;							// ダイアログ用カメラ

	/* カメラ制御 */
	private TouchManager		touchManager;
	private SoundManager		soundManager;
	[SerializeField]
	private bool				isAutoClose	= false;

	/* ローカル変数 */
	private int					cameraIndex		= -1;			// ダイアログ用カメラ番号
	private int					selectSeIndex	= -1;

	/* 自動クローズ用 */
	public void SetAutoClose(bool _flag) {
		isAutoClose = _flag;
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

		// もしタップされたものがボタンなら
		if(input.tap[cameraIndex] == button.gameObject) {
			soundManager.PlaySE(selectSeIndex);
			state = DIALOG_STATE.CLOSE_WAIT;
			// With isAutoClose, EndDialog runs in the same frame, so the state moves from
			// CLOSE_WAIT to CLOSE_ANIMA before a poller can see CLOSE_WAIT.
			if(isAutoClose) {
				EndDialog();
			}
			return;
		}

	}


	/* ダイアログを開く */
	public bool startDialog(FadeManager _fm) {
		// ダイアログ初期化処理
		if(!dialogSetting(_fm)) {
			return false;
		}

		// ここからアニメーション
		animation["dialog_open"].time = 0.0f;
		animation["dialog_open"].speed = 1.0f;
		animation.Play("dialog_open");
		state = DIALOG_STATE.OPEN_ANIMA;

		return true;
	}


	/* ダイアログを開く(アニメ無し) */
	public bool startDialogNoneAnima(FadeManager _fm) {
		// ダイアログ初期化処理
		if(!dialogSetting(_fm)) {
			return false;
		}

		touchManager.AddCollider2d(cameraIndex, button.GetCollider());
		// Starts the open clip at 0.3 s instead of 0, skipping its first part, and registers the
		// button collider here as well.
		animation["dialog_open"].time = 0.3f;
		animation["dialog_open"].speed = 1.0f;
		animation.Play("dialog_open");
		state = DIALOG_STATE.OPEN_ANIMA;

		return true;
	}


	/* ダイアログ初期化処理 */
	private bool dialogSetting(FadeManager _fm) {
		// ダイアログの開始時の参照とmainの処理をまとめました
		// もしFadeManagerが取得不能だったらfalseを返す
		if(_fm == null) {
			// Returns false without touching any state if the FadeManager object or component
			// can't be found.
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
		button.ButtonInit( cameraIndex, touchManager, soundManager );

		return true;
	}


	/* ダイアログを閉じる */
	public void EndDialog() {

		// ボタンの選択をタッチマネージャから削除
		touchManager.RemoveCollider(button.GetCollider());
		// 全カメラのタッチを有効に
		touchManager.UseCameraAll();
		// ダイアログが使用していたカメラ番号をリセットしておく
		cameraIndex = -1;
		// Both indices go back to -1, so a new startDialog call is needed before input works
		// again.
		selectSeIndex = -1;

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
		touchManager.AddCollider2d( cameraIndex, button.GetCollider() );

		state = DIALOG_STATE.MAIN;

	}


	/* ダイアログが閉じ終わった */
	public void CloseAnimaEnd() {
		// Open and close share one clip; a non-negative speed means this end event came from
		// opening.
		if(animation["dialog_open"].speed >= 0.0f) {
			return;		// ダイアログオープン時はここから先は処理しない
		}

		state = DIALOG_STATE.END;
	}


	public void SetActive(bool _flag) {
		gameObject.SetActive(_flag);
	}

}
