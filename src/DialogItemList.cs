/*
 * Shows the item list window, where tapping an item equips it into a timed slot or offers a move
 * to the shop. StartListDialog gets the touch and sound managers from the FadeManager object,
 * loads item stock and saved slots, and plays the open clip forward. OpenAnimaEnd then sets
 * ANIMA_END, and Init must follow to register the UI camera and colliders before taps are read.
 * Update routes by state: SELECT reads taps, while DIALOG_USE_ITEM and DIALOG_MOVE_SHOP poll the
 * one shared yes/no dialog. EndListDialog unregisters everything and plays the same clip backward,
 * after which CloseAnimEnd sets END.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * アイテムデータベースをリスト化する
 */
public class DialogItemList : MonoBehaviour {

	/* シーン制御 */
	[SerializeField]
	private LIST_DIALOG_STATE		state			= LIST_DIALOG_STATE.SELECT;			// 現在の状態

	/* インスペクタ参照用の変数 */
	[SerializeField]
	private Camera					uiCamera		= null;					// UIカメラ

	/* カメラ制御 */
	[SerializeField]
	private DialogYesNo				dialogUseItem	= null;
	/// <summary>
	/// Both are components on the dialogUseItem object, fetched in Awake: dialogMessage holds the
	/// plain prompt, and dialogUseItemText shows the chosen item next to its own prompt.
	/// </summary>
	private DialogMessage			dialogMessage;
	private DialogUseItemText		dialogUseItemText;

	[SerializeField]
	private GameObject				itemListbase	= null;							// アイテムリスト
	[SerializeField]
	private ButtonObject			buttonShop		= null;
	[SerializeField]
	private ButtonObject			buttonClose		= null;

	/* シーン管理者 */
	[SerializeField]
	private GameObject				window			= null;
	private FadeManager				fadeManager		= null;
	private TouchManager			touchManager	= null;
	private SoundManager			soundManager	= null;

	/* 装備/解除制御 */
	[SerializeField]
	private AudioClip				selectItemSe	= null;
	[SerializeField]
	private ItemSlot[]				itemSlotList	= null;
	private ButtonObject[]			itemSlotButton	= null;

	/* アイテムリスト */
	private List<ItemListObject>	itemList		= new List<ItemListObject>();

	/* 見えなくなった状態での処理 */
	private bool					isEnd = true;

	/* ローカル変数 */
	private int						uiCameraIndex	= -1;							// UIカメラ番号
	/// <summary>
	/// Sound handle returned by soundManager.AddSE in StartListDialog; it stays -1 until then.
	/// </summary>
	private int						seIndex = -1;
	/// <summary>
	/// Item tapped in EquipItem, kept until the yes/no dialog resolves because DialogUseItem
	/// applies the equip to it; reset to null on every return to SELECT.
	/// </summary>
	private ItemListObject selectobject = null;

	/* 取得処理用 */
	public LIST_DIALOG_STATE GetState() {
		return state;
	}

	/* 見えなくなっているか */
	public bool IsEnd() {
		return isEnd;
	}


	private void Awake() {
		dialogMessage = dialogUseItem.GetComponent<DialogMessage>();
		dialogUseItemText = dialogUseItem.GetComponent<DialogUseItemText>();
	}


	private void Start() {
	}


	/// <summary>
	/// ANIMA, ANIMA_END, CLOSE_WAIT and END have no case here, so Update leaves them unchanged;
	/// only the animation callbacks, Init and EndListDialog move the state out of them.
	/// </summary>
	private void Update() {

		// switch文でstateに応じた制御を書く

		switch(state) {

		// 選択コマンド
		case LIST_DIALOG_STATE.SELECT:
			Select();
			break;

		case LIST_DIALOG_STATE.DIALOG_USE_ITEM:
			DialogUseItem();
			break;

		case LIST_DIALOG_STATE.DIALOG_MOVE_SHOP:
			DialogMoveShop();
			break;

		}

	}


	private void Select() {

		InputData input = touchManager.GetInputData();

		// Acting only when a touch ends makes one tap fire once, not on every frame the finger is
		// down.
		if(input.phase != TouchPhase.Ended) {
			return;
		}

		// もしタップされたものShopボタンなら
		if(input.tap[uiCameraIndex] == buttonShop.gameObject) {
			// The shop button reuses the yes/no dialog with the item display hidden and a move
			// question; DialogMoveShop handles the answer.
			state = LIST_DIALOG_STATE.DIALOG_MOVE_SHOP;

			dialogUseItem.SetActive(true);
			dialogUseItemText.SetActive(false);
			dialogMessage.SetMessage("よろず屋へ\n移動しますか？");
			dialogUseItem.startDialog(fadeManager);

			return;
		}

		// もしタップされたものCloseボタンなら
		if(input.tap[uiCameraIndex] == buttonClose.gameObject) {
			// Close only marks CLOSE_WAIT; the window and its touch registrations stay until
			// EndListDialog runs.
			state = LIST_DIALOG_STATE.CLOSE_WAIT;
			return;
		}

		EquipItem(input);

	}


