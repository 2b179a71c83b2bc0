/*
 * Runs the collection screen as a per-frame state machine: Update calls the handler for the
 * current state, and each handler changes state when its tap, dialog or animation finishes. Init
 * looks up the shared managers, fits the page to the screen and calls Sort, which rebuilds the
 * five-column icon grid from a CSV resource filtered by tab and sets up scrolling. A tap on an
 * unlocked icon plays data_in forward, and InAnimaEnd then moves to DATA; closing plays it in
 * reverse, and OutAnimaEnd returns to the list. A share tap sets a capture rectangle that
 * OnPostRender reads into a texture for the send dialog, while Update also loads icon images in
 * batches of thirty, with GetSprites caching sprite sets for that pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{
	/// <summary>
	/// Chooses the handler Update runs. IN_ANIMA and OUT_ANIMA have no case, so in those states
	/// only icon loading runs until InAnimaEnd or OutAnimaEnd changes the state.
	/// </summary>
	[SerializeField]
	DATA_STATE state = DATA_STATE.INIT;		// ステート

	[SerializeField]
	Camera dataCamera = null;				// データ画像用のカメラ
	[SerializeField]
	Camera scrollListCamera = null;			// スクロールリスト用のカメラ

	[SerializeField]
	DataPage dataPage = null;				// データ画像
	[SerializeField]
	SpriteRenderer pageWindow = null;		// データ画像を表示する際のウィンドウサイズを決めるSprite
	[SerializeField]
	GameObject pageObject = null;			// ページ表示用のオブジェクト

	[SerializeField]
	SpriteRenderer whiteFade = null;		// 白フェード用Sprite

	[SerializeField]
	UITab uiTab = null;						// タブ

	[SerializeField]
	ButtonObject buttonLine = null;			// LINEボタン
	[SerializeField]
	ButtonObject buttonTwitter = null;		// Twitterボタン
	[SerializeField]
	ButtonObject buttonClose = null;		// 閉じるボタン

	[SerializeField]
	GameObject baseList = null;				// スクロールリスト用の位置調整用オブジェクト

	/// <summary>
	/// Index of the next icon batch for the incremental load in Update; Sort resets it to 0 so a
	/// rebuilt grid is loaded from the start.
	/// </summary>
	int loadNum = 0;
	[SerializeField]
	GameObject scrollBar = null;			// スクロールバー用オブジェクト

	[SerializeField]
	Camera[] cameraList = null;				// カメラへの参照リスト

	FadeManager fadeManager = null;			// フェード用クラス
	TouchManager touchManager = null;		// タップ処理用クラス
	SoundManager soundManager = null;		// サウンド用クラス
	ScrollItemList scrollItemList = null;	// スクロールリスト用クラス 

	CommonUIManager commonUIManager = null;	// 上下UI管理用クラスへの参照
	AdManager adManager = null;				// 広告管理用クラス
	bool isHideAd = false;					// 広告を隠すかどうか

	[SerializeField]
	SpriteNumber rateObject = null;			// 絵図鑑解放率用オブジェクト
	[SerializeField]
	DataListLine dataListLine = null;		// スクロールリストの背景スプライト用オブジェクト

	[SerializeField]
	AudioClip mainBgm = null;				// BGM
	[SerializeField]
	AudioClip selectSe = null;				// 選択音
	[SerializeField]
	AudioClip noneSelectSe = null;			// 未クリアのもの選択時の音

	[SerializeField]
	DialogTutorial dialogTutorial = null;	// チュートリアル表示用

	[SerializeField]
	DialogSendSNS dialogSendSNS = null;		// SNS送信用ダイアログ

	/// <summary>
	/// Screen-pixel rectangle written by GetCaptureRect and read by OnPostRender.
	/// </summary>
	[SerializeField]
	Rect captureRect = new Rect();			// データ画像を保存するためのスクリーンショット範囲

	/// <summary>
	/// Set by Data on a share tap and cleared by OnPostRender after one read, so each tap produces
	/// exactly one capture.
	/// </summary>
	bool isCapture = false;					// キャプチャ命令が発行されたか
	/// <summary>
	/// Stays false when GetCaptureRect finds no sprite; in that case captureRect keeps its previous
	/// value.
	/// </summary>
	bool isGetCapture = false;				// キャプチャ範囲が確定したか
	SNS_TYPE selectSNS = SNS_TYPE.NONE;		// 選択SNSの種類

	[SerializeField]
	DialogOneButton dialogSendResult = null;	// 送信結果ダイアログ
	DialogMessage sendResultMessage = null;	// ダイアログのテキスト用

	[SerializeField]
	DialogReview dialogReview = null;
	
	/// <summary>
	/// Handles returned by touchManager.AddCamera in Init, also used to index input.tap; they are
	/// -1 until then.
	/// </summary>
	int dataCameraIndex = -1;
	int scrollListCameraIndex = -1;

	/// <summary>
	/// Tab index from uiTab minus one; -1 means no filter, so Sort keeps every CSV line.
	/// </summary>
	int tabSelectIndex = -1;

	List<ButtonObject> iconList = new List<ButtonObject>();
	/// <summary>
	/// True only until the first Sort, which is the only call that creates the ScrollItemList and
	/// computes the release rate.
	/// </summary>
	bool isInit = true;

	/// <summary>
	/// Sprite sets cached by path for GetSprites; cleared once every icon has been visited.
	/// </summary>
	[SerializeField]
	List<IconTextureData> iconTextureList = new List<IconTextureData>();

	int mainBgmIndex = -1;
	int selectSeIndex = -1;
	int noneSelectSeIndex = -1;

	public DATA_STATE GetState()
	{
		return state;
	}

	/// <summary>
	/// Hides all dialogs before the first frame and caches the result dialog's DialogMessage so the
	/// send handlers can set its text.
	/// </summary>
	void Awake()
	{
		CommonProcess.CheckCommonObject();

		if( dialogTutorial != null )
		{
			dialogTutorial.SetActive( false );
		}

		if( dialogSendSNS != null )
		{
			dialogSendSNS.SetActive( false );
		}

		if( dialogSendResult != null )
		{
			sendResultMessage = dialogSendResult.GetComponent<DialogMessage>();
			dialogSendResult.SetActive( false );
		}

		if( dialogReview != null )
		{
			dialogReview.SetActive( false );
		}
	}

	void Start ()
	{	
	}
	
	void Update ()
	{
		switch( state )
		{
		case DATA_STATE.INIT:				Init();
											break;

		case DATA_STATE.SELECT:				Select();
											// Scrolling only advances while the list is
											// selectable.
											scrollItemList.Scroll( true );
											break;

		case DATA_STATE.DATA:				Data();
											break;

		case DATA_STATE.SORT:				Sort();
											break;

		case DATA_STATE.TUTORIAL:			DialogTutorial();
											break;

		case DATA_STATE.DIALOG_SEND_TWITTER:SendTwitter();
											break;

		case DATA_STATE.DIALOG_SEND_LINE:	SendLine();
											break;

		case DATA_STATE.DIALOG_SEND_RESULT:	SendResult();
											break;

		case DATA_STATE.REVIEW:				DialogReview();
											break;

		case DATA_STATE.SNS_TUTORIAL:		DialogSnsTutorial();
											break;
		}

		// Icon loading runs after the state handler on every frame, whatever the state, until
		// loadNum passes the end of iconList.
		if( loadNum >= iconList.Count )
		{
			return;
		}

		// Loads up to 30 icons per frame. With 65 icons, three frames cover 0–29, 30–59 and 60–64;
		// loadNum becomes 90 and the cache is cleared. Icons already loaded are skipped.
		for( int i=loadNum; i<loadNum+30; i++ )
		{
			if( iconList.Count <= i )
			{
				break;
			}

			DataIcon di = iconList[i].GetComponent<DataIcon>();
			if( di.IsIconLoad() )
			{
				continue;
			}

			di.SetIcon( this );
		}
		loadNum += 30;

		// The cache only lives for one loading pass, so sprite sets loaded through GetSprites can
		// be unloaded afterwards.
		if( loadNum >= iconList.Count )
		{
			ClearIconSpriteList();
		}
	}

	/// <summary>
	/// Runs after a camera render, so ReadPixels copies the drawn page from the active render
	/// target into tex at 0,0.
	/// </summary>
	void OnPostRender()
	{
		if( !isCapture )
		{
			return;
		}

		Texture2D tex = new Texture2D( (int)captureRect.width, (int)captureRect.height, TextureFormat.ARGB32, false );
		tex.ReadPixels( captureRect, 0, 0 );
		tex.Apply();

		// Cleared before the dialog opens so later renders do not capture again.
		isCapture = false;

		dialogSendSNS.SetActive( true );
		dialogSendSNS.StartDialog( fadeManager, selectSNS, isGetCapture, tex, captureRect, dataPage.GetSendText(), dataPage.IsDownloadedErrorImage() );

		// The chosen SNS type selects which send handler polls the dialog; NONE returns to DATA.
		if( selectSNS == SNS_TYPE.TWITTER )
		{
			state = DATA_STATE.DIALOG_SEND_TWITTER;
		}
		else
		if( selectSNS == SNS_TYPE.LINE )
		{
			state = DATA_STATE.DIALOG_SEND_LINE;
		}
		else
		{
			state = DATA_STATE.DATA;
		}
		isGetCapture = false;
	}

	/// <summary>
	/// Runs once from the first Update, because it always leaves state as TUTORIAL or SELECT. The
	/// FadeManager, AdManager and CommonUI objects must exist in the scene under those names.
	/// </summary>
	void Init()
	{	
		UserDataManager.SetAttention( "ATTENTION_DATA", SaveParamConst.ATTENTION_FLAG_NONE );
		
		GameObject temp = GameObject.Find( "FadeManager" );
		fadeManager = temp.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();

		temp = GameObject.Find( "AdManager" );
		adManager = temp.GetComponent<AdManager>();

		dataCameraIndex = touchManager.AddCamera( dataCamera );
		scrollListCameraIndex = touchManager.AddCamera( scrollListCamera );

		temp = GameObject.Find( "CommonUI" );
		commonUIManager = temp.GetComponent<CommonUIManager>();

		// The return value decides whether the top ad is hidden while a page is open.
		isHideAd = fadeManager.CameraAspectSetting( dataCamera );

		float widthOriginal = 0.0f;
		float widthNow = 0.0f;
		float multiplyVal = 0.0f;
		// Widths are rounded down to two decimals. Example: orthographic size 5 on a 640x1136
		// screen gives 5*0.5634*2 ≈ 5.63; with widthOriginal 6.40 the scale is 0.87 and the page
		// rises by (6.40-5.63)/2 = 0.385. The page is only shrunk, never enlarged.
		Bounds bounds = pageWindow.sprite.bounds;
		widthOriginal = bounds.size.x / pageWindow.transform.localScale.x;
		widthOriginal = Mathf.Floor( widthOriginal * 100.0f );
		widthOriginal /= 100.0f;

		widthNow = dataCamera.orthographicSize * ((float)Screen.width / (float)Screen.height ) * 2.0f;
		widthNow = Mathf.Floor( widthNow * 100.0f );
		widthNow /= 100.0f;

		if( widthNow < widthOriginal )
		{
			multiplyVal = widthNow / widthOriginal;
			multiplyVal = Mathf.Floor( multiplyVal * 100.0f );
			multiplyVal /= 100.0f;
			pageObject.transform.localScale = new Vector3( multiplyVal, multiplyVal, 1.0f );
			pageObject.transform.localPosition += new Vector3( 0.0f, ( widthOriginal - widthNow ) / 2.0f, 0.0f );
		}


		// The page camera stays off until StartDataPage enables it.
		dataCamera.enabled = false;

		mainBgmIndex = soundManager.AddBGM( mainBgm );
		selectSeIndex = soundManager.AddSE( selectSe );
		noneSelectSeIndex = soundManager.AddSE( noneSelectSe );

		soundManager.PlayBGM( mainBgmIndex );

		fadeManager.EndFadeOutWait();

		// Called directly so the grid, scroll list and release rate exist before the first SELECT
		// frame; the state that Sort sets is overwritten below.
		Sort();

		// While tutorial flag 10 is unset, tutorial 11 is shown first. DialogTutorial sets the
		// flag when it closes.
		if( UserDataManager.GetTutorialFlag( SaveParamConst.TUTORIAL_DATA ) == false )
		{
			dialogTutorial.SetActive( true );
			dialogTutorial.startDialog( fadeManager, 11 );
			state = DATA_STATE.TUTORIAL;
		}
		else
		{
			state = DATA_STATE.SELECT;
		}
	}

	/// <summary>
	/// Converts pixel sizes to viewport fractions. Example: screen 1136, top ad 100, top UI 150,
	/// _height 200 gives height 200/1136 ≈ 0.176 and y (1136-100-150-240)/1136 ≈ 0.569.
	/// </summary>
	void SetScrollCameraViewPortSize( float _height )
	{
		float cameraHeight = _height / Screen.height;

		Rect cameraRect = fadeManager.GetTopAdBack().GetAdBackScreenRect();

		float cameraY = Screen.height - cameraRect.height - commonUIManager.GetTopUIHeight() - _height * 1.2f;
		cameraY /= Screen.height;

		scrollItemList.SetCameraSize( cameraHeight, cameraY );
	}
	/// <summary>
	/// Recomputes the scroll limits for the current grid; only when _isNew is set does it create
	/// the ScrollItemList and size its camera. iconList must hold at least one icon.
	/// </summary>
	void SetScrollItem( bool _isNew )
	{
		float max = 0.0f;
		float min = 0.0f;
		float up = 0.0f;
		float down = 0.0f;
		Rect cameraRect = fadeManager.GetBottomAdBack().GetAdBackScreenRect();
		float bottomCameraY = commonUIManager.GetBottomUIHeight();

		// スクロールリストのカメラ設定
		if( _isNew )
		{
			scrollItemList = new ScrollItemList();
			scrollItemList.SetCamera( scrollListCamera );

			SetScrollCameraViewPortSize( cameraRect.height + bottomCameraY );
		}

		// Screen.height / 2 is integer division. min sits 1.2 world units below the point at this
		// height, and the scroll bar's top bound sits 0.2 above min.
		float baseY = Screen.height / 2 + scrollListCamera.pixelHeight / 2.0f;
		Vector3 vec = scrollListCamera.ScreenToWorldPoint( new Vector3( 0.0f, baseY, 0.0f ) );
		min = vec.y - 1.2f;
		up = min + 0.2f;

		// スクロールの限界値を設定
		float bottomAd = cameraRect.height + bottomCameraY;
		vec = scrollListCamera.ScreenToWorldPoint( new Vector3( 0.0f, bottomAd, 0.0f ) );


		// Rows sit at -1.1*h, so the last row's depth sets max. With 12 rows the last is at -12.1,
		// giving max = vec.y + 12.8; a short list is clamped to max = min.
		Vector3 localPos = iconList[ iconList.Count-1 ].transform.parent.localPosition;
		max = vec.y - ( localPos.y - 0.7f );
		if( max < min )
		{
			max = min;
		}
		down = vec.y + 0.5f;

		scrollItemList.SetListBase( baseList );
		scrollItemList.SetScrollMaxMin( max, min );
		scrollItemList.SetScrollBar( scrollBar, up, down );
	
		scrollItemList.SetTouchManager( touchManager );
		// A new list runs Init; a rebuilt list keeps its state and only repositions the scroll
		// bar.
		if( _isNew )
		{
			scrollItemList.Init();
		}
		else
		{
			scrollItemList.SetScrollBarPos();
		}
	}

	void Select()
	{
		// タブの変更をチェック
		if( tabSelectIndex != uiTab.GetSelectIndex() - 1 )
		{
			tabSelectIndex = uiTab.GetSelectIndex() - 1;
			state = DATA_STATE.SORT;
			return;
		}
		
		// タップされているのかチェック
		InputData input = touchManager.GetInputData();
		// Acts only on touch release, and not while the list is still moving, so a drag does not
		// open a page.
		if( input.phase != TouchPhase.Ended )
		{
			return;
		}
		if( scrollItemList.IsMove() )
		{
			return;
		}
		if( !touchManager.IsCameraContains( scrollListCameraIndex, input.nowPosition ) )
		{
			return;
		}

		// ボタンが押されたのかをチェック
		foreach( ButtonObject i in iconList )
		{
			if( input.tap[scrollListCameraIndex] != i.gameObject )
			{
				continue;
			}

			DataIcon di = i.GetComponent<DataIcon>();
			// Filler slots have negative IDs and ignore taps.
			if( di.GetID() < 0 )
			{
				continue;
			}
			if( !di.IsRelease() )
			{
				soundManager.PlaySE( noneSelectSeIndex );
				return;
			}

			// 音とカウントを操作
			soundManager.PlaySE( selectSeIndex );
			// The view count feeds the review prompt in OutAnimaEnd.
			UserDataManager.AddViewCountData();

			StartDataPage( di );
			// IN_ANIMA has no handler, so the screen waits for InAnimaEnd.
			state = DATA_STATE.IN_ANIMA;
			return;
		}
	}

	/// <summary>
	/// Limits touch to the page camera with only its three buttons, fills the page from the icon,
	/// then sizes the white fade to the camera view. Scales are rounded down to two decimals plus
	/// 0.01, so a 5.63-wide view over a 1-unit sprite gets 5.64.
	/// </summary>
	void StartDataPage( DataIcon _di )
	{
		// タッチ処理をデータ画像用に変更
		touchManager.UseCameraIndexOnly( dataCameraIndex );
		touchManager.AddCollider2ds( dataCameraIndex, new Collider2D[]{ buttonClose.GetCollider(), buttonLine.GetCollider(), buttonTwitter.GetCollider() } );
		buttonClose.ButtonInit( dataCameraIndex, touchManager, soundManager );
		buttonLine.ButtonInit( dataCameraIndex, touchManager, soundManager );
		buttonTwitter.ButtonInit( dataCameraIndex, touchManager, soundManager );

		if( isHideAd )
		{
			adManager.HideScreenTopAd();
		}

		dataPage.SetImage( _di.GetImageFileName() );
		dataPage.SetName( _di.GetName() );
		dataPage.SetMessage( _di.GetText() );
		dataPage.SetRareText( _di.GetRare() );

		// カメラON
		dataCamera.enabled = true;

		// 白フェード用オブジェクトの大きさを変更
		Vector3 min = dataCamera.ScreenToWorldPoint( Vector3.zero );
		Vector3 max = dataCamera.ScreenToWorldPoint( new Vector3( dataCamera.pixelWidth, dataCamera.pixelHeight, 0.0f ) );
		Vector3 size = max - min;
		float scaleX = size.x / whiteFade.sprite.bounds.size.x;
		float scaleY = size.y / whiteFade.sprite.bounds.size.y;

		scaleX = Mathf.Floor( scaleX * 100.0f );
		scaleX = ( scaleX / 100.0f ) + 0.01f;

		scaleY = Mathf.Floor( scaleY * 100.0f );
		scaleY = ( scaleY / 100.0f ) + 0.01f;

		whiteFade.transform.localScale = new Vector3( scaleX, scaleY, 1.0f );

		// アニメーション化を始める
		animation["data_in"].time = 0.0f;
		animation["data_in"].speed = 1.0f;
		animation.Play( "data_in" );
	}

	/// <summary>
	/// Does nothing during reverse playback; otherwise turns off every camera in cameraList and
	/// opens the page.
	/// </summary>
	public void InAnimaEnd()
	{
		if( animation["data_in"].speed < 0 )
		{
			return;
		}
		
		foreach( Camera i in cameraList )
		{
			i.enabled = false;
		}

		state = DATA_STATE.DATA;
	}
	/// <summary>
	/// Does nothing during forward playback. Otherwise it restores touch on all cameras and the top
	/// ad, and frees assets left by the page. After 10 or more views, if IsMoveReview is false, it
	/// shows the review dialog; the count is reset only then.
	/// </summary>
	public void OutAnimaEnd()
	{
		if( animation["data_in"].speed > 0 )
		{
			return;
		}

		dataCamera.enabled = true;

		// カメラをすべて受付状態にする
		touchManager.UseCameraAll();

		if( isHideAd )
		{
			adManager.ShowScreenTopAd();
		}

		Resources.UnloadUnusedAssets();

		int viewCount = UserDataManager.GetViewCountData();
		if( viewCount >= SaveParamConst.VIEW_COUNT_DATA_MAX && !UserDataManager.IsMoveReview() )
		{
			dialogReview.SetActive( true );
			dialogReview.startDialog( fadeManager );
			state = DATA_STATE.REVIEW;

			UserDataManager.ResetViewCountData();
		}
		else
		{
			state = DATA_STATE.SELECT;
		}
	}

	/// <summary>
	/// Close removes the page colliders, turns cameraList back on and plays data_in backwards from
	/// its end. A share tap only sets the rectangle and flags; the capture happens in OnPostRender,
	/// which switches state.
	/// </summary>
	void Data()
	{
		// タップされたかをチェック
		InputData input = touchManager.GetInputData();
		if( input.phase != TouchPhase.Ended )
		{
			return;
		}

		// ボタンごとの固有の動き
		if( input.tap[dataCameraIndex] == buttonClose.gameObject )
		{
			touchManager.RemoveCollider( dataCameraIndex ); 

			foreach( Camera i in cameraList )
			{
				i.enabled = true;
			}

			// アニメーション化を始める
			animation["data_in"].time = animation["data_in"].length;
			animation["data_in"].speed = -1.0f;
			animation.Play( "data_in" );

			state = DATA_STATE.OUT_ANIMA;
			return;
		}
		else
		if( input.tap[dataCameraIndex] == buttonLine.gameObject )
		{
			GetCaptureRect();
			isCapture = true;
			selectSNS = SNS_TYPE.LINE;
			return;
		}
		else
		if( input.tap[dataCameraIndex] == buttonTwitter.gameObject )
		{
			GetCaptureRect();
			isCapture = true;
			selectSNS = SNS_TYPE.TWITTER;
			return;
		}
	}

	/// <summary>
	/// World size is the sprite bounds times the parent and image scales, with corners at the
	/// position plus or minus half that size. Example: screen corners (-10,900) and (650,300) give
	/// x 0, y 300, width 650 (640 on a 640-wide screen) and height 600.
	/// </summary>
	void GetCaptureRect()
	{
		SpriteRenderer mSR = dataPage.GetImage();
		Sprite mSprite =  mSR.sprite;
		Vector3 imagepos = mSR.transform.position;

		// Without a sprite, captureRect and isGetCapture stay unchanged, but Data still requests
		// the capture.
		if (mSprite == null) {
			return;
		}

		Vector3 worldImageSize = mSprite.bounds.size;
		Vector3 parentScl = dataPage.GetPageParent().transform.localScale;
		Vector3 imageScl = mSR.transform.localScale;
		worldImageSize = new Vector3(worldImageSize.x * parentScl.x * imageScl.x, worldImageSize.y * parentScl.y * imageScl.y, 1);		

        Vector3 edgeTopLeft = new Vector3( imagepos.x - worldImageSize.x / 2f, imagepos.y + worldImageSize.y / 2f, 0f );
        Vector3 edgeBottomRight = new Vector3( imagepos.x + worldImageSize.x / 2f, imagepos.y - worldImageSize.y / 2f, 0f );
		
        Vector3 screenPos_TopLeft = dataCamera.WorldToScreenPoint(edgeTopLeft);
        Vector3 screenPos_BottomRight = dataCamera.WorldToScreenPoint(edgeBottomRight);

		float x = screenPos_TopLeft.x;
		if( x < 0.0f )
		{
			x = 0.0f;
		}
		float y = screenPos_BottomRight.y;
		float width = screenPos_BottomRight.x - x;
		if( width >= Screen.width )
		{
			width = Screen.width;
		}
		float height = screenPos_TopLeft.y - screenPos_BottomRight.y;
		width = Mathf.Floor( width );
		height = Mathf.Floor( height );

		captureRect = new Rect( x, y, width, height );

		isGetCapture = true;
	}

	/// <summary>
	/// Closing takes two steps: at CLOSE_WAIT it sets tutorial flag 10 and calls EndDialog, then at
	/// END it restores all touch cameras and returns to SELECT.
	/// </summary>
	void DialogTutorial()
	{
		if( dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT )
		{
			UserDataManager.SetTutorialFlag( SaveParamConst.TUTORIAL_DATA, true );

			dialogTutorial.EndDialog();
			return;
		}
		
		if( dialogTutorial.GetState() == DIALOG_STATE.END )
		{
			touchManager.UseCameraAll();
			dialogTutorial.SetActive( false );

			state = DATA_STATE.SELECT;
			return;
		}
	}

	/// <summary>
	/// RESULT_1 and RESULT_2 replace the send dialog with the result dialog, each with its own
	/// message. RESULT_3 opens tutorial 12. END returns to the page with touch limited to its
	/// camera.
	/// </summary>
	void SendTwitter()
	{
		if( dialogSendSNS.GetState() == DIALOG_STATE.CLOSE_WAIT )
		{
			dialogSendSNS.EndDialog();
			return;
		}

		if( dialogSendSNS.GetState() == DIALOG_STATE.RESULT_1 )
		{
			dialogSendSNS.SetActive( false );
			dialogSendResult.SetActive( true );
			sendResultMessage.SetMessage( "送信しました" );
			dialogSendResult.startDialogNoneAnima( fadeManager );

			state = DATA_STATE.DIALOG_SEND_RESULT;
		}

		if( dialogSendSNS.GetState() == DIALOG_STATE.RESULT_2 )
		{
			dialogSendSNS.SetActive( false );
			dialogSendResult.SetActive( true );
			sendResultMessage.SetMessage( "送信に\n失敗しました" );
			dialogSendResult.startDialogNoneAnima( fadeManager );

			state = DATA_STATE.DIALOG_SEND_RESULT;
		}

		if( dialogSendSNS.GetState() == DIALOG_STATE.RESULT_3 )
		{
			Debug.Log("RESULT_3");
			dialogSendSNS.SetActive( false );
			dialogTutorial.SetActive( true );
			dialogTutorial.startDialog( fadeManager, 12 );
			state = DATA_STATE.SNS_TUTORIAL;

			return;
		}
		
		if( dialogSendSNS.GetState() == DIALOG_STATE.END )
		{
			touchManager.UseCameraIndexOnly( dataCameraIndex );
			dialogSendSNS.SetActive( false );

			state = DATA_STATE.DATA;
			return;
		}
	}
	
	/// <summary>
	/// Handles the dialog states the same way as SendTwitter, for the LINE send state.
	/// </summary>
	void SendLine()
	{
		if( dialogSendSNS.GetState() == DIALOG_STATE.CLOSE_WAIT )
		{
			dialogSendSNS.EndDialog();
			return;
		}

		if( dialogSendSNS.GetState() == DIALOG_STATE.RESULT_1 )
		{
			dialogSendSNS.SetActive( false );
			dialogSendResult.SetActive( true );
			sendResultMessage.SetMessage( "送信しました" );
			dialogSendResult.startDialogNoneAnima( fadeManager );

			state = DATA_STATE.DIALOG_SEND_RESULT;
		}

		if( dialogSendSNS.GetState() == DIALOG_STATE.RESULT_2 )
		{
			dialogSendSNS.SetActive( false );
			dialogSendResult.SetActive( true );
			sendResultMessage.SetMessage( "送信に\n失敗しました" );
			dialogSendResult.startDialogNoneAnima( fadeManager );

			state = DATA_STATE.DIALOG_SEND_RESULT;
		}

		if( dialogSendSNS.GetState() == DIALOG_STATE.RESULT_3 )
		{
			Debug.Log("RESULT_3");
			dialogSendSNS.SetActive( false );
			dialogTutorial.SetActive( true );
			dialogTutorial.startDialog( fadeManager, 12 );
			state = DATA_STATE.SNS_TUTORIAL;

			return;
		}
		
		if( dialogSendSNS.GetState() == DIALOG_STATE.END )
		{
			touchManager.UseCameraIndexOnly( dataCameraIndex );
			dialogSendSNS.SetActive( false );

			state = DATA_STATE.DATA;
			return;
		}
	}

	/// <summary>
	/// After the result dialog closes, returns to the page and limits touch to its camera.
	/// </summary>
	void SendResult()
	{
		if( dialogSendResult.GetState() == DIALOG_STATE.CLOSE_WAIT )
		{
			dialogSendResult.EndDialog();
			return;
		}
		
		if( dialogSendResult.GetState() == DIALOG_STATE.END )
		{
			touchManager.UseCameraIndexOnly( dataCameraIndex );
			dialogSendResult.SetActive( false );

			state = DATA_STATE.DATA;
			return;
		}
	}

	public void Sort()
	{
		// 配列を初期化
		foreach( ButtonObject i in iconList )
		{
			// Colliders are unregistered before the list is cleared, so touch does not keep stale
			// icons.
			touchManager.RemoveCollider( i.GetCollider() );
		}
		iconList.Clear();
		
		// 以前のアイテムリストを削除
		foreach( Transform generatedOnce in baseList.transform )
		{
			// The DataListLine child is kept; every other generated row is destroyed.
			if( generatedOnce.GetComponent<DataListLine>() != null )
			{
				continue;
			}
			Destroy( generatedOnce.gameObject );
		}	
		loadNum = 0;

		// データ取得
		TextAsset csv = Resources.Load( "DATA/picture_book" ) as TextAsset;
		// Reading stops at the first line equal to "eof"; later lines are ignored.
		string[] lines = csv.text.Split( '\n' );
		List<string> lineList = new List<string>();
		
		// タブにあうデータを抽出
		if( tabSelectIndex < 0 )
		{
			for( int i=0; i<lines.Length; i++ )
			{
				// 終了コードがあったら抜ける
				if( lines[i] == "eof" )
				{
					break;
				}
				lineList.Add( lines[i] );
			}
		}
		else
		{
			for( int i=0; i<lines.Length; i++ )
			{
				// 終了コードがあったら抜ける
				if( lines[i] == "eof" )
				{
					break;
				}

				// 文字列をカンマ区切りで分割
				string[] cells = lines[i].Split( ',' );
				// The third column holds the tab number. int.Parse throws on a non-numeric or
				// missing cell.
				int tab = int.Parse( cells[ParamConst.DATA_PARAM_TYPE] );
				if( tab != tabSelectIndex )
				{
					continue;
				}
				
				lineList.Add( lines[i] );
			}
		}
		
		// データの表示
		int height = lineList.Count / 5;
		if( (lineList.Count % 5) != 0)
		{
			height++;
		}
		
		int j = 0;
		iconList.Clear();
		for( int h=0; h<height; h++ )
		{
			// データ行の生成
			GameObject base_object = Instantiate( Resources.Load("Prefabs/DataLine") ) as GameObject;
			base_object.name = "Line_" + h;
			base_object.transform.parent = baseList.transform;
			base_object.transform.localPosition = new Vector3( 0.0f, -1.1f * h, 0.0f );

			// データ行にデータを1個ずつ入れていく
			for( int w=0; w<5; w++ )
			{
				// Slots are found by the names Icon_0 to Icon_4. A slot without a ButtonObject is
				// skipped and not added to iconList.
				Transform trans = base_object.transform.Find( "Icon_" + w );
				ButtonObject bo = trans.GetComponent<ButtonObject>();
				if( bo == null )
				{
					continue;
				}

				bo.ButtonInit( scrollListCameraIndex, touchManager, soundManager );
				touchManager.AddCollider2d( scrollListCameraIndex, bo.GetCollider() );

				iconList.Add( bo );

				DataIcon di = trans.GetComponent<DataIcon>();
				
				// データが不足していたら、なし用の画像と背景をセット
				if( j < lineList.Count )
				{
					di.SetParam( lineList[j] );
					j++;
				}
				else
				{
					di.SetNoItems();
				}
			}
		}
		
		// 解放率表示
		if( isInit )
		{
			GetReleaseRate();
		}
		
		// カメラ、スクロールバー設定
		SetScrollItem( isInit );
		isInit = false;
		
		// 背景サイズ変更
		dataListLine.SetLine( iconList.Count );

		// 不要になったアセットを破棄
		Resources.UnloadAsset( csv );
		Resources.UnloadUnusedAssets();
		
		// 状態変更
		state = DATA_STATE.SELECT;
	}
	
	/// <summary>
	/// Counts unlocked icons until the first negative ID; i ends at that filler's index, or at the
	/// list length if there is none. With 7 of 12 unlocked the rate is 7/12 → 58.
	/// </summary>
	void GetReleaseRate()
	{
		int i = 0;
		int num = 0;
		for( i=0; i<iconList.Count; i++ )
		{
			DataIcon component = iconList[i].GetComponent<DataIcon>();
			if( component.IsRelease() )
			{
				num++;
			}
			
			if( component.GetID() < 0 )
			{
				break;
			}
		}
		
		float rate = (float)num / (float)i;
		rateObject.Set( Mathf.FloorToInt( rate * 100.0f ) );
	}

	/// <summary>
	/// Returns the cached set for a path already loaded, so duplicate paths share one array.
	/// Otherwise it loads every sprite at the path. An empty result is logged, not cached, and
	/// returns false with _sprites null, so the next call tries to load again.
	/// </summary>
	public bool GetSprites( string _filePath, out Sprite[] _sprites )
	{
		_sprites = null;
		// 読み込み済みの画像がないかリストを見て確認する
		foreach( IconTextureData i in iconTextureList )
		{
			if( i.filePath != _filePath )
			{
				continue;
			}

			_sprites = i.spriteList;
			return true;
		}

		// 新しい画像を読み込む
		IconTextureData data = new IconTextureData();
		data.filePath = _filePath;
		data.spriteList = Resources.LoadAll<Sprite>( _filePath );

		if( data.spriteList == null || data.spriteList.Length <= 0 )
		{
			Debug.LogError( "None Texture : " + _filePath );
			return false;
		}

		iconTextureList.Add( data );
		_sprites = data.spriteList;

		return true;
	}

	/// <summary>
	/// Drops the cached references before UnloadUnusedAssets so the textures can be freed.
	/// </summary>
	public void ClearIconSpriteList()
	{
		iconTextureList.Clear();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// When the review dialog ends, restores all touch cameras and returns to SELECT.
	/// </summary>
	void DialogReview()
	{
		if( dialogReview.GetState() == DIALOG_STATE.CLOSE_WAIT )
		{
			dialogReview.EndDialog();
			return;
		}
		
		if( dialogReview.GetState() == DIALOG_STATE.END )
		{
			touchManager.UseCameraAll();
			dialogReview.SetActive( false );

			state = DATA_STATE.SELECT;
			return;
		}
	}

	/// <summary>
	/// Sets the same tutorial flag 10 as the list tutorial, and returns to the page with touch
	/// limited to its camera.
	/// </summary>
	void DialogSnsTutorial()
	{
		if( dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT )
		{
			UserDataManager.SetTutorialFlag( SaveParamConst.TUTORIAL_DATA, true );

			dialogTutorial.EndDialog();
			return;
		}
		
		if( dialogTutorial.GetState() == DIALOG_STATE.END )
		{
			touchManager.UseCameraIndexOnly( dataCameraIndex );
			dialogTutorial.SetActive( false );

			state = DATA_STATE.DATA;
			return;
		}
	}
}
