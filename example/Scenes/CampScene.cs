using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Camp": CampManager with the inn and item buttons, its dialogs, the status window,
//!	the equipped item slots, a hint and the CommonUI
//--------------------------------------------------------------------
public static class CampScene
{
	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera campCamera = Cam("Camera_Camp", MAIN_VIEW, 1f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);
		Camera dialogCamera2 = Cam("Camera_Dialog2", DIALOG2_VIEW, 11f);

		CampManager manager = At("CampManager", MAIN_VIEW).AddComponent<CampManager>();
		manager.buttonHotel = Button("ButtonHotel", null, -1.2f, -1.6f, 1.6f, 1.0f);
		manager.buttonShop = Button("ButtonCampShop", null, 1.2f, -1.6f, 1.6f, 1.0f);
		manager.dialogStay = Stay("DialogStay", dialogCamera);
		Wire(manager, "uiCamera", campCamera);
		Wire(manager, "dialogItemList", ItemList("DialogItemList", dialogCamera, dialogCamera2));
		Wire(manager, "dialogMovePointShop", YesNo("DialogMovePointShop", dialogCamera));
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(manager, "commonUiManager", commonUI);
		Wire(manager, "statusWindow", Status("StatusWindow", 0f, 1.5f));
		Wire(manager, "campItemSlotView", Slots("CampItemSlot", 0f, 0.2f));
		Wire(manager, "hintWindow", Hint("HintWindow", 0f, -0.7f));
	}

	//--------------------------------------------------------------------
	//!	@brief The status window: LV, HP now/max with its bar, the exp bar and the money
	//--------------------------------------------------------------------
	static StatusWindow Status(string _name, float _x, float _y)
	{
		GameObject obj = At(_name, MAIN_VIEW, _x, _y);
		Sprite("StatusBack", obj.transform);
		Number("Lv", obj.transform, -1.8f, 0.5f);
		Number("Money", obj.transform, 0.8f, 0.5f);
		Number("NowHp", obj.transform, -0.8f, 0f);
		Number("MaxHp", obj.transform, 0.4f, 0f);
		Bar("HpBar", obj.transform, 0f, -0.4f);
		Bar("ExpBar", obj.transform, 0f, -0.7f);
		return obj.AddComponent<StatusWindow>();
	}

	//!	@brief A bar with its fill and the mark at its end
	static void Bar(string _name, Transform _parent, float _x, float _y)
	{
		GameObject obj = Obj(_name, _parent, _x, _y);
		Sprite("Bar", obj.transform);
		Sprite("nowPos", obj.transform);
		obj.AddComponent<ParamBar>();
	}

	//--------------------------------------------------------------------
	//!	@brief The equipped item slots: Slot_0..3, each with the item and its effect icon
	//--------------------------------------------------------------------
	static CampItemSlotView Slots(string _name, float _x, float _y)
	{
		GameObject obj = At(_name, MAIN_VIEW, _x, _y);
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = Obj("Slot_" + i, obj.transform, -1.8f + i * 1.2f, 0f);
			Sprite("itemName", slot.transform, 0f, 0f, true);
			Sprite("itemEffect", slot.transform, 0.3f, 0.3f, true);
		}
		return obj.AddComponent<CampItemSlotView>();
	}

	//--------------------------------------------------------------------
	//!	@brief The hint window: a random hint sprite
	//--------------------------------------------------------------------
	static GameObject Hint(string _name, float _x, float _y)
	{
		GameObject obj = At(_name, MAIN_VIEW, _x, _y);
		Sprite("hintText", obj.transform, 0f, 0f, true);
		obj.AddComponent<HintView>();
		return obj;
	}
}