	/// <summary>
	/// Searches itemList for the tapped object and handles only the first match. Stock above 0 with
	/// a usable slot opens the equip confirmation. Stock of 0 offers the shop instead. Stock above
	/// 0 with every slot holding other items returns without any dialog.
	/// </summary>
	private void EquipItem(InputData _input) {

		int count = itemList.Count;

		for(int i = 0; i < count; i++) {

			if(_input.tap[uiCameraIndex] != itemList[i].gameObject) {
				continue;
			}

			selectobject = itemList[i];

			if(selectobject.GetItemHaveNum() > 0) {
				if (!IsSetItem()) {
					return;
				}

				dialogUseItem.SetActive(true);
				dialogUseItemText.SetActive(true);
				dialogUseItemText.SetText(selectobject.GetItemIndex(), "このアイテムを\n装備しますか?");
				dialogMessage.SetMessage("");
				dialogUseItem.startDialog(fadeManager);
				// isEnd stays false until EndListDialog sets it back, and CloseAnimEnd reports END
				// only while it is true.
				isEnd = false;
				soundManager.PlaySE(seIndex);
				state = LIST_DIALOG_STATE.DIALOG_USE_ITEM;
			} else {
				dialogUseItem.SetActive(true);
				dialogUseItemText.SetActive(false);
				dialogMessage.SetMessage("アイテムがありません\n\nよろず屋へ\n移動しますか？");
				dialogUseItem.startDialog(fadeManager);
				isEnd = false;
				soundManager.PlaySE(seIndex);
				state = LIST_DIALOG_STATE.DIALOG_MOVE_SHOP;
			}

			return;
		}

	}
	/*
	 * 空いているスロットか同じアイテムのスロットがあれば true で返す
	 */
	private bool IsSetItem() {

		// Scans slots in order; ID -1 means empty. Slots [3, -1] with item 5 selected give true,
		// [3, 4] with item 4 give true, and [3, 4] with item 5 give false. These are the same two
		// cases SetItem fills.
		int count = itemSlotList.Length;
		for(int i = 0; i < count; i++) {
			if(itemSlotList[i].GetItemID() == -1) {
				return true;
			}
			// すでに同じ効果のものが装備されてたらここから付加できる
			if(itemSlotList[i].GetItemID() == selectobject.GetItemIndex()) {
				return true;
			}
		}
		return false;

	}
	/*
	 * アイテム情報をセーブする
	 */
	private void SaveItemStock() {

		// Copies each slot's ID and end time into UserDataManager.itemSlotList at the same index,
		// then writes the stock of each entry by its position in itemList.
		int count = itemSlotList.Length;
		for(int i = 0; i < count; i++) {
			UserDataManager.itemSlotList[i].itemIndex = itemSlotList[i].GetItemID();
			UserDataManager.itemSlotList[i].endTime = itemSlotList[i].GetEndTime();
		}
		UserDataManager.SaveItemSlot();

		count = itemList.Count;
		for(int i = 0; i < count; i++) {
			UserDataManager.SetItemStock(i, itemList[i].GetItemHaveNum());
		}
	}

	/// <summary>
	/// Polled every frame while the yes/no dialog runs. When the dialog reaches CLOSE_WAIT, its
	/// result is read and the equip is applied before EndDialog starts closing it. The later states
	/// RESULT_1 (yes) and END (no) both return the list to SELECT.
	/// </summary>
	private void DialogUseItem() {

		// 終了処理中ならここから先は処理しない
		if(dialogUseItem.GetState() == DIALOG_STATE.CLOSE_WAIT) {
			if(dialogUseItem.GetResultState() == DIALOG_STATE.RESULT_1) {
				// The slot is filled first, then stock drops by one, and both are saved at once.
				SetItem(selectobject.GetItemIndex());
				selectobject.AddItemHaveNum(-1);
				SaveItemStock();
			}
			dialogUseItem.EndDialog();
			return;
		}

		// はいが選ばれたなら
		if(dialogUseItem.GetState() == DIALOG_STATE.RESULT_1) {

			// Restores touch input for the list's own UI camera once the dialog is done.
			touchManager.UseCameraIndex(new int[]{uiCameraIndex});
			// 選択状態に戻す
			state = LIST_DIALOG_STATE.SELECT;
			selectobject = null;

			return;
		}

		// もしいいえが選ばれたなら
		if(dialogUseItem.GetState() == DIALOG_STATE.END) {
			touchManager.UseCameraIndex(new int[]{uiCameraIndex});
			// 選択状態に戻す
			state = LIST_DIALOG_STATE.SELECT;
			selectobject = null;
			return;
		}

	}


