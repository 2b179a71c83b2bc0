/*
 * Runs a shop screen as a per-frame state machine: Update calls one handler for the current state,
 * and each handler moves to the next state by assigning it. Init wires cameras, buttons, a scroll
 * list and sounds, then picks the first interactive state from the tutorial flag and listType. The
 * selection handlers turn a released tap on an item into a confirmation dialog. Confirming leads
 * to CONNECTING, which starts a payment or a restore through PurchaseManager and then parks in
 * PURCHASE_WAITING. The purchase listener callbacks fill reflectQueueForPurchase and switch to
 * PURCHASE_REFLECTING, where the next Update grants points or marks items owned, then returns to
 * backStateToAfterPurchase or to the state saved before a restore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The lowercase on* methods at the end are the IPurchaseEventListener side and may run off the
/// main thread. Everything else runs from Unity's Update loop.
/// </summary>
public class PointShopManager : PurchaseLibMonoBehaviour, IPurchaseEventListener
{
    /// <summary>
    /// POINT gives a two-tab layout with pointListBase, strangListBase and the two tab buttons.
    /// COLLECT uses itemListBase alone. Init deactivates the roots and buttons the layout does not
    /// use and sets them to null, and later code tests those fields for null to tell which layout
    /// is active.
    /// </summary>
    [SerializeField]
    private LIST_TYPE listType;
    [SerializeField]
    private POINT_SHOP_STATE state;
    /// <summary>
    /// Target for a transitional step. The tab slide animations assign state = nextState when they
    /// finish, and ButtonTap points it at ATTENTION_POP when the attention dialog must show after
    /// the slide.
    /// </summary>
    private POINT_SHOP_STATE nextState;
    /// <summary>
    /// Snapshot of the state that was active when the restore button was tapped. PurchaseReflecting
    /// and ResultRestore go back to it once a restore completes.
    /// </summary>
    private POINT_SHOP_STATE resultRestoreNextState;
    [SerializeField]
    private GameObject itemListBase;
    [SerializeField]
    private GameObject pointListBase;
    [SerializeField]
    private GameObject strangListBase;
    [SerializeField]
    private GameObject scrollBar;
    [SerializeField]
    private DialogYesNo dialogBuyCheck;
    [SerializeField]
    private DialogOneButton dialogAttention;
    [SerializeField]
    private DialogTutorial dialogTutorial;
    [SerializeField]
    private ButtonObject buttonPoint;
    [SerializeField]
    private ButtonObject buttonStrang;
    [SerializeField]
    private ButtonObject buttonRestore;

    /// <summary>
    /// These references are looked up in Init rather than Awake, so they stay null until the first
    /// Update has run in INIT state.
    /// </summary>
    private FadeManager fadeManager;
    private TouchManager touchManager;
    private SoundManager soundManager;
    private CommonUIManager commonUIManager;
    private Camera shopCamera;
    [SerializeField]
    private Camera uiCamera;

    /// <summary>
    /// SetScrollList replaces this with a new instance on every call. Init calls it only for
    /// whichever list root survived the listType check, so a single instance drives scrolling.
    /// </summary>
    private ScrollItemList scrollItemList;

    /// <summary>
    /// Filled in child order by the *Setting methods. Positions in these lists are used only for
    /// iteration; which item a button is comes from GetItemIndex on its attached component.
    /// </summary>
    private List<ButtonObject> itemList = new List<ButtonObject>();
    private List<ButtonObject> pointItemList = new List<ButtonObject>();
    private List<ButtonObject> strangItemList = new List<ButtonObject>();
    /// <summary>
    /// Both stay -1 until Init registers the cameras with touchManager. They then index input.tap
    /// to find what was tapped through each camera.
    /// </summary>
    private int shopCameraIndex = -1;
    private int uiCameraIndex = -1;
    /// <summary>
    /// Handles returned by soundManager in Init, used for the BGM and for the select and refusal
    /// sound effects.
    /// </summary>
    private int bgmIndex = -1;
    private int selectSeIndex = -1;
    private int notBuyseIndex = -1;

    /// <summary>
    /// Set by the selection handlers and cleared at the end of PurchaseReflecting. DialogBuy picks
    /// the result state from whichever one is non-null, and the RESULT_POINT and RESULT_STRANG
    /// cases in Update read the item index from them.
    /// </summary>
    private PointItemObject selectPointItem;
    private CheatItemObject selectCheatItem;
    [SerializeField]
    private PointShopItemDataView pointShopItemDataView;

    [SerializeField]
    private GameObject ConnectingObject;
    /// <summary>
    /// Set three seconds ahead each time CONNECTING is entered.
    /// </summary>
    private DateTime endConnectTime;

    [SerializeField]
    private AudioClip bgm;
    [SerializeField]
    private AudioClip selectSE;
    [SerializeField]
    private AudioClip notBuySe;

    /// <summary>
    /// 課金アイテム
    /// </summary>
    private PurchaseItemObjectBase purchaseItem;

    /// <summary>
    /// 改修購入アイテム通知スレッド排他用
    /// </summary>
    private List<ItemObjectInfo> reflectQueueForPurchase = new List<ItemObjectInfo>();

    /// <summary>
    /// 処理完了後に戻る先になる画面
    /// </summary>
    private POINT_SHOP_STATE backStateToAfterPurchase = POINT_SHOP_STATE.SELECT_POINT;

    /// <summary>
    /// 復元処理実行中は true
    /// </summary>
    private bool restoring = false;

    /// <summary>
    /// Lets other components read the current state without being able to change it.
    /// </summary>
    public POINT_SHOP_STATE Getstate()
    {
        return state;
    }

    /// <summary>
    /// Runs before the first Update. PurchaseManager is initialised and this object is registered
    /// with it before any payment can start. All dialogs and the connecting indicator are hidden so
    /// they appear only when a state handler opens them.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        CommonProcess.CheckCommonObject();

        PurchaseManager.init();
        PurchaseManager.registerGameObjectForPurchase(gameObject);

        // ダイアログの表示を消す
        if (dialogBuyCheck != null)
        {
            dialogBuyCheck.SetActive(false);
        }
        if (dialogAttention != null)
        {
            dialogAttention.SetActive(false);
        }
        if (dialogTutorial != null)
        {
            dialogTutorial.SetActive(false);
        }
        if(ConnectingObject != null)
        {
            ConnectingObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start () {
	}

    // Update is called once per frame
    void Update()
    {
        // Exactly one handler runs per frame. A handler that changes state takes effect on the
        // next frame. The RESULT_POINT and RESULT_STRANG cases read the selected item, so it must
        // be set before either state is entered. State values with no case here do nothing.
        switch (state)
        {
            case POINT_SHOP_STATE.INIT:
                this.Init();
                break;
            case POINT_SHOP_STATE.SELECT:
                this.Select();
                break;
            case POINT_SHOP_STATE.SELECT_POINT:
                this.SelectPoint();
                break;
            case POINT_SHOP_STATE.SELECT_STRANG:
                this.SelectStrang();
                break;
            case POINT_SHOP_STATE.DIALOG_BUY:
                this.DialogBuy();
                break;
			case POINT_SHOP_STATE.DIALOG_BUY_POINT:
				this.DialogBuyPoint();
				break;
			case POINT_SHOP_STATE.DIALOG_BUY_STRANG:
				this.DialogBuyStrang();
				break;
            case POINT_SHOP_STATE.CHANGE_STRANG:
                this.ChangeStrang();
                break;
            case POINT_SHOP_STATE.CHANGE_POINT:
                this.ChangePoint();
                break;
            case POINT_SHOP_STATE.CONNECTING:
                this.Connecting();
                break;
            case POINT_SHOP_STATE.ATTENTION_POP:
                this.Attention();
                break;
            case POINT_SHOP_STATE.PURCHASE_WAITING:
                this.PurchaseWaiting();
                break;
            case POINT_SHOP_STATE.PURCHASE_REFLECTING:
                this.PurchaseReflecting();
                break;
            case POINT_SHOP_STATE.RESULT_POINT:
                this.ResultPoint(selectPointItem.GetItemIndex());
                break;
            case POINT_SHOP_STATE.RESULT_STRANG:
                this.ResultStrang(selectCheatItem.GetItemIndex());
                break;
            case POINT_SHOP_STATE.RESULT_RESTROE:
                this.ResultRestore();
                break;
            case POINT_SHOP_STATE.TUTORIAL:
                DialogTutorial();
                break;


        }
    }

    /// <summary>
    /// Needs scene objects named "FadeManager" and "CommonUI", and a Camera on this GameObject. The
    /// shop camera is registered first so the *Setting methods can attach item colliders to
    /// shopCameraIndex. The UI camera is registered afterwards for the tab and restore buttons.
    /// </summary>
    private void Init()
    {
        GameObject fadeManagerObj = GameObject.Find("FadeManager");
        fadeManager = fadeManagerObj.GetComponent<FadeManager>();
        // The touch and sound managers come from FadeManager, so every registration below goes
        // through the same instances that FadeManager holds.
        touchManager = fadeManager.GetTouchManager();
        soundManager = fadeManager.GetSoundManager();
        shopCamera = gameObject.GetComponent<Camera>();
        shopCameraIndex = touchManager.AddCamera(shopCamera);

        GameObject commonUIObj = GameObject.Find("CommonUI");
        commonUIManager = commonUIObj.GetComponent<CommonUIManager>();

        // リスト情報を取得
        if (listType == LIST_TYPE.POINT)
        {
            itemListBase.SetActive(false);
            itemListBase = null;
        }
        else
        {
            pointListBase.SetActive(false);
            pointListBase = null;
            strangListBase.SetActive(false);
            strangListBase = null;
            buttonPoint.SetActive(false);
            buttonPoint = null;
            buttonStrang.SetActive(false);
            buttonStrang = null;
            // In the COLLECT layout, finished purchases return to the combined list instead of a
            // tab.
            this.backStateToAfterPurchase = POINT_SHOP_STATE.SELECT;
        }
        // 奇想天外カード情報を初期化

        this.ItemSetting();

        this.PointItemSetting();

        this.StrangItemSetting();

        // UIカメラを設定.
        uiCameraIndex = touchManager.AddCamera(uiCamera);
        if (buttonPoint != null)
        {
            // ポイントボタンの初期化.
            touchManager.AddCollider2ds(uiCameraIndex, new Collider2D[]{ buttonPoint.GetCollider() });
            buttonPoint.ButtonInit(uiCameraIndex, touchManager, soundManager);
        }
        if (buttonStrang != null)
        {
            // 奇想天外ボタンの初期化.
            touchManager.AddCollider2ds(uiCameraIndex, new Collider2D[]{ buttonStrang.GetCollider() });
            buttonStrang.ButtonInit(uiCameraIndex, touchManager, soundManager);
        }
        // リストアボタンの初期化.
        touchManager.AddCollider2ds(uiCameraIndex, new Collider2D[]{ buttonRestore.GetCollider() });
        buttonRestore.ButtonInit(uiCameraIndex, touchManager, soundManager);

        // Only one of itemListBase and pointListBase is still set, so exactly one scroll list is
        // built. The Strang list gets none, which is why SelectStrang never scrolls.
        if (itemListBase != null)
        {
            SetScrollList(itemListBase, itemList);
        }
        if (pointListBase != null)
        {
            SetScrollList(pointListBase, pointItemList);
        }
        // The POINT layout opens on the point tab, so its own tab button is hidden and only the
        // Strang tab button stays visible. ChangeStrangList and ChangePointList swap these two.
        if (buttonPoint != null)
        {
            buttonPoint.gameObject.SetActive(false);
        }

        bgmIndex = soundManager.AddBGM(bgm);
        selectSeIndex = soundManager.AddSE(selectSE);
        notBuyseIndex = soundManager.AddSE(notBuySe);

        soundManager.PlayBGM(bgmIndex);

        // The tutorial shows until DialogTutorial saves its flag. After that, COLLECT shows the
        // attention dialog only while FadeManager's isPointShopPopView is false and sets it true
        // at once. POINT goes straight to the point tab.
        if (!UserDataManager.GetTutorialFlag(SaveParamConst.TUTORIAL_POINT_SHOP))
        {
            dialogTutorial.SetActive(true);
            dialogTutorial.startDialog(fadeManager, 8);
            state = POINT_SHOP_STATE.TUTORIAL;
        }
        else
        {
            // 情報ダイアログが呼ばれているか確認
            if (listType == LIST_TYPE.COLLECT)
            {
                if (!fadeManager.isPointShopPopView)
                {
                    fadeManager.isPointShopPopView = true;
                    dialogAttention.SetActive(true);
                    dialogAttention.startDialog(fadeManager);
                    state = POINT_SHOP_STATE.ATTENTION_POP;

                }
                else
                {
                    state = POINT_SHOP_STATE.SELECT;
                }
            }
            else
            {
                state = POINT_SHOP_STATE.SELECT_POINT;
            }
        }

    }

    /// <summary>
    /// Children without a ButtonObject are skipped. Point items have no ownership. Items carrying a
    /// CheatItemObject are flagged with SetNotUse when already owned, so Select plays the refusal
    /// sound for them.
    /// </summary>
    private void ItemSetting()
    {
        // ポイントショップで奇想天外タブの場合はスルー.
        if (listType != LIST_TYPE.COLLECT)
        {
            return;
        }

        foreach (Transform child in itemListBase.transform)
        {
            if (child == null)
            {
                continue;
            }
            ButtonObject buttonObj = child.GetComponent<ButtonObject>();
            if (buttonObj == null)
            {
                continue;
            }
            // Item buttons go on the shop camera, unlike the tab buttons, so taps on them appear
            // in input.tap at shopCameraIndex.
            buttonObj.ButtonInit(shopCameraIndex, touchManager, soundManager);

            CheatItemObject cheatItemObj = buttonObj.GetComponent<CheatItemObject>();
            if (cheatItemObj != null)
            {
                bool owned = UserDataManager.GetCheat(cheatItemObj.GetItemIndex());
                buttonObj.SetNotUse(owned);
            }

            touchManager.AddCollider2d(shopCameraIndex, buttonObj.GetCollider());

            itemList.Add(buttonObj);
        }
    }

    /// <summary>
    /// Registers every ButtonObject child of the point list on the shop camera. No ownership check
    /// is made, since these items can be bought repeatedly.
    /// </summary>
    private void PointItemSetting()
    {
        // ポイントショップで奇想天外タブの場合はスルー.
        if (listType != LIST_TYPE.POINT)
        {
            return;
        }

        foreach (Transform child in pointListBase.transform)
        {
            if (child == null)
            {
                continue;
            }
            ButtonObject buttonObj = child.GetComponent<ButtonObject>();
            if (buttonObj == null)
            {
                continue;
            }
            buttonObj.ButtonInit(shopCameraIndex, touchManager, soundManager);
            touchManager.AddCollider2d(shopCameraIndex, buttonObj.GetCollider());

            pointItemList.Add(buttonObj);
        }
    }

    /// <summary>
    /// Unlike ItemSetting, every ButtonObject child here must also carry a CheatItemObject, because
    /// its index is read without a null check. The list is hidden at the end because the point tab
    /// is shown first.
    /// </summary>
    private void StrangItemSetting()
    {
        // ポイントショップで奇想天外タブの場合はスルー.
        if (listType != LIST_TYPE.POINT)
        {
            return;
        }
        foreach (Transform child in strangListBase.transform)
        {
            if (child == null)
            {
                continue;
            }
            ButtonObject buttonObj = child.GetComponent<ButtonObject>();
            if (buttonObj == null)
            {
                continue;
            }
            buttonObj.ButtonInit(shopCameraIndex, touchManager, soundManager);

            CheatItemObject cheatItemObj = buttonObj.GetComponent<CheatItemObject>();
            bool owned = UserDataManager.GetCheat(cheatItemObj.GetItemIndex());
            buttonObj.SetNotUse(owned);

            touchManager.AddCollider2d(shopCameraIndex, buttonObj.GetCollider());

            strangItemList.Add(buttonObj);
        }
        strangListBase.SetActive(false);
    }

    /// <summary>
    /// Turns a pixel height into a viewport fraction and places the viewport bottom below the top
    /// ad band, the top UI and a 5-pixel margin on each side. Example: Screen.height 1920, ad band
    /// 150, top UI 200, _height 600 gives viewPortY = 1920 - 150 - 200 - 600 - 10 = 960, i.e. 0.5,
    /// and height = 600 / 1920 = 0.3125.
    /// </summary>
    private void SetScrollCameraViewPortSize(float _height)
    {
        float height = _height / Screen.height;

        Rect adBack = fadeManager.GetTopAdBack().GetAdBackScreenRect();
        float viewPortY = Screen.height - adBack.height - commonUIManager.GetTopUIHeight() - _height - (5f * 2f);
        viewPortY /= Screen.height;

        scrollItemList.SetCameraSize(height, viewPortY);
    }

    /// <summary>
    /// Builds the scroll controller for one list root. Scroll limits are world-space y positions
    /// derived from the camera, and the list's last button sets how far it can travel. _list must
    /// not be empty, because its last element is read.
    /// </summary>
    private void SetScrollList(GameObject _base, List<ButtonObject> _list)
    {
        float MovingMax = 0.0f;
        float MovingMin = 0.0f;
        float barMax = 0.0f;
        float barMin = 0.0f;

        Rect adBack = fadeManager.GetBottomAdBack().GetAdBackScreenRect();
        float uiHeight = commonUIManager.GetBottomUIHeight();

        // ポイント交換リスト
        float scrollListHeight = adBack.height + (uiHeight * 2f);

        scrollItemList = new ScrollItemList();
        scrollItemList.SetCamera(shopCamera);
        this.SetScrollCameraViewPortSize(scrollListHeight);

        // スクロール最小座標の初期化.
        float bottomY = (Screen.height / 2) + (shopCamera.pixelHeight / 2f);
        Vector3 bottomPos = shopCamera.ScreenToWorldPoint(new Vector3(0, bottomY, 0));
        // The lower limit sits 0.2 below that world point. The scroll bar's lower limit adds the
        // 0.2 back, so the bar starts exactly at the point.
        MovingMin = bottomPos.y - 0.2f;
        barMin = MovingMin + 0.2f;

        // スクロール最大座標の初期化.
        bottomPos = shopCamera.ScreenToWorldPoint(new Vector3(0, scrollListHeight, 0));
        Vector3 lastItemPos = _list[_list.Count - 1].transform.localPosition;
        // Measures how far the list must move for its last item, offset by 0.7, to reach the
        // bottom of the area. Example: bottomPos.y = -3 and last item y = -1 give -3 - (-1.7) =
        // -1.3. When the list is too short and this falls below MovingMin, the clamp collapses the
        // range to MovingMin.
        MovingMax = bottomPos.y - (lastItemPos.y - 0.7f);
        if (MovingMax < MovingMin)
        {
            MovingMax = MovingMin;
        }
        barMax = bottomPos.y + 0.5f;

        // スクロールに必要な情報の設定.
        scrollItemList.SetListBase(_base);
        scrollItemList.SetScrollMaxMin(MovingMax, MovingMin);
        scrollItemList.SetScrollBar(scrollBar, barMin, barMax);
        scrollItemList.SetTouchManager(touchManager);

        // 奇想天外リストの位置を、動的に決める
        if(strangListBase != null)
        {
            strangListBase.transform.localPosition += new Vector3(0, MovingMin, 0);
        }


        scrollItemList.Init();
    }

    /// <summary>
    /// Handler for the COLLECT list. ButtonTap runs first so tab and restore taps can change state.
    /// Input outside the shop camera only scrolls. A tap counts only on release and only while the
    /// list is not scrolling, so a drag that ends on an item does not open a dialog.
    /// </summary>
    private void Select()
    {
        InputData input = touchManager.GetInputData();
        this.ButtonTap(input);
        if (!touchManager.IsCameraContains(shopCameraIndex, input.nowPosition))
        {
            // 移動だけステータスバーの状態は無視
            scrollItemList.Scroll(commonUIManager.GetState() == COMMON_UI_STATE.MAIN);
            return;
        }
        // タップ判定.
        if (input.phase == TouchPhase.Ended
            && scrollItemList.IsMove() == false)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (input.tap[shopCameraIndex] != itemList[i].gameObject)
                {
                    continue;
                }
                //ネタバレ防止 2015/12/17
                if (itemList[i].IsNotUse())
                {
                    soundManager.PlaySE(notBuyseIndex);
                    return;
                }
                
				PurchaseItemObjectBase purchaseItemObj = itemList[i].GetComponent<PurchaseItemObjectBase>();
				if (purchaseItemObj == null)
				{
					// 本来ならバグ.
					return;
				}

                // The dialog is activated before SetPointParam or SetCheatParam fills it. Each
                // failure path deactivates it again.
                dialogBuyCheck.SetActive(true);
                
				// CONSUMABLE items are handled as PointItemObject. Any other purchase type is read
				// as CheatItemObject.
				if (purchaseItemObj.purchaseType == PurchaseItemObjectBase.PURCHASE_TYPE.CONSUMABLE)
                {
                    // ポイント購入.
                    selectPointItem = itemList[i].GetComponent<PointItemObject>();
					purchaseItem = selectPointItem;
                    if (selectPointItem == null)
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }
                    if (!pointShopItemDataView.SetPointParam(selectPointItem.GetItemIndex()))
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }
                }
                else
                {
                    // 奇想天外購入.
                    selectCheatItem = itemList[i].GetComponent<CheatItemObject>();
					purchaseItem = selectCheatItem;
                    if (selectCheatItem == null)
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }
                    if(!pointShopItemDataView.SetCheatParam(selectCheatItem.GetItemIndex()))
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }
                }

                if (selectPointItem == null && selectCheatItem == null)
                {
                    // 購入アイテムが無い。
                    return;
                }

                soundManager.PlaySE(selectSeIndex);

                // ここで購入ダイアログ.
                dialogBuyCheck.startDialog(fadeManager);
                // Cancelling returns to this list. DIALOG_BUY waits for the dialog's answer.
                nextState = POINT_SHOP_STATE.SELECT;
                state = POINT_SHOP_STATE.DIALOG_BUY;
                return;
            }
        }
        // Reached when no item was hit. Scrolling is allowed only while the common UI is in its
        // MAIN state.
        scrollItemList.Scroll(commonUIManager.GetState() == COMMON_UI_STATE.MAIN);
    }

    /// <summary>
    /// Same flow as Select for the point tab, without the owned check, since point items can be
    /// bought again.
    /// </summary>
    private void SelectPoint()
    {
        InputData input = touchManager.GetInputData();
        ButtonTap(input);
        if (!touchManager.IsCameraContains(shopCameraIndex, input.nowPosition))
        {
            // 移動だけステータスバーの状態は無視
            scrollItemList.Scroll(commonUIManager.GetState() == COMMON_UI_STATE.MAIN);
            return;
        }
        // ポイントアイテム選択
        if (input.phase == TouchPhase.Ended
         && scrollItemList.IsMove() == false)
        {
            for (int i = 0; i < pointItemList.Count; i++)
            {
                if (input.tap[shopCameraIndex] == pointItemList[i].gameObject)
                {
                    selectPointItem = pointItemList[i].GetComponent<PointItemObject>();
					purchaseItem = selectPointItem;
                    dialogBuyCheck.SetActive(true);
                    if (selectPointItem == null)
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }
                    if (!pointShopItemDataView.SetPointParam(selectPointItem.GetItemIndex()))
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }

                    soundManager.PlaySE(selectSeIndex);

                    // ここで購入ダイアログ.
                    dialogBuyCheck.startDialog(fadeManager);
                    nextState = POINT_SHOP_STATE.SELECT_POINT;
                    state = POINT_SHOP_STATE.DIALOG_BUY_POINT;
                    return;
                }
            }
        }
        scrollItemList.Scroll(commonUIManager.GetState() == COMMON_UI_STATE.MAIN);
    }

    /// <summary>
    /// The Strang tab skips the shop-camera bounds check and never scrolls. Owned items answer with
    /// the refusal sound.
    /// </summary>
    private void SelectStrang()
    {
        InputData input = touchManager.GetInputData();

        ButtonTap(input);
        // 奇想天外選択
        if (input.phase == TouchPhase.Ended)
        {
            for (int i = 0; i < strangItemList.Count; i++)
            {
                if (input.tap[shopCameraIndex] == strangItemList[i].gameObject)
                {
                    //ネタバレ防止 2015/12/17
                    if (strangItemList[i].IsNotUse())
                    {
                        soundManager.PlaySE(notBuyseIndex);
                        return;
                    }
                    
                    selectCheatItem = strangItemList[i].GetComponent<CheatItemObject>();
                    purchaseItem = selectCheatItem;
                    dialogBuyCheck.SetActive(true);
                    if (selectCheatItem == null)
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }
                    if (!pointShopItemDataView.SetCheatParam(selectCheatItem.GetItemIndex()))
                    {
                        dialogBuyCheck.SetActive(false);
                        // 本来ならバグ.
                        return;
                    }

                    soundManager.PlaySE(selectSeIndex);

                    // ここで購入ダイアログ.
                    dialogBuyCheck.startDialog(fadeManager);
                    nextState = POINT_SHOP_STATE.SELECT_STRANG;
                    state = POINT_SHOP_STATE.DIALOG_BUY_STRANG;
                    return;
                }
            }
        }
        // スクロールはタブによるスクロール禁止.
    }

    /// <summary>
    /// Acts only on release, checking the point tab, then the Strang tab, then restore, and
    /// returning after the first match. Tapping the tab that is already open does nothing.
    /// </summary>
    private void ButtonTap(InputData _input)
    {
        if (_input.phase != TouchPhase.Ended)
        {
            return;
        }
        if (buttonPoint != null && _input.tap[uiCameraIndex] == buttonPoint.gameObject)
        {
			if(state == POINT_SHOP_STATE.SELECT_POINT)
			{
				return;
			}

            nextState = POINT_SHOP_STATE.SELECT_POINT;
            // The point list is placed at x 8 so ChangePoint can slide it to 1.5. Both lists stay
            // active and the scroll bar is hidden while they move.
            pointListBase.transform.localPosition = new Vector3(8, pointListBase.transform.localPosition.y, 0);
            pointListBase.SetActive(true);
            scrollBar.SetActive(false);
            strangListBase.SetActive(true);
            if (buttonStrang != null)
            {
                buttonStrang.SetNonePush();
            }
            if (buttonPoint != null)
            {
                buttonPoint.SetNonePush();
            }
            state = POINT_SHOP_STATE.CHANGE_POINT;
            
            // 課金処理完了時の動作変更
            if (itemListBase != null)
            {
                this.backStateToAfterPurchase = POINT_SHOP_STATE.SELECT;
            }
            else
            {
                this.backStateToAfterPurchase = POINT_SHOP_STATE.SELECT_POINT;
            }
            // 既定処理から変更
            this.restoring = false;
            return;
        }
        if (buttonStrang != null && _input.tap[uiCameraIndex] == buttonStrang.gameObject)
        {
			if(state == POINT_SHOP_STATE.SELECT_STRANG)
			{
				return;
			}

            nextState = POINT_SHOP_STATE.SELECT_STRANG;
            strangListBase.transform.localPosition = new Vector3(8, strangListBase.transform.localPosition.y, 0);
            pointListBase.SetActive(true);
            scrollBar.SetActive(false);
            strangListBase.SetActive(true);
            if (buttonStrang != null)
            {
                buttonStrang.SetNonePush();
            }
            if (buttonPoint != null)
            {
                buttonPoint.SetNonePush();
            }

            // 情報ダイアログが呼ばれているか確認
            if (!fadeManager.isPointShopPopView)
            {
                fadeManager.isPointShopPopView = true;
                nextState = POINT_SHOP_STATE.ATTENTION_POP;
                dialogAttention.SetActive(true);
                dialogAttention.startDialog(fadeManager);
            }
            state = POINT_SHOP_STATE.CHANGE_STRANG;
            
            // 課金処理完了時の動作変更
            if (itemListBase != null)
            {
                this.backStateToAfterPurchase = POINT_SHOP_STATE.SELECT;
            }
            else
            {
                this.backStateToAfterPurchase = POINT_SHOP_STATE.SELECT_STRANG;
            }
            // 既定処理から変更
            this.restoring = false;
            return;
        }
        // Restore saves the current state, disables input on all cameras, empties the queue and
        // shows the connecting indicator. It then enters CONNECTING with restoring set, so
        // Connecting calls startRestore.
        if (_input.tap[uiCameraIndex] == buttonRestore.gameObject)
        {
            nextState = POINT_SHOP_STATE.RESULT_RESTROE;
            resultRestoreNextState = state;
            touchManager.NoneUseAllCamera();
            endConnectTime = DateTime.Now.AddSeconds(3);
            // 処理完了を反映する値を初期化
            this.reflectQueueForPurchase.Clear();
            ConnectingObject.SetActive(true);
            state = POINT_SHOP_STATE.CONNECTING;
            restoring = true;
            return;
        }
    }

    /// <summary>
    /// velo starts at zero each frame and is shared by both SmoothDamp calls. The first call's
    /// output velocity feeds the second, and the value tested is the velocity computed for the
    /// Strang list. With a 0.02 smoothing time most of the gap closes quickly. Once the x speed is
    /// under 0.5, ChangeStrangList snaps the lists into place.
    /// </summary>
    private void ChangeStrang()
    {
        Vector3 velo = Vector3.zero;
        pointListBase.transform.localPosition = Vector3.SmoothDamp(pointListBase.transform.localPosition, 
            new Vector3(8, pointListBase.transform.localPosition.y, 0), 
            ref velo, 0.02f);
        strangListBase.transform.localPosition = Vector3.SmoothDamp(strangListBase.transform.localPosition, 
            new Vector3(1.5f, strangListBase.transform.localPosition.y, 0), 
            ref velo, 0.02f);
        if (Mathf.Abs(velo.x) < 0.5f)
        {
            this.ChangeStrangList();
        }
    }

    /// <summary>
    /// Mirror of ChangeStrang: the Strang list slides out to x 8 and the point list slides in to
    /// 1.5, tested the same way on the second call's velocity.
    /// </summary>
    private void ChangePoint()
    {
        Vector3 velo = Vector3.zero;
        strangListBase.transform.localPosition = Vector3.SmoothDamp(strangListBase.transform.localPosition, new Vector3(8, strangListBase.transform.localPosition.y, 0), ref velo, 0.02f);
        pointListBase.transform.localPosition = Vector3.SmoothDamp(pointListBase.transform.localPosition, new Vector3(1.5f, pointListBase.transform.localPosition.y, 0), ref velo, 0.02f);
        if (Mathf.Abs(velo.x) < 0.5f)
        {
            this.ChangePointList();
        }
    }

    /// <summary>
    /// Finishes the switch to the Strang tab. It pins the list at x 1.5, hides the point list and
    /// the scroll bar, shows only the point tab button, then enters nextState.
    /// </summary>
    public void ChangeStrangList()
    {
        strangListBase.transform.localPosition = new Vector3(1.5f, strangListBase.transform.localPosition.y, 0);
        pointListBase.SetActive(false);
        scrollBar.SetActive(false);
        strangListBase.SetActive(true);

        if (buttonStrang != null) { 
            buttonStrang.gameObject.SetActive(false);
        }
        if (buttonPoint != null)
        {
            buttonPoint.gameObject.SetActive(true);
        }
        state = nextState;
    }

    /// <summary>
    /// Finishes the switch to the point tab. It pins the list, restores the scroll bar, hides the
    /// Strang list, shows only the Strang tab button, then enters nextState.
    /// </summary>
    public void ChangePointList()
    {
        pointListBase.transform.localPosition = new Vector3(1.5f, pointListBase.transform.localPosition.y, 0);
        pointListBase.SetActive(true);
        scrollBar.SetActive(true);
        strangListBase.SetActive(false);

        if (buttonStrang != null)
        {
            buttonStrang.gameObject.SetActive(true);
        }
        if (buttonPoint != null)
        {
            buttonPoint.gameObject.SetActive(false);
        }
        state = nextState;
    }

    /// <summary>
    /// RESULT_1 is the confirm answer. END is a cancel that re-enables input on every camera and
    /// returns to SELECT. Any other dialog state keeps waiting.
    /// </summary>
    private void DialogBuy()
    {
        if (dialogBuyCheck.GetState() == DIALOG_STATE.RESULT_1)
        {
            if (selectPointItem != null)
            {
                nextState = POINT_SHOP_STATE.RESULT_POINT;
            }
            if (selectCheatItem != null)
            {
                nextState = POINT_SHOP_STATE.RESULT_STRANG;
            }

            state = POINT_SHOP_STATE.CONNECTING;
            endConnectTime = DateTime.Now.AddSeconds(3);

            // 処理完了を反映する値を初期化
            this.reflectQueueForPurchase.Clear();

            // Touch input stays disabled until PurchaseReflecting re-enables it, so nothing can be
            // tapped while the store works.
            touchManager.NoneUseAllCamera();
            ConnectingObject.SetActive(true);


            return;
        }
        if (dialogBuyCheck.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            state = POINT_SHOP_STATE.SELECT;
            return;
        }
    }

    /// <summary>
    /// Point-tab version of DialogBuy. Confirming always targets RESULT_POINT, and cancelling
    /// returns to the point tab.
    /// </summary>
    private void DialogBuyPoint()
    {
        if (dialogBuyCheck.GetState() == DIALOG_STATE.RESULT_1)
        {
            nextState = POINT_SHOP_STATE.RESULT_POINT;
            state = POINT_SHOP_STATE.CONNECTING;
            endConnectTime = DateTime.Now.AddSeconds(3);
            // 処理完了を反映する値を初期化
            this.reflectQueueForPurchase.Clear();
            touchManager.NoneUseAllCamera();
            ConnectingObject.SetActive(true);
            return;
        }
        if (dialogBuyCheck.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            state = POINT_SHOP_STATE.SELECT_POINT;
            return;
        }
    }

    /// <summary>
    /// Strang-tab version of DialogBuy. Confirming always targets RESULT_STRANG, and cancelling
    /// returns to the Strang tab.
    /// </summary>
    private void DialogBuyStrang()
    {
        if (dialogBuyCheck.GetState() == DIALOG_STATE.RESULT_1)
        {
            nextState = POINT_SHOP_STATE.RESULT_STRANG;
            state = POINT_SHOP_STATE.CONNECTING;
            endConnectTime = DateTime.Now.AddSeconds(3);
            // 処理完了を反映する値を初期化
            this.reflectQueueForPurchase.Clear();
            touchManager.NoneUseAllCamera();
            ConnectingObject.SetActive(true);
            return;
        }
        if (dialogBuyCheck.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            state = POINT_SHOP_STATE.SELECT_STRANG;
            return;
        }
    }

    /// <summary>
    /// Closes the attention dialog in two steps: CLOSE_WAIT asks it to end, and END hides it. The
    /// next state is SELECT in the COLLECT layout, otherwise the Strang tab, which is the only
    /// place this dialog opens in the POINT layout.
    /// </summary>
    private void Attention()
    {
        if (dialogAttention.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            dialogAttention.EndDialog();
        }
        else if (dialogAttention.GetState() == DIALOG_STATE.END)
        {
            dialogAttention.SetActive(false);
            if (itemListBase != null)
            {
                state = POINT_SHOP_STATE.SELECT;
            }
            else
            {
                state = POINT_SHOP_STATE.SELECT_STRANG;
            }
        }
    }

    /// <summary>
    /// The tutorial flag is saved at CLOSE_WAIT, so it is stored before the dialog finishes
    /// closing. END then follows the same branching Init uses when the tutorial was already seen.
    /// </summary>
    private void DialogTutorial()
    {

        if (dialogTutorial.GetState() == DIALOG_STATE.CLOSE_WAIT)
        {
            UserDataManager.SetTutorialFlag(SaveParamConst.TUTORIAL_POINT_SHOP, true);
            dialogTutorial.EndDialog();
        }
        else if (dialogTutorial.GetState() == DIALOG_STATE.END)
        {
            touchManager.UseCameraAll();
            dialogTutorial.SetActive(false);
            // 情報ダイアログが呼ばれているか確認
            if (listType == LIST_TYPE.COLLECT)
            {
                if (!fadeManager.isPointShopPopView)
                {
                    fadeManager.isPointShopPopView = true;
                    dialogAttention.SetActive(true);
                    dialogAttention.startDialog(fadeManager);
                    state = POINT_SHOP_STATE.ATTENTION_POP;

                }
                else
                {
                    state = POINT_SHOP_STATE.SELECT;
                }
            }
            else
            {
                state = POINT_SHOP_STATE.SELECT_POINT;
            }
        }
    }

    /// <summary>
    /// Runs for a single frame. state is switched to PURCHASE_WAITING before calling
    /// PurchaseManager, so a callback that sets PURCHASE_REFLECTING during the call is not
    /// overwritten afterwards. The SKU is looked up from the selected item's index and its purchase
    /// type cast to int.
    /// </summary>
    private void Connecting()
    {
        if (this.restoring)
        {
            // 復元購入なら
            state = POINT_SHOP_STATE.PURCHASE_WAITING;
            PurchaseManager.startRestore();
        }
        else
        {
            // 買い切りアイテムかアプリ内通貨購入なら
            state = POINT_SHOP_STATE.PURCHASE_WAITING;
            var skuInfo = PurchaseManager.findSkuByIdAndType(this.purchaseItem.GetItemIndex(), (int)this.purchaseItem.purchaseType);
		    PurchaseManager.startPayment(skuInfo);
            // 選択している商品の情報は、不要なので、ここでクリア
            this.purchaseItem = null;
        }

    }

    /// <summary>
    /// Storeとの接続を待つ
    /// </summary>
    private void PurchaseWaiting()
    {
    }

    /// <summary>
    /// サーバーへの反映完了待ち
    /// </summary>
    private void PurchaseReflecting()
    {
        // Drains the results the listener callbacks queued. Entries with a negative index are
        // skipped. CONSUMABLE entries add points, and NOT_CONSUMABLE entries mark the item owned.
        // After a failure callback the queue is empty, so only the cleanup below runs. The queue
        // is emptied each time CONNECTING is entered.
        foreach (ItemObjectInfo info in this.reflectQueueForPurchase)
        {
            // アプリ内通貨なら
            if (info.index < 0)
            {
                continue;
            }
            // 買い切りアイテム、復元なら
            switch (info.type)
            {
                case PurchaseItemObjectBase.PURCHASE_TYPE.CONSUMABLE:
                    // ポイント
                    this.ResultPoint(info.index);
                    continue;
                case PurchaseItemObjectBase.PURCHASE_TYPE.NOT_CONSUMABLE:
                    // 奇想天外
                    this.ResultStrang(info.index);
                    continue;
                default:
                    continue;
            }
        }
        // Cleanup runs on every path: selections are cleared, input is re-enabled and the
        // indicator is hidden. A restore returns to its snapshot and clears the restoring flag; a
        // purchase returns to backStateToAfterPurchase.
        selectPointItem = null;
        selectCheatItem = null;
        touchManager.UseCameraAll();
        ConnectingObject.SetActive(false);
        // 復元中なら
        if(this.restoring)
        {
            this.state = this.resultRestoreNextState;
            this.restoring = false;
        }
        else
        {
            state = this.backStateToAfterPurchase;
        }
    }

    /// <summary>
    /// Looks up the item's parameter row and adds its point column to the current money.
    /// Int32.Parse throws a FormatException if that column is not numeric. If the lookup fails,
    /// nothing is added.
    /// </summary>
    private void ResultPoint(int itemIndex)
    {
        Debug.Log("ResultPoint index=" + itemIndex);
        Debug.Log("ResultPoint 0");
        string[] targetData = null;
        if (CommonProcess.GetPointItemParams(itemIndex, out targetData))
        {
            Debug.Log("ResultPoint 1");
            int addMoney = Int32.Parse(targetData[ParamConst.POINT_PARAM_POINT]);
            Debug.Log("ResultPoint 2");
            UserDataManager.AddNowMoney(addMoney);
        }
    }

    /// <summary>
    /// Ownership is stored whether or not the parameter lookup succeeds. The matching button in the
    /// active list is then flagged not usable, so later taps on it play the refusal sound.
    /// </summary>
    private void ResultStrang(int itemIndex)
    {
        Debug.Log("ResultStrang index=" + itemIndex);
        Debug.Log("ResultStrang 0");
        string[] targetData = null;
        if (CommonProcess.GetCheatItemParams(itemIndex, out targetData))
        {
            Debug.Log("ResultStrang 1");
        }
        Debug.Log("ResultStrang 2");
        UserDataManager.SetCheat(itemIndex, true);
        Debug.Log("ResultStrang 3");
        ButtonObject buttonObj = GetCheatItemButtonObject(itemIndex);
        Debug.Log("ResultStrang 4");
        buttonObj.SetNotUse(true);
    }

    /// <summary>
    /// Clears the owned flag for every cheat item in whichever list the layout uses, then returns
    /// to the state saved when restore was tapped.
    /// </summary>
    private void ResultRestore()
    {
        if (this.listType == LIST_TYPE.POINT)
        {
            foreach (ButtonObject item in this.strangItemList)
            {
                CheatItemObject itemInfo = item.GetComponent<CheatItemObject>();
                if (itemInfo == null)
                {
                    continue;
                }
                UserDataManager.SetCheat(itemInfo.GetItemIndex() , false);
            }
        }
        else if (this.listType == LIST_TYPE.COLLECT)
        {
            foreach (ButtonObject item in this.itemList)
            {
                CheatItemObject itemInfo = item.GetComponent<CheatItemObject>();
                if (itemInfo == null)
                {
                    continue;
                }
                UserDataManager.SetCheat(itemInfo.GetItemIndex() , false);
            }
        }
        state = this.resultRestoreNextState;
    }

    /// <summary>
    /// Linear search of the active layout's list for the first button whose CheatItemObject has the
    /// given index. Returns null when nothing matches.
    /// </summary>
    private ButtonObject GetCheatItemButtonObject(int _itemIndex)
    {
        Debug.Log("GetCheatItemButtonObject( " + _itemIndex + " ) listType = " + listType);
        if (this.listType == LIST_TYPE.POINT)
        {
            foreach (ButtonObject item in this.strangItemList)
            {
                CheatItemObject itemInfo = item.GetComponent<CheatItemObject>();
                if (itemInfo == null)
                {
                    continue;
                }
                if (itemInfo.GetItemIndex() == _itemIndex)
                {
                    return item;
                }
            }
        }
        else if (listType == LIST_TYPE.COLLECT)
        {
            foreach (ButtonObject item in itemList)
            {
                CheatItemObject itemInfo = item.GetComponent<CheatItemObject>();
                if (itemInfo == null)
                {
                    continue;
                }
                if (itemInfo.GetItemIndex() == _itemIndex)
                {
                    return item;
                }
            }
        }
        Debug.Log("result = null");
        return null;
    }


    // ここから下にはスレッドから呼ばれるメソッドが記述されている.
    // コンストラクタの実行スレッドとは別のスレッドから呼ばれる. 
    public void onPurchaseSetupFailed()
    {
        // Setup failure only sends the machine to PURCHASE_REFLECTING. With an empty queue that
        // step just restores input and the previous screen.
        Debug.Log("---- onPurchaseSetupFailed ----");

        state = POINT_SHOP_STATE.PURCHASE_REFLECTING;
    }

    public void onPurchaseFailed(String sku)
    {
        // A failed purchase queues nothing, so the reflecting step grants nothing and only returns
        // the UI to its previous state.
        Debug.Log("---- onPurchaseFailed: " + sku);

        state = POINT_SHOP_STATE.PURCHASE_REFLECTING;
    }

    public void onConsumeFailed(String sku)
    {
        // Handled like a failed purchase: nothing is queued, and the reflecting step only returns
        // the UI.
        Debug.Log("---- onConsumeFailed: " + sku);
        
        state = POINT_SHOP_STATE.PURCHASE_REFLECTING;
    }
    
    public void onPurchaseSuccessful(String sku)
    {
        Debug.Log("---- onPurchaseSuccessful: " + sku);

        // Only SKUs known to PurchaseManager are queued. The enqueue and the state change happen
        // together under lock(this).
        if (PurchaseManager.containsSku(sku)) {
            var info = PurchaseManager.findSku(sku);
            if (info == null)
            {
                Debug.LogError("onPurchaseSuccessful: Invalid sku:" + sku);
                return;
            }
            lock (this)
            {
                this.reflectQueueForPurchase.Add(ItemObjectInfo.Create(info.id, info.type));
                state = POINT_SHOP_STATE.PURCHASE_REFLECTING;
            }
        }
    }

    public void onRestoreSuccessful(String skus)
    {
        // The SKUs arrive as one comma-separated string. Unknown entries are skipped, and the
        // state is switched even if none matched, so the screen still returns to where restore
        // began.
        var resList = skus.Split(',');

        Debug.Log("---- restored SKUs ----");

        lock (this)
        {        
            foreach (var sku in resList)
            {
                Debug.Log("Purchase restored. SKU : " + sku);
    
                if (PurchaseManager.containsSku(sku))
                {
                    var info = PurchaseManager.findSku(sku);
                    this.reflectQueueForPurchase.Add(ItemObjectInfo.Create(info.id, info.type));
                }

            }    
            state = POINT_SHOP_STATE.PURCHASE_REFLECTING;
        }
    }
    
    public void onRestoreFailed()
    {
        // Restore failure queues nothing. restoring is still true, so the reflecting step returns
        // to the state saved when restore was tapped.
        Debug.Log("---- onRestoreFailed ----");

        state = POINT_SHOP_STATE.PURCHASE_REFLECTING;
    }
}
