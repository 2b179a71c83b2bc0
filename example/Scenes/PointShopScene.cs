using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "PointShop": PointShopManager on Camera_Main with the point packs and the
//!	奇想天外 items (two tabs, listType POINT), the mixed list of the COLLECT layout, the restore
//!	button, the connecting mark, its dialogs and the CommonUI
//--------------------------------------------------------------------
public static class PointShopScene
{
	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera uiCamera = commonUI.transform.Find("Camera_UI").GetComponent<Camera>();
		Camera shopCamera = Cam("Camera_Main", MAIN_VIEW, 1f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);

		// a list shows at x 1.5 (where the tabs slide it to); the strang list's y is added to the list top
		GameObject pointList = At("PointListBase", MAIN_VIEW, 1.5f, 1.4f);
		for (int i = 0; i < 4; i++)
		{
			Item<PointItemObject>("PointItem_" + i, pointList.transform, i, i);
		}
		GameObject strangList = At("StrangListBase", MAIN_VIEW, 1.5f, 0f);
		for (int i = 0; i < 3; i++)
		{
			Item<CheatItemObject>("CheatItem_" + (4 + i), strangList.transform, i, 4 + i);
		}
		// COLLECT layout: the packs and the 奇想天外 items in one list
		GameObject itemList = At("ItemListBase", MAIN_VIEW, 1.5f, 1.4f);
		for (int i = 0; i < 4; i++)
		{
			Item<PointItemObject>("ListPointItem_" + i, itemList.transform, i, i);
		}
		for (int i = 0; i < 3; i++)
		{
			Item<CheatItemObject>("ListCheatItem_" + (4 + i), itemList.transform, 4 + i, 4 + i);
		}

		DialogYesNo buyCheck = YesNo("DialogBuyCheck", dialogCamera);
		Wire(buyCheck, "isAutoClose", true);
		GameObject view = Obj("PointShopItemDataView", buyCheck.transform, 0f, 2.0f);
		PointShopItemDataView dataView = view.AddComponent<PointShopItemDataView>();
		Wire(dataView, "itemName", Text("ItemName", view.transform, 0f, 0.6f));
		Wire(dataView, "itemMainText", Text("ItemMainText", view.transform, 0f, 0.2f));
		Wire(dataView, "itemSubText", Text("ItemSubText", view.transform, 0f, -0.2f));
		Wire(dataView, "itemPrice", Text("ItemPrice", view.transform, 0f, -0.6f));
		DialogOneButton attention = OneButton("DialogAttention", dialogCamera);
		attention.transform.Find("Message").GetComponent<TextMesh>().text = "奇想天外の品は\n一度買えばずっと有効です";
		TextMesh connecting = Text("Connecting", null, 0f, 0f);
		connecting.text = "通信中…";

		PointShopManager manager = shopCamera.gameObject.AddComponent<PointShopManager>();
		Wire(manager, "itemListBase", itemList);
		Wire(manager, "pointListBase", pointList);
		Wire(manager, "strangListBase", strangList);
		Wire(manager, "scrollBar", Sprite("ScrollBar", null, 2.6f, 0f).gameObject);
		Wire(manager, "dialogBuyCheck", buyCheck);
		Wire(manager, "dialogAttention", attention);
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		// the tabs and the restore button sit in the strip between the list's view and the bottom UI
		Wire(manager, "buttonPoint", Button("ButtonPoint", null, -1.6f, -2.7f, 1.5f, 0.5f));
		Wire(manager, "buttonStrang", Button("ButtonStrang", null, 0.1f, -2.7f, 1.5f, 0.5f));
		Wire(manager, "buttonRestore", Button("ButtonRestore", null, 1.9f, -2.7f, 1.4f, 0.5f));
		Wire(manager, "uiCamera", uiCamera);
		Wire(manager, "pointShopItemDataView", dataView);
		Wire(manager, "ConnectingObject", connecting.gameObject);
	}

	//!	@brief One row of a list: name and price texts, the purchase item script with its table index
	//!	(a 奇想天外 item is bought once: not consumable, greyed out when owned)
	static void Item<T>(string _name, Transform _parent, int _row, int _index) where T : PurchaseItemObjectBase
	{
		ButtonObject item = Button(_name, _parent, -1.5f, -1.1f * _row, 5.0f, 1.0f);
		Text("Name", item.transform, -0.5f, 0f);
		Text("Price", item.transform, 1.6f, 0f);
		T purchase = item.gameObject.AddComponent<T>();
		purchase.SetItemIndex(_index);
		if (purchase is CheatItemObject)
		{
			purchase.purchaseType = PurchaseItemObjectBase.PURCHASE_TYPE.NOT_CONSUMABLE;
			Wire(item, "spriteNotUse", BlankSprite("button_not_use"));
		}
	}
}
