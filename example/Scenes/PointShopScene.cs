using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "PointShop": PointShopManager on Camera_Main with the point packs and the
//!	奇想天外 items (two tabs), the restore button, its dialogs and the CommonUI
//--------------------------------------------------------------------
public static class PointShopScene
{
	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera uiCamera = commonUI.transform.Find("Camera_UI").GetComponent<Camera>();
		Camera shopCamera = Cam("Camera_Main", MAIN_VIEW, 1f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);

		GameObject pointList = At("PointListBase", MAIN_VIEW, 0f, 1.4f);
		for (int i = 0; i < 4; i++)
		{
			Item<PointItemObject>("PointItem_" + i, pointList.transform, i, i);
		}
		GameObject strangList = At("StrangListBase", MAIN_VIEW, 0f, 1.4f);
		for (int i = 0; i < 3; i++)
		{
			Item<CheatItemObject>("CheatItem_" + (4 + i), strangList.transform, i, 4 + i);
		}

		DialogYesNo buyCheck = YesNo("DialogBuyCheck", dialogCamera);
		GameObject view = Obj("PointShopItemDataView", buyCheck.transform, 0f, 2.0f);
		PointShopItemDataView dataView = view.AddComponent<PointShopItemDataView>();
		Wire(dataView, "itemName", Text("ItemName", view.transform, 0f, 0.6f));
		Wire(dataView, "itemMainText", Text("ItemMainText", view.transform, 0f, 0.2f));
		Wire(dataView, "itemSubText", Text("ItemSubText", view.transform, 0f, -0.2f));
		Wire(dataView, "itemPrice", Text("ItemPrice", view.transform, 0f, -0.6f));

		PointShopManager manager = shopCamera.gameObject.AddComponent<PointShopManager>();
		Wire(manager, "pointListBase", pointList);
		Wire(manager, "strangListBase", strangList);
		Wire(manager, "dialogBuyCheck", buyCheck);
		Wire(manager, "dialogAttention", OneButton("DialogAttention", dialogCamera));
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(manager, "buttonPoint", Button("ButtonPoint", null, -1.2f, 2.6f, 1.8f, 0.6f));
		Wire(manager, "buttonStrang", Button("ButtonStrang", null, 1.2f, 2.6f, 1.8f, 0.6f));
		Wire(manager, "buttonRestore", Button("ButtonRestore", null, 1.9f, -2.7f, 1.4f, 0.5f));
		Wire(manager, "uiCamera", uiCamera);
		Wire(manager, "pointShopItemDataView", dataView);
	}

	//!	@brief One row of a list: name and price texts, the purchase item script with its table index
	static void Item<T>(string _name, Transform _parent, int _row, int _index) where T : PurchaseItemObjectBase
	{
		ButtonObject item = Button(_name, _parent, 0f, -1.1f * _row, 5.0f, 1.0f);
		Text("Name", item.transform, -0.5f, 0f);
		Text("Price", item.transform, 1.6f, 0f);
		item.gameObject.AddComponent<T>().SetItemIndex(_index);
	}
}