	/// <summary>
	/// Reads the item's duration from the item database; int.Parse throws on a non-numeric value. A
	/// slot already holding the item is extended with AddTime. Otherwise the first empty slot ends
	/// at now plus that many seconds, so time=600 ends ten minutes from now. Returns false for a
	/// negative index, missing params, or no free slot.
	/// </summary>
	private bool SetItem(int _itemIndex) {

		if(_itemIndex < 0) {
			return false;
		}

		string[] param;

		// アイテムデータベースより情報を読み込む
		if(!CommonProcess.GetItemParams(_itemIndex, out param)) {
			return false;
		}

		int time = int.Parse(param[ParamConst.ITEM_PARAM_TIME]);

		int count = itemSlotList.Length;

		// スロットに同じ効果のアイテムがあればそこに追加
		for(int i = 0; i < count; i++) {
			if(itemSlotList[i].GetItemID() == _itemIndex) {
				itemSlotList[i].AddTime(time);
				return true;
			}
		}

		// スロットを順に調査し空いているスロットに置く
		for(int i = 0; i < count; i++) {

			// An ID of 0 or more means occupied; scanning in array order fills the lowest empty
			// index.
			if(itemSlotList[i].GetItemID() >= 0) {
				continue;
			}

			itemSlotList[i].SetItem(_itemIndex, System.DateTime.Now.AddSeconds(time), true);
			return true;
		}

		return false;

	}


	/// <summary>
	/// Yes starts a fade with "Shop" and parks the state in ANIMA. No hides the dialog and returns
	/// to SELECT. Unlike DialogUseItem, CLOSE_WAIT here only closes the dialog.
	/// </summary>
	private void DialogMoveShop() {

		// 終了処理中ならここから先は処理しない
		if(dialogUseItem.GetState() == DIALOG_STATE.CLOSE_WAIT) {
			dialogUseItem.EndDialog();
			return;
		}

		// はいが選ばれたなら
		if(dialogUseItem.GetState() == DIALOG_STATE.RESULT_1) {
			fadeManager.PlayFadeAnima("Shop");
			state = LIST_DIALOG_STATE.ANIMA;
			return;
		}

		// もしいいえが選ばれたなら
		if(dialogUseItem.GetState() == DIALOG_STATE.END) {
			dialogUseItem.SetActive(false);
			touchManager.UseCameraIndex(new int[]{uiCameraIndex});
			state = LIST_DIALOG_STATE.SELECT;
			selectobject = null;
		}

	}


	/// <summary>
	/// Throws NullReferenceException if no object named FadeManager exists. No colliders are
	/// registered here; Init does that after the open clip ends.
	/// </summary>
	public void StartListDialog() {

		// FadeManagerによって破壊されるのでここで取得
		GameObject obj = GameObject.Find("FadeManager");
		fadeManager = obj.GetComponent<FadeManager>();
		touchManager = fadeManager.GetTouchManager();
		soundManager = fadeManager.GetSoundManager();
		// ウインドウを表示
		window.SetActive(true);
		// アイテムリストを初期化
		InitItemList();
		// アイテムスロット情報を読み込みサムネイルに反映
		InitItemSlot();
		// 効果音を登録
		seIndex = soundManager.AddSE(selectItemSe);

		// オープンアニメーション
		animation["Listdialog_open"].speed = 1.0f;
		// Time 0 with speed +1 plays forward from the start. EndListDialog plays this same clip at
		// speed -1, which is why both end callbacks test the sign of the speed.
		animation["Listdialog_open"].time = 0.0f;
		animation.Play("Listdialog_open");
		state = LIST_DIALOG_STATE.ANIMA;
	}


	/// <summary>
	/// For each saved slot holding an item, the slot is restored only if more than one second
	/// remains. An end time 30 s ahead is kept; one 0.5 s ahead or already past clears the saved
	/// index to -1. Saving afterwards drops the expired entries; empty saved slots leave the
	/// ItemSlot untouched.
	/// </summary>
	private void InitItemSlot() {

		// アイテムスロット情報を読み込みサムネイルに反映
		UserDataManager.LoadItemSlot();
		int count = itemSlotList.Length;
		for(int i = 0; i < count; i++) {

			int itemIndex = UserDataManager.itemSlotList[i].itemIndex;

			// セーブデータがあればそれをEquipmentに読み込み反映
			if(itemIndex >= 0) {
				System.DateTime time = UserDataManager.itemSlotList[i].endTime;
				System.TimeSpan t = time - System.DateTime.Now;
				if(t.TotalSeconds > 1.0d) {
					itemSlotList[i].SetItem(itemIndex, time, true);
				} else {
					UserDataManager.itemSlotList[i].itemIndex = -1;
				}
				continue;
			}

		}
		// セーブでデータを更新
		UserDataManager.SaveItemSlot();

	}


