using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Quest": QuestManager with its tabs, the scrolling quest list (rows from
//!	Prefabs/QuestItem), the get-reward button, the quest / reward dialogs and the CommonUI
//--------------------------------------------------------------------
public static class QuestScene
{
	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera uiCamera = commonUI.transform.Find("Camera_UI").GetComponent<Camera>();
		Camera listCamera = Cam("Camera_List", LIST_VIEW, 1f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);

		UITab tab = Tabs("UITab", uiCamera, "TabAll", "TabNotClear", "TabClear");

		DialogOneButton dialogQuest = OneButton("DialogQuest", dialogCamera);
		QuestManager manager = At("QuestManager", MAIN_VIEW).AddComponent<QuestManager>();
		Wire(manager, "uiCamera", uiCamera);
		Wire(manager, "scrollListCamera", listCamera);
		Wire(manager, "memoryCamera", dialogCamera);
		Wire(manager, "baseList", At("BaseList", LIST_VIEW));
		Wire(manager, "buttonGetReward", Button("ButtonGetReward", null, 1.6f, -2.7f, 1.8f, 0.6f));
		Wire(manager, "uiTab", tab);
		Wire(manager, "dialogQuest", dialogQuest);
		Wire(manager, "dialogGetReward", OneButton("DialogGetReward", dialogCamera));
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(manager, "questTitle", Text("QuestTitle", dialogQuest.transform, 0f, 2.4f));
		Wire(manager, "questTerms", Text("QuestTerms", dialogQuest.transform, 0f, 1.8f));
		Wire(manager, "questHint", Text("QuestHint", dialogQuest.transform, 0f, 1.2f));
		Wire(manager, "questContent", Text("QuestContent", dialogQuest.transform, 0f, 0.3f));
	}

	//!	@brief A row of tab buttons under the top of the screen
	public static UITab Tabs(string _name, Camera _camera, params string[] _tabs)
	{
		GameObject obj = Obj(_name, null, 0f, 2.5f);
		ButtonObject[] list = new ButtonObject[_tabs.Length];
		float width = 5.4f / _tabs.Length;
		for (int i = 0; i < _tabs.Length; i++)
		{
			list[i] = Button(_tabs[i], obj.transform, -2.7f + width * (i + 0.5f), 0f, width - 0.1f, 0.5f);
		}
		UITab tab = obj.AddComponent<UITab>();
		Wire(tab, "uiCamera", _camera);
		Wire(tab, "tabList", list);
		return tab;
	}
}
