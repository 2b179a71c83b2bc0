using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "HowTo": HowToManager with one list button per how-to-play entry, the tutorial
//!	dialog and the CommonUI
//--------------------------------------------------------------------
public static class HowToScene
{
	//!< HowToPlay entries shown in the list
	static readonly int[] ENTRIES = { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12 };
	//!< where the list camera looks: at y 0, as SetScrollItem reckons the scroll range from world y
	static readonly Vector2 HOWTO_LIST_VIEW = new Vector2(-30f, 0f);

	public static void Build()
	{
		CommonUI();
		Camera listCamera = Cam("Camera_List", HOWTO_LIST_VIEW, 1f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);

		GameObject baseList = At("BaseList", HOWTO_LIST_VIEW);
		System.Collections.Generic.List<ButtonObject> list = new System.Collections.Generic.List<ButtonObject>();
		for (int i = 0; i < ENTRIES.Length; i++)
		{
			ButtonObject button = Button("HowTo_" + ENTRIES[i], baseList.transform, 0f, -0.5f * i, 5.0f, 0.45f);	// 0.5 apart, as SetScrollItem sizes the list
			Wire(button.gameObject.AddComponent<HowtoItem>(), "tutorialIndex", ENTRIES[i]);
			list.Add(button);
		}

		HowToManager manager = At("HowToManager", MAIN_VIEW).AddComponent<HowToManager>();
		Wire(manager, "scrollListCamera", listCamera);
		Wire(manager, "dialogCamera", dialogCamera);
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(manager, "tutorialList", list);
		Wire(manager, "baseList", baseList);
	}
}
