using UnityEngine;

/// <summary>
/// チュートリアル内容表示ダイアログ(ゲーム内でチュートリアルの映像を見せる際に使用)
/// </summary>
public class DialogTutorial : MonoBehaviour {

	//ステート
	[SerializeField]
	private DIALOG_STATE state;

	//カメラ
	[SerializeField]
	private Camera dialogCamera;
	private int dialogCameraIndex = -1;

	//タッチマネージャー
	private TouchManager touchManager;

	//サウンドマネージャー
	private SoundManager soundManager;

	//表示画像
	[SerializeField]
	private SpriteRenderer tutorialImage;

	//ボタン

	//閉じるボタン
	[SerializeField]
	private ButtonObject buttonClose;

	//次ページボタン
	[SerializeField]
	private ButtonObject buttonNext;

	//前ページボタン
	[SerializeField]
	private ButtonObject buttonPrev;

	//ページインデックス
	[SerializeField]
	private TextMesh pageIndex;

	//自動で閉じるか
	[SerializeField]
	private bool isAutoClose;

	//表示チュートリアルを識別するインデックス
	private int selectTutorialIndex = -1;

	//チュートリアル内容画像ファイル名リスト
	private string[] imageNameList;

	//ページ数
	private int pageNow;

	//全ページ数
	private int pageNum;



	/// <summary>
	/// ステートを返す
	/// </summary>
	/// <returns>The state.</returns>
	public DIALOG_STATE GetState()
	{
		return state;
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

		//閉じるボタンをタップしたら
		if(input.tap[dialogCameraIndex] == buttonClose.gameObject)
		{
			//終了
			state = DIALOG_STATE.CLOSE_WAIT;

			//自動で終了する状態なら
			if(isAutoClose)
			{
				//終了処理
				EndDialog();
			}

			return;
		}
		//次ページボタンがタップされたら
		else if(input.tap[dialogCameraIndex] == buttonNext.gameObject)
		{
			//最後のページなら処理を行わない
			if(pageNow >= imageNameList.Length - 1)
			{
				return;
			}

			//ページ数を進める
			pageNow++;

			//画像の変更
			SetTutorialImage(true);

			return;
		}
		//前ページボタンがタップされたら
		else if(input.tap[dialogCameraIndex] == buttonPrev.gameObject)
		{
			//ページ数が0なら処理を行わない
			if(pageNow <= 0)
			{
				return;
			}

			//ページ数を戻す
			pageNow--;

			//画像の変更
			SetTutorialImage(true);

			return;
		}
	}



	/// <summary>
	/// ダイアログ表示開始
	/// </summary>
	/// <returns>開始出来たらtrue</returns>
	public bool startDialog(FadeManager _fm ,int _index)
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

		//TouchManagerの取得
		touchManager = _fm.GetTouchManager();

		//SoundManagerの取得
		soundManager = _fm.GetSoundManager();

		//カメラの追加
		dialogCameraIndex = touchManager.AddCamera(dialogCamera);

		//ダイアログカメラだけをタッチするように設定
		touchManager.UseCameraIndexOnly(dialogCameraIndex);

		//ボタンを初期化
		buttonClose.ButtonInit(dialogCameraIndex, touchManager, soundManager);
		buttonNext.ButtonInit(dialogCameraIndex, touchManager, soundManager);
		buttonPrev.ButtonInit(dialogCameraIndex, touchManager, soundManager);


		//選択チュートリアル番号
		selectTutorialIndex = _index;


		//表示
		dialogCamera.enabled = true;

		//画像リストの取得
		GetTutorialImageList(selectTutorialIndex);
		

		//オープンアニメーション再生
		animation["dialog_open"].time = 0;
		animation["dialog_open"].speed = 1.0f;
		animation.Play("dialog_open");


		//ステートをオープンアニメに
		state = DIALOG_STATE.OPEN_ANIMA;


