/*
 * Builds the picture book scene: a page shown by the data camera and a scrolling list, both wired
 * to a DataManager on that camera. The tabs come from QuestScene's builder and are placed for the
 * CommonUI camera.
 */
using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Data" (picture book): DataManager on the page camera, its tabs, the icon grid
//!	(rows from Prefabs/DataLine), the release rate, the page with close/LINE/Twitter, its dialogs and the CommonUI
//--------------------------------------------------------------------
public static class DataScene
{
	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera uiCamera = commonUI.transform.Find("Camera_UI").GetComponent<Camera>();
		Camera listCamera = Cam("Camera_List", LIST_VIEW, 1f);
		// Uses the same view and depth value as the story event camera of the Memory and Adventure
		// scenes.
		Camera dataCamera = Cam("Camera_Data", EVENT_VIEW, 20f);
		Camera dialogCamera = Cam("Camera_Dialog", EVENT_DIALOG_VIEW, 21f);

		// Five tabs built by QuestScene.Tabs for the UI camera.
		UITab tab = QuestScene.Tabs("UITab", uiCamera, "TabAll", "TabPerson", "TabPlace", "TabItem", "TabEnemy");

		// 図鑑のページ
		GameObject page = Obj("Page", dataCamera.transform, 0f, 0f, 10f);
		SpriteRenderer pageWindow = Sprite("PageWindow", page.transform);
		DataPage dataPage = page.AddComponent<DataPage>();
		Wire(dataPage, "pageParant", page);
		Wire(dataPage, "image", Sprite("Image", page.transform, 0f, 1.0f, true));
		Wire(dataPage, "downloader", Downloader(page.transform));

		DataManager manager = dataCamera.gameObject.AddComponent<DataManager>();
		// DataPage and DataManager refer to each other, so the page's manager is wired once the
		// manager exists.
		Wire(dataPage, "dataManager", manager);
		Wire(manager, "dataCamera", dataCamera);
		Wire(manager, "scrollListCamera", listCamera);
		Wire(manager, "dataPage", dataPage);
		Wire(manager, "pageWindow", pageWindow);
		Wire(manager, "pageObject", page);
		Wire(manager, "uiTab", tab);
		// The release rate number hangs under the tab object.
		Wire(manager, "rateObject", Number("ReleaseRate", tab.transform, 1.8f, -0.6f));
		Wire(manager, "whiteFade", Sprite("WhiteFade", dataCamera.transform, 0f, 0f));
		Wire(manager, "buttonClose", Button("ButtonDataClose", dataCamera.transform, 2.2f, 3.6f, 0.7f, 0.6f));
		Wire(manager, "buttonLine", Button("ButtonLine", dataCamera.transform, -2.0f, -3.7f, 0.8f, 0.6f));
		Wire(manager, "buttonTwitter", Button("ButtonTwitter", dataCamera.transform, -1.0f, -3.7f, 0.8f, 0.6f));
		GameObject baseList = At("BaseList", LIST_VIEW);
		DataListLine lines = Obj("DataListLine", baseList.transform).AddComponent<DataListLine>();
		// The list line receives two blank sprites as its horizontal lines.
		Wire(lines, "horizonLineList", new Sprite[] { BlankSprite("line_0"), BlankSprite("line_1") });
		Wire(manager, "baseList", baseList);
		Wire(manager, "dataListLine", lines);
		// The UI and list cameras form DataManager's camera list, while the data and dialog
		// cameras are wired to their own fields.
		Wire(manager, "cameraList", new Camera[] { uiCamera, listCamera });
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(manager, "dialogSendSNS", SendSNS("DialogSendSNS", dialogCamera));
		Wire(manager, "dialogSendResult", OneButton("DialogSendResult", dialogCamera));
		Wire(manager, "dialogReview", Review("DialogReview", dialogCamera));
	}
}
