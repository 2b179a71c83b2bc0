using UnityEngine;

public class DialogYesNo : MonoBehaviour {

	//ステート
	[SerializeField]
	private DIALOG_STATE state;

	//はいボタン
	[SerializeField]
	private ButtonObject buttonYes;

	//いいえボタン
	[SerializeField]
	private ButtonObject buttonNo;

	//カメラ
	[SerializeField]
	private Camera viewCamera;
	private int cameraIndex = -1;

	//タッチマネージャー
	private TouchManager touchManager;

	//サウンドマネージャー
	private SoundManager soundManager;

	//自動で閉じるか
	[SerializeField]
	private bool isAutoClose;

	//結果を示すステートを保存
	private DIALOG_STATE resultState = DIALOG_STATE.END;



	/// <summary>
	/// ステートを返す
	/// </summary>
	/// <returns>The state.</returns>
	public DIALOG_STATE GetState()
	{
		return state;
	}

	/// <summary>
	/// 結果ステートを返す
	/// </summary>
	/// <returns>The state.</returns>
	public DIALOG_STATE GetResultState()
	{
		return resultState;
	}

	/// <summary>
	/// 自動で終了を行うか
	/// </summary>
	/// <param name="_flag">If set to <c>true</c> _flag.</param>
	public void SetAutoClose(bool _flag)
	{
		isAutoClose = _flag;
	}



	// Use this for initialization
	void Start () {}



	// Update is called once per frame
	void Update ()
	{
		//ステートがメイン以外なら処理を行わない
		if( state != DIALOG_STATE.MAIN)
		{
			return;
		}

		Select();
	}



	/// <summary>
	/// タップ
	/// </summary>
	private void Select()
	{
		InputData input = touchManager.GetInputData();

		//入力がなければ
		if(input.phase != TouchPhase.Ended)
		{
			return;
		}

		//はいボタンをタップしたら
		if(input.tap[cameraIndex] == buttonYes.gameObject)
		{
			//ステートをYesステートに変更
			resultState = DIALOG_STATE.RESULT_1;

			//終了ステートに変更
			state = DIALOG_STATE.CLOSE_WAIT;

			//オート終了なら
			if(isAutoClose)
			{
				//終了処理
				EndDialog();
			}

			return;
		}
		//いいえボタンをタップしたら
		else if(input.tap[cameraIndex] == buttonNo.gameObject)
		{
			//ステートをNoステートに変更
			resultState = DIALOG_STATE.END;

			//終了ステートに変更
			state = DIALOG_STATE.CLOSE_WAIT;

			//オート終了なら
			if(isAutoClose)
			{
				//終了処理
				EndDialog();
			}

			return;
		}
	}



	/// <summary>
	/// ダイアログ表示開始
	/// </summary>
	/// <returns>開始出来たらtrue</returns>
	public bool startDialog(FadeManager _fm)
	{
		//_fmがnullならFadeManagerタグでオブジェクトを検索
		if(_fm == null)
		{
			//FadeMangerオブジェクトをタグで検索
			GameObject findObj = GameObject.Find("FadeManager");

			//FadeMangerオブジェクトが検索できなかったら
			if(findObj == null)
			{
				//失敗を返す
				return false;
			}

			//スクリプトを取得
			_fm = findObj.GetComponent<FadeManager>();

			//スクリプトが取得できなかったら
			if(_fm == null)
			{
				//失敗を返す
				return false;
			}
		}

		//TouchManagerを取得
		touchManager = _fm.GetTouchManager();

		//SoundManagerの取得
		soundManager = _fm.GetSoundManager();

		//カメラの追加
		cameraIndex = touchManager.AddCamera(viewCamera);

		//カメラだけをタッチするように設定
		touchManager.UseCameraIndexOnly(cameraIndex);

		//ボタンを初期化
		buttonYes.ButtonInit(cameraIndex, touchManager, soundManager);
		buttonNo.ButtonInit(cameraIndex, touchManager, soundManager);


		//オープンアニメーション再生
		animation["dialog_open"].time = 0;
		animation["dialog_open"].speed = 1.0f;
		animation.Play("dialog_open");


		//ステートをオープンアニメーションに
		state = DIALOG_STATE.OPEN_ANIMA;



		//成功を返す
		return true;
	}



	/// <summary>
	/// ダイアログの終了
	/// </summary>
	public void EndDialog()
	{
		//タッチを削除
		touchManager.RemoveCollider(buttonYes.GetCollider());
		touchManager.RemoveCollider(buttonNo.GetCollider());

		//カメラインデックスをクリア
		cameraIndex = -1;

		//クローズアニメーション再生
		animation["dialog_open"].time = animation["dialog_open"].length;
		animation["dialog_open"].speed = -1.0f;
		animation.Play("dialog_open");


		//ステートをクローズアニメーションに
		state = DIALOG_STATE.CLOSE_ANIMA;
	}



	/// <summary>
	/// オープンアニメの終了を通知
	/// </summary>
	public void OpenAnimaEnd()
	{
		//アニメ完了以外は処理を行わない
		if(animation["dialog_open"].speed <= 0)
		{
			return;
		}

		//タッチコライダーを登録
		touchManager.AddCollider2ds(cameraIndex, new Collider2D[]{ buttonYes.GetCollider(), buttonNo.GetCollider() });


		//ステートをメインにして、タップリクエストを受け付けるようにする
		state = DIALOG_STATE.MAIN;
	}



	/// <summary>
	/// クローズアニメの終了を通知
	/// </summary>
	public void CloseAnimaEnd()
	{
		//アニメ完了以前に呼ばれたら処理を行わない
		if(animation["dialog_open"].speed >= 0)
		{
			return;
		}


		//ステートを結果に従ったものにする
		state = resultState;
	}



	//表示非表示設定
	public void SetActive(bool _flag)
	{
		gameObject.SetActive(_flag);
	}
}
