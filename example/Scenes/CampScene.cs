using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Camp": CampManager with the inn and item buttons, its dialogs and the CommonUI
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
	}
}
