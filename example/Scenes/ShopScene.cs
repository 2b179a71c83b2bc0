/*
 * Builds the shop scene in code. It creates a main camera and a dialog camera, fifteen item rows
 * under ListBase, and a yes/no purchase dialog that carries an item detail view. It also creates a
 * second yes/no dialog for the point shop, a one-button result dialog and a tutorial dialog. A
 * ShopManager is added to the main camera, and each part it needs is passed through Wire along
 * with a field-name string, so those strings have to match the manager's fields.
 */
using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Shop": ShopManager on Camera_Main with the 15 item rows of the scrolling list,
//!	the buy / move / result dialogs, the half-price mark (cheat 6) and the CommonUI
//--------------------------------------------------------------------
public static class ShopScene
{
	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera shopCamera = Cam("Camera_Main", MAIN_VIEW, 1f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);

		GameObject listBase = At("ListBase", MAIN_VIEW, 0f, 2.4f);
		for (int i = 0; i < 15; i++)
		{
			// Rows step 1.1 units down from ListBase and are 1.0 high, which leaves a 0.1 gap
			// between them: row 0 sits at the base and row 14 at -15.4.
			ButtonObject item = Button("ShopItem_" + i, listBase.transform, 0f, -1.1f * i, 5.0f, 1.0f);
			Text("Name", item.transform, -0.5f, 0.2f);
			Text("Price", item.transform, 1.5f, -0.2f);
			Sprite("Icon", item.transform, -2.0f, 0f, true);
			Obj("sellout", item.transform);
			Obj("HalfPrice", item.transform);
			// Each row's ShopItemObject gets its own index, 0 to 14, through the itemIndex field;
			// this is the same number as in the row's name.
			Wire(item.gameObject.AddComponent<ShopItemObject>(), "itemIndex", i);
		}

		DialogYesNo buyCheck = YesNo("DialogBuyCheck", dialogCamera);
		buyCheck.transform.Find("Message").GetComponent<TextMesh>().text = "購入しますか？";
		GameObject view = Obj("ShopItemDataView", buyCheck.transform, 0f, 2.0f);
		Text("ItemName", view.transform, 0f, 0.6f);
		Text("ItemPrice", view.transform, 0f, 0.2f);
		Text("ItemStock", view.transform, 0f, -0.2f);
		Text("ItemText", view.transform, 0f, -0.6f);
		DialogOneButton result = OneButton("DialogResult", dialogCamera);

		ShopManager manager = shopCamera.gameObject.AddComponent<ShopManager>();
		Wire(manager, "listBase", listBase);
		Wire(manager, "scrollBar", Sprite("ScrollBar", null, 2.6f, 0f).gameObject);
		Wire(manager, "cheatViewObject", Sprite("CheatView", null, 0f, 3.0f).gameObject);
		Wire(manager, "dialogBuyCheck", buyCheck);
		DialogYesNo movePointShop = YesNo("DialogMovePointShop", dialogCamera);
		// The point-shop dialog reuses the yes/no prefab and only replaces its Message text.
		movePointShop.transform.Find("Message").GetComponent<TextMesh>().text = "お金が足りません\nポイントショップへ\n移動しますか？";
		Wire(manager, "dialogMovePointShop", movePointShop);
		Wire(manager, "dialogResult", result);
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(manager, "shopItemDataView", view.AddComponent<ShopItemDataView>());
		Wire(manager, "resultText", result.transform.Find("Message").GetComponent<TextMesh>());
	}
}