	/* オープンアニメーションの終了 */
	public void OpenAnimaEnd() {
		// Ignored while the clip plays backward, so only a finished opening sets ANIMA_END.
		if(animation["Listdialog_open"].speed <= 0.0f) {
			return;
		}

		state = LIST_DIALOG_STATE.ANIMA_END;
	}


	/// <summary>
	/// Needs touchManager and soundManager from StartListDialog. It registers the UI camera, then
	/// the item colliders and the button colliders, before reading input in SELECT.
	/// </summary>
	public void Init() {
		uiCameraIndex = touchManager.AddCamera(uiCamera);
		touchManager.UseCameraIndex(new int[]{uiCameraIndex});
		touchManager.AllNoneUse();

		SetItemList();

		ButtonInit();
		state = LIST_DIALOG_STATE.SELECT;
	}


	/* 選択ボタンの初期化 */
	private void ButtonInit() {
		// Shopボタンの初期化
		buttonShop.ButtonInit(uiCameraIndex, touchManager, soundManager);
		// Closeボタンの初期化
		buttonClose.ButtonInit(uiCameraIndex, touchManager, soundManager);
		// 選択ボタンをタッチマネージャに登録
		touchManager.AddCollider2ds(uiCameraIndex, new Collider2D[]{buttonShop.GetCollider(), buttonClose.GetCollider()});
	}


	/* クローズアニメーション終了時の処理 */
	public void CloseAnimEnd() {
		// Requires the clip to be playing backward and isEnd to be true before it reports END.
		if(animation["Listdialog_open"].speed >= 0.0f) {
			return;
		}
		if(!isEnd) {
			return;
		}

		state = LIST_DIALOG_STATE.END;
	}

	/// <summary>
	/// Finds children "item_0" up to ITEM_TYPE_NUM-1 under itemListbase; a missing child throws at
	/// GetComponent. A child without ItemListObject is logged and skipped, which shifts the list
	/// positions of later items.
	/// </summary>
	public void InitItemList() {

		// 一旦アイテムリストをクリアする
		itemList.Clear();

		// itemList[0]～[14]の15個を作成する
		for(int i = 0; i < SaveParamConst.ITEM_TYPE_NUM; i++) {

			Transform t = itemListbase.transform.Find("item_" + i);

			ItemListObject itemObj = t.GetComponent<ItemListObject>();
			if(itemObj == null) {
				Debug.LogError("null " + i);
				continue;
			}

			itemObj.SetItemIndex(i);
			// Stock comes from UserDataManager by item index i.
			itemObj.SetItemHaveNum(UserDataManager.GetItemStock(i));

			itemList.Add(itemObj);
		}

	}


	private void SetItemList() {
		foreach(ItemListObject item in itemList) {
			item.InitButton(uiCameraIndex, touchManager, soundManager);
			// アイテムボタンをタッチマネージャに登録
			touchManager.AddCollider2d(uiCameraIndex, item.GetCollider());
		}
	}


	public void EndListDialog() {
		EndListDialog(true);
	}


	/// <summary>
	/// Unregisters the item and button colliders, re-enables touch for all cameras, and sets isEnd.
	/// With _isAnima, the clip plays backward from its end and the state waits in ANIMA until
	/// CloseAnimEnd. Without it, reverse play starts at time 0 and END is set at once.
	/// </summary>
	private void EndListDialog(bool _isAnima) {

		// アイテムボタンをタッチマネージャから削除
		foreach(ItemListObject item in itemList) {
			touchManager.RemoveCollider(item.GetCollider());
		}
		// 選択コマンドのボタンをタッチマネージャから削除
		touchManager.RemoveCollider(buttonShop.GetCollider());
		touchManager.RemoveCollider(buttonClose.GetCollider());
		// 全カメラのタッチを有効に
		touchManager.UseCameraAll();

		isEnd = true;

		if(_isAnima) {
			// クローズアニメーション
			animation["Listdialog_open"].speed = -1.0f;
			animation["Listdialog_open"].time = animation["Listdialog_open"].length;
			animation.Play("Listdialog_open");
			state = LIST_DIALOG_STATE.ANIMA;
		} else {
			// クローズアニメーション
			animation["Listdialog_open"].speed = -1.0f;
			animation["Listdialog_open"].time = 0.0f;
			animation.Play("Listdialog_open");
			state = LIST_DIALOG_STATE.END;
		}

	}

	/// <summary>
	/// Toggles the whole GameObject, not only the window.
	/// </summary>
	public void SetActive(bool _flag) {
		gameObject.SetActive(_flag);
	}
}