		//成功を返す
		return true;
	}



	/// <summary>
	/// チュートリアル内容画像ファイル名リストを取得
	/// </summary>
	/// <returns><c>true</c> 成功 <c>false</c> 失敗</returns>
	/// <param name="_index">Index.</param>
	private bool GetTutorialImageList(int _index)
	{
		imageNameList = null;


		//parson
		TextAsset param_text = Resources.Load("DATA/HowToPlay") as TextAsset;


		//取得した文字列を改行で分ける
		string[] param_line = param_text.text.Split("\n"[0]);

		//ループ
		for(int i = 0; i < param_line.Length; i++)
		{
			//もしも文字列がeofだったら
			if(param_line[i] == "eof")
			{
				break;
			}


			//文字列を「,」で分ける
			string[] param_str = param_line[i].Split(","[0]);

			//最初の文字列が一致していなかったらcontinue
			if(int.Parse(param_str[0]) != _index)
			{
				continue;
			}


			//配列数を取得
			int num = int.Parse(param_str[1]);

			//リストを取得
			imageNameList = new string[num];

			//ファイル数分取得
			for(int j = 0; j < num; j++)
			{
				//フォルダを含めたファイル名をリストに取得
				imageNameList[j] = param_str[2 + j];
			}

			break;
		}


		//ページ数を初期化
		pageNum = imageNameList.Length;
		pageNow = 0;


		//画像をセット
		SetTutorialImage(false);


		//成功を返す
		return true;
	}



	/// <summary>
	/// チュートリアル画像をセットアップ
	/// </summary>
	private void SetTutorialImage(bool _isTap)
	{
		//ファイルリストがnullなら処理を行わない
		if(imageNameList == null)
		{
			return;
		}

		//リストの数が0以下なら処理を行わない
		if(imageNameList.Length <= 0)
		{
			return;
		}

		//ページ数が0未満なら処理を行わない
		if(pageNow < 0)
		{
			return;
		}

		//ページ数がリスト外参照の範囲なら処理を行わない
		if(pageNow >= imageNameList.Length)
		{
			return;
		}


		//画像を取得
		Sprite[] sprites = Resources.LoadAll<Sprite>( "HowToPlayImage/" + imageNameList[pageNow]);


		//スプライトを変更
		tutorialImage.sprite = sprites[0];


		//ページ数を文字列で変更
		pageIndex.text = (pageNow + 1) + "/" + pageNum;


		//ボタンを表示
		buttonPrev.gameObject.SetActive(true);
		buttonNext.gameObject.SetActive(true);


		//タップされたら
		if(_isTap)
		{
			//0だったら前ページ表示しない
			if(pageNow <= 0)
			{
				//タップ無効状態にする
				buttonPrev.SetNoneActiveTap();
			}


			//最後のページだったら次ページボタン表示しない
			if(pageNow >= pageNum - 1)
			{
				//タップ無効状態にする
				buttonNext.SetNoneActiveTap();
			}
		}
		//ボタンがタップされていなかったら
		else
		{
			//0だったら前ページ表示しない
			if(pageNow <= 0)
			{
				//ボタンを非表示にする
				buttonPrev.SetActive(false);
			}


			//最後のページだったら次ページボタン表示しない
			if(pageNow >= pageNum - 1)
			{
				//ボタンを非表示にする
				buttonNext.SetActive(false);
			}
		}
	}



	/// <summary>
	/// ダイアログの終了
	/// </summary>
	public void EndDialog()
	{
		//ボタンのタッチ削除
		touchManager.RemoveCollider(buttonClose.GetCollider());
		touchManager.RemoveCollider(buttonNext.GetCollider());
		touchManager.RemoveCollider(buttonPrev.GetCollider());


		//カメラクリア
		touchManager.UseCameraAll();
		dialogCameraIndex = -1;


		//クローズアニメーション再生
		animation["dialog_open"].time = animation["dialog_open"].length;
		animation["dialog_open"].speed = -1.0f;
		animation.Play("dialog_open");


		//ステートをクローズアニメに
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



		//ボタンにタッチコライダーを登録
		touchManager.AddCollider2d(dialogCameraIndex, buttonClose.GetCollider());
		touchManager.AddCollider2d(dialogCameraIndex, buttonNext.GetCollider() );
		touchManager.AddCollider2d(dialogCameraIndex, buttonPrev.GetCollider() );


		//タップ受付開始
		state = DIALOG_STATE.MAIN;
	}



	/// <summary>
	/// クローズアニメの終了を通知
	/// </summary>
	public void CloseAnimaEnd()
	{
		//アニメ完了以外は処理を行わない
		if(animation["dialog_open"].speed >= 0)
		{
			return;
		}


		//ステートを終了に変更
		state = DIALOG_STATE.END;
	}



	//表示非表示設定
	public void SetActive(bool _flag)
	{
		gameObject.SetActive(_flag);
	}
}
