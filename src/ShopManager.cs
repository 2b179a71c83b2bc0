/*
 * Runs the shop screen as a per-frame state machine. Init registers each ButtonObject child of
 * listBase under the shop camera, builds the scroll range, and marks items sellable or sold out.
 * It then opens the tutorial or enters SELECT. A tap on a sellable item opens the buy
 * confirmation, and DialogBuy either charges the price, halved while cheat 6 is on, or offers the
 * PointShop scene when money is short. After each dialog ends, SellOutCheck refreshes availability
 * before SELECT resumes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ショップ管理
/// </summary>
public class ShopManager : MonoBehaviour {
	/// <summary>
	/// Every state other than INIT relies on managers and lists that only Init fills, so the value
	/// must begin as INIT.
	/// </summary>
	[SerializeField]
	SHOP_STATE state;

	// リストベース
	[SerializeField] GameObject listBase;

	// スクロールバー
	[SerializeField] GameObject scrollBar;

	// 購入確認ダイアログ
	[SerializeField] DialogYesNo dialogBuyCheck;

	// ポイントショップ移動確認ダイアログ
	[SerializeField] DialogYesNo dialogMovePointShop;

	// 結果文字ダイアログ
	[SerializeField] DialogOneButton dialogResult;

	// チュートリアルダイアログ
	[SerializeField] DialogTutorial dialogTutorial;

	// フェードマネージャー
	FadeManager fadeManager;

	// タッチマネージャー
	TouchManager touchManager;

	// サウンドマネージャー
	SoundManager soundManager;

	// 共通UIマネージャー
	CommonUIManager commonUIManager;

	// ショップカメラ
	Camera shopCamera;

	// アイテムリスト
	List<ShopItemObject> itemList = new List<ShopItemObject>();

	// ショップカメラインデックス
	int shopCameraIndex = -1;

	// スクロールアイテムリスト
	ScrollItemList scrollItemList;

	// アイテムデータビュー
	[SerializeField] ShopItemDataView shopItemDataView;

	// 結果表示テキスト
	[SerializeField] TextMesh resultText;

	// BGM
	[SerializeField] AudioClip bgm;

	// 選択SE
	[SerializeField] AudioClip selectSE;

	// 購入不可SE
	[SerializeField] AudioClip notBuySe;

	//　選択したアイテムの番号
	int selectItemIndex = -1;

	// BGMインデックス
	int bgmIndex = -1;
	int selectSeIndex = -1;
	int notBuyseIndex = -1;

	/// <summary>
	/// チート表示
	/// </summary>
	[SerializeField] GameObject cheatViewObject;

	/// <summary>
	/// 現在の状態を取得
	/// </summary>
	/// <returns></returns>
	public SHOP_STATE Getstate()
	{
		return state;
	}


	// Use this for initialization
	void Awake () {
		// Each dialog is hidden before the first frame; a state opens it when needed.
		if(dialogBuyCheck!=null)
		{
			dialogBuyCheck.SetActive(false);
		}
		if (dialogMovePointShop != null)
		{
			dialogMovePointShop.SetActive(false);
		}
		if (dialogResult != null)
		{
			dialogResult.SetActive(false);
		}
		if (dialogTutorial != null)
		{
			dialogTutorial.SetActive(false);
		}

		CommonProcess.CheckCommonObject();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// SCENE_MOVE, set when leaving for the point shop, has no case here, so the manager stops
		// acting once that fade starts.
		switch(state)
		{
			case SHOP_STATE.INIT:
				Init();
				break;
			case SHOP_STATE.SELECT:
				Select();
				break;
			case SHOP_STATE.DIALOG_BUY:
				DialogBuy();
				break;
			case SHOP_STATE.DIALOG_MOVE_POINT_SHOP:
				DialogMovePointShop();
				break;
			case SHOP_STATE.RESULT:
				Result();
				break;
			case SHOP_STATE.TUTORIAL:
				DialogTutorial();
				break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Init()
	{
		GameObject obj = GameObject.Find("FadeManager");
		fadeManager = obj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();

		// The shop camera is the Camera on this same GameObject; its index keys the taps and
		// colliders of every list item.
		shopCamera = this.gameObject.GetComponent<Camera>();
		shopCameraIndex = touchManager.AddCamera(shopCamera);

		obj = GameObject.Find("CommonUI");
		commonUIManager = obj.GetComponent<CommonUIManager>();

		// Only children of listBase with a ButtonObject are registered and kept, in child order;
		// the last one kept sets how far the list can scroll.
		foreach (Transform transform in listBase.transform)
		{
			if (transform == null)
			{
				continue;
			}
			ButtonObject buttonObject = transform.GetComponent<ButtonObject>();
			if (buttonObject == null)
			{
				continue;
			}
			buttonObject.ButtonInit(shopCameraIndex, touchManager, soundManager);
			touchManager.AddCollider2d(shopCameraIndex, buttonObject.GetCollider());
			ShopItemObject item = transform.GetComponent<ShopItemObject>();
			itemList.Add(item);
		}
		// スクロールリスト設定
		SetScrollList();
		// Runs once the list is built, so items already at their stock limit show as sold out from
		// the start.
		SellOutCheck();

		bgmIndex = soundManager.AddBGM(bgm);
		selectSeIndex = soundManager.AddSE(selectSE);
		notBuyseIndex = soundManager.AddSE(notBuySe);
		// The cheat view stays visible only while cheat 6 is on, the same flag that halves prices
		// in DialogBuy.
		if (UserDataManager.GetCheat(6) == false)
		{
			cheatViewObject.SetActive(false);
		}

		soundManager.PlayBGM(bgmIndex);

		// On the first visit tutorial flag 6 is unset, so the tutorial dialog opens with argument
		// 7 and DialogTutorial sets the flag when it closes.
		if (UserDataManager.GetTutorialFlag(SaveParamConst.TUTORIAL_SHOP) == false)
		{
			dialogTutorial.SetActive(true);
			dialogTutorial.startDialog(fadeManager, 7);
			state = SHOP_STATE.TUTORIAL;
		}
		else
		{
			state = SHOP_STATE.SELECT;
		}
	}

	/// <summary>
	/// スクロール用のカメラのViewPort設定
	/// </summary>
	/// <param name="_height"></param>
	void SetScrollCameraViewPortSize(float _height)
	{
		// Places the viewport below the top ad and top UI with a 10-pixel gap. With Screen.height
		// 1920, a top ad of 100, top UI of 150 and _height 400, viewHeight is 1260/1920 = 0.65625.
		// viewY is 400/1920 ≈ 0.208.
		float viewY = _height / Screen.height;
		Rect rect = fadeManager.GetTopAdBack().GetAdBackScreenRect();
		float viewHeight = Screen.height - rect.height - commonUIManager.GetTopUIHeight() - _height - 10;
		viewHeight /= Screen.height;
		
		scrollItemList.SetCameraSize(viewY, viewHeight);
	}

	// スクロールアイテムリスト設定
	/// <summary>
	/// スクロールリスト設定
	/// </summary>
	void SetScrollList()
	{
		// リストの縦幅
		float maxPos = 0.0f;
		float minPos = 0.0f;

		// バーの縦幅
		float minSbarR = 0.0f;
		float maxSbarR = 0.0f;

		// Adphoneの大きさを縦幅に使う
		Rect rect =fadeManager.GetBottomAdBack().GetAdBackScreenRect();

		// UIの大きさを取得
		float heightSize = commonUIManager.GetBottomUIHeight();

		// The viewport height is the bottom ad height plus twice the bottom UI height, and the
		// same pixel value fixes the top of the list below.
		scrollItemList = new ScrollItemList();
		scrollItemList.SetCamera(shopCamera);

		// カメラのサイズ設定
		SetScrollCameraViewPortSize(rect.height + heightSize*2);

		// リストの位置
		Vector3 screenPos = new Vector3(0, (Screen.height / 2) + (shopCamera.pixelHeight / 2f));
		Vector3 worldPos = shopCamera.ScreenToWorldPoint(screenPos);

		// 最終位置
		minPos = worldPos.y - 0.3f;
		// minPos is 0.3 below the world y of the camera's upper edge point, and the bar's lower
		// limit lies 0.2 above minPos.
		minSbarR = minPos + 0.2f;

		// 先頭位置
		screenPos = new Vector3(0, (rect.height + heightSize*2));
		worldPos = shopCamera.ScreenToWorldPoint(screenPos);
		// The last entry in itemList fixes the scroll depth: maxPos = top world y - (lastItem.y -
		// 0.7), so an item at y -8 gives top + 8.7.
		Vector3 lastItemPos = itemList[itemList.Count - 1].transform.localPosition;
		maxPos = worldPos.y - (lastItemPos.y - 0.7f);
		maxSbarR = worldPos.y + 0.5f;

		scrollItemList.SetListBase(listBase);
		scrollItemList.SetScrollMaxMin(maxPos, minPos);
		scrollItemList.SetScrollBar(scrollBar, minSbarR, maxSbarR);
		scrollItemList.SetTouchManager(touchManager);
		scrollItemList.Init();
	}

	/// <summary>
	/// 選択
	/// </summary>
	void Select()
	{
		InputData inputData = touchManager.GetInputData();
		// Touches outside the shop camera only drive scrolling, which is allowed only while the
		// common UI is in its MAIN state.
		if (! touchManager.IsCameraContains(shopCameraIndex, inputData.nowPosition))
		{
			scrollItemList.Scroll(commonUIManager.GetState()==COMMON_UI_STATE.MAIN);
			return;
		}

		// A purchase is considered only when a touch ends and the list is not moving.
		if (inputData.phase == TouchPhase.Ended)
		{
			if (scrollItemList.IsMove() == false)
			{
				for (int i = 0; i < itemList.Count; i++)
				{
					if (inputData.tap[shopCameraIndex] == itemList[i].gameObject)
					{
						// Stores the item's own index rather than its list position, because
						// DialogBuy looks up the item's parameters and stock by that index.
						selectItemIndex = itemList[i].GetItemIndex();

						// A sold-out item plays the refusal sound and clears the selection without
						// changing state.
						if (itemList[i].IsSell())
						{
							soundManager.PlaySE(selectSeIndex);
							dialogBuyCheck.SetActive(true);
							dialogBuyCheck.startDialog(fadeManager);
							string[] param;
							if (CommonProcess.GetItemParams(selectItemIndex, out param) == false)
							{
								return;
							}
							shopItemDataView.SetParam(param);
							shopItemDataView.SetItemStock(UserDataManager.GetItemStock(selectItemIndex));
							state = SHOP_STATE.DIALOG_BUY;
						}
						else
						{
							soundManager.PlaySE(notBuyseIndex);
							selectItemIndex = -1;
						}
						return;
					}
				}
			}
		}

		// スクロールリスト動作
		scrollItemList.Scroll(commonUIManager.GetState()==COMMON_UI_STATE.MAIN);
	}

	/// <summary>
	/// ダイアログ(購入確認)
	/// </summary>
	void DialogBuy()
	{
		if( dialogBuyCheck.GetState() == DIALOG_STATE.CLOSE_WAIT)
		{
			if(dialogBuyCheck.GetResultState()==DIALOG_STATE.RESULT_1)
			{
				string[] param;
				CommonProcess.GetItemParams(selectItemIndex, out param);
				// param[1] is the price; while cheat 6 is on, integer division halves it rounding
				// down, so 151 becomes 75.
				int price = int.Parse(param[ParamConst.ITEM_PARAM_PRICE]);
				if (UserDataManager.GetCheat(6) == true)
				{
					price /= 2;
				}
				// When money falls short, the point shop prompt becomes the state; otherwise one
				// unit is added to stock and the price is deducted.
				if (UserDataManager.GetMoney() < price)
				{
					soundManager.PlaySE(selectSeIndex);
					dialogMovePointShop.SetActive(true);
					dialogMovePointShop.startDialog(fadeManager);
					state = SHOP_STATE.DIALOG_MOVE_POINT_SHOP;
				}
				else
				{
					UserDataManager.AddItemStock(selectItemIndex, 1);
					UserDataManager.AddNowMoney(-price);
				}
			}
			// EndDialog runs for either answer; when the state is still DIALOG_BUY, later frames
			// wait for the dialog to end, then refresh availability and return to SELECT.
			dialogBuyCheck.EndDialog();
			return;
		}
		// ダイアログ終了
		if(dialogBuyCheck.GetState()==DIALOG_STATE.RESULT_1)
		{
			SellOutCheck();
			dialogBuyCheck.SetActive(false);
			touchManager.UseCameraAll();
			state = SHOP_STATE.SELECT;
			return;
		}
		// ダイアログ終了
		if (dialogBuyCheck.GetState() == DIALOG_STATE.END)
		{
			SellOutCheck();
			dialogBuyCheck.SetActive(false);
			touchManager.UseCameraAll();
			state = SHOP_STATE.SELECT;
			return;
		}
	}

	/// <summary>
	/// ダイアログ(ポイントショップ移動確認)
	/// </summary>
	void DialogMovePointShop()
	{
		if( dialogMovePointShop.GetState() == DIALOG_STATE.CLOSE_WAIT)
		{
			dialogMovePointShop.EndDialog();
			return;
		}
		// RESULT_1 starts the fade to the PointShop scene instead of returning to SELECT.
		if (dialogMovePointShop.GetState() == DIALOG_STATE.RESULT_1)
		{
			fadeManager.PlayFadeAnima(new string[] { "PointShop" });
			state = SHOP_STATE.SCENE_MOVE;
			return;
		}
		// ダイアログ終了
		if (dialogMovePointShop.GetState() == DIALOG_STATE.END)
		{
			SellOutCheck();
			dialogMovePointShop.SetActive(false);
			touchManager.UseCameraAll();
			state = SHOP_STATE.SELECT;
			return;
		}
	}

	/// <summary>
	/// 結果ダイアログを出す
	/// </summary>
	/// <param name="_str"></param>
	void StartDialogResult(string _str)
	{
		dialogResult.SetActive(true);
		resultText.text = _str;
		dialogResult.startDialog(fadeManager);
		state = SHOP_STATE.RESULT;
	}

	/// <summary>
	/// 結果
	/// </summary>
	void Result()
	{
		// Returns to SELECT once the result dialog ends, refreshing availability first.
		if( dialogResult.GetState() == DIALOG_STATE.END)
		{
			SellOutCheck();
			touchManager.UseCameraAll();
			state = SHOP_STATE.SELECT;
		}
	}

	/// <summary>
	/// 売り切れチェック
	/// </summary>
	public void SellOutCheck()
	{
		// An item stays sellable only if one more unit fits in stock, so buying the last allowed
		// unit marks it sold out on the next check.
		UserDataManager.LoadItemStock();
		for(int i=0;i<itemList.Count;i++)
		{
			if (UserDataManager.isAddItemStock(itemList[i].GetItemIndex(),1))
			{
				itemList[i].Sell();
			}
			else
			{
				itemList[i].SellOut();
			}
		}
	}

	/// <summary>
	/// チュートリアルダイアログ
	/// </summary>
	void DialogTutorial()
	{
		if (dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT)
		{
			// The flag is saved at CLOSE_WAIT so the tutorial does not open again on later visits.
			UserDataManager.SetTutorialFlag(SaveParamConst.TUTORIAL_SHOP, true);
			dialogTutorial.EndDialog();
			return;
		}
		if (dialogTutorial.GetState() == DIALOG_STATE.END)
		{
			touchManager.UseCameraAll();
			dialogTutorial.SetActive(false);
			state = SHOP_STATE.SELECT;
			return;
		}
	}
}
