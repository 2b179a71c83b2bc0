/*
 * Builds the memory scene, generating its tree from the chart data at build time: each event row
 * yields a leaf button under a chapter button that is created the first time its chapter appears.
 * A story event page with EventManager is built on the event camera. MemoryManager is wired to the
 * list, the page, the open and close buttons and that EventManager, which points back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Memory": MemoryManager with the memory tree (one node per chapter, one leaf per
//!	story event of DATA/chart, named after its event file), the open/close-all buttons, the story
//!	event camera with EventManager, its dialogs and the CommonUI
//--------------------------------------------------------------------
public static class MemoryScene
{
	//!< the list's view: MemoryManager sizes the scroll range from world y 0 (rows * 0.5 - top), so its camera looks at y 0, apart from the others on x
	static readonly Vector2 MEMORY_LIST_VIEW = new Vector2(-30f, 0f);

	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera uiCamera = commonUI.transform.Find("Camera_UI").GetComponent<Camera>();
		Camera listCamera = Cam("Camera_List", MEMORY_LIST_VIEW, 1f);
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);
		Camera eventCamera = Cam("Camera_Event", EVENT_VIEW, 20f);
		eventCamera.gameObject.AddComponent<Animation>();
		Camera eventDialogCamera = Cam("Camera_EventDialog", EVENT_DIALOG_VIEW, 21f);

		// 思い出の木: 章ごとの項目の下にイベントの項目
		GameObject baseList = At("BaseList", MEMORY_LIST_VIEW, 0f, 3.0f);
		// Maps the chapter key in the third column to its node, so each chapter is created once,
		// in the order first seen.
		Dictionary<string, GameObject> chapters = new Dictionary<string, GameObject>();
		TextAsset chart = Resources.Load("DATA/chart") as TextAsset;
		foreach (string line in chart.text.Split('\n'))
		{
			// Trim strips a trailing carriage return that would otherwise end up in the fourth
			// column, the event file name.
			string[] col = line.Trim().Split(',');
			// Rows with fewer than four columns, or anything but "event" in the second, are
			// skipped.
			if (col.Length < 4 || col[1] != "event")
			{
				continue;
			}
			GameObject chapter;
			if (!chapters.TryGetValue(col[2], out chapter))
			{
				// Chapters are named by count and each new one sits 0.5 lower: the first at y 0,
				// the second at -0.5. They carry chart ID -1 and no event file.
				chapter = Node("Chapter_" + chapters.Count, baseList.transform, 0f, -0.5f * chapters.Count, -1, null);
				chapters.Add(col[2], chapter);
			}
			// For the row "7,event,A,e1", chapter A gets a leaf named e1 at local (0.3, 0) with
			// chart ID 7 and the asset EventFile/e1. Every leaf of a chapter gets that same local
			// spot, and a non-numeric first column throws from int.Parse.
			Node(col[3], chapter.transform, 0.3f, 0f, int.Parse(col[0]), Resources.Load("EventFile/" + col[3]) as TextAsset);
		}

		SpriteRenderer pageWindow;
		MemoryPage page = EventPage(eventCamera.transform, out pageWindow);
		EventManager eventManager = eventCamera.gameObject.AddComponent<EventManager>();
		Wire(eventManager, "pageObject", page);
		Wire(eventManager, "buttonClose", Button("ButtonEventClose", eventCamera.transform, 2.2f, 3.6f, 0.7f, 0.6f));
		Wire(eventManager, "buttonLine", Button("ButtonLine", eventCamera.transform, -2.0f, -3.7f, 0.8f, 0.6f));
		Wire(eventManager, "buttonTwitter", Button("ButtonTwitter", eventCamera.transform, -1.0f, -3.7f, 0.8f, 0.6f));
		Wire(eventManager, "dialogSendSNS", SendSNS("DialogSendSNS", eventDialogCamera));
		Wire(eventManager, "dialogSendResult", OneButton("DialogSendResult", eventDialogCamera));
		Wire(eventManager, "dialogTutorial", Tutorial("DialogEventTutorial", eventDialogCamera));
		Wire(eventManager, "dialogReview", Review("DialogEventReview", eventDialogCamera));
		// Adventure does not set eventType; here it is MEMORY.
		Wire(eventManager, "eventType", EVENT_TYPE.MEMORY);
		// This scene builds no GameMainManager.
		KeepNull(eventManager, "gameMainManager");

		MemoryManager manager = At("MemoryManager", MAIN_VIEW).AddComponent<MemoryManager>();
		// EventManager and MemoryManager refer to each other.
		Wire(eventManager, "memoryManager", manager);
		Wire(manager, "uiCamera", uiCamera);
		Wire(manager, "scrollListCamera", listCamera);
		Wire(manager, "memoryCamera", eventCamera);
		Wire(manager, "pageWindow", pageWindow);
		Wire(manager, "pageObject", page.transform.Find("Page").gameObject);
		Wire(manager, "baseList", baseList);
		// 開閉ボタンは画面上の帯(タイトルの両脇)に置く: その下端からリストが始まり、リストの見える範囲が画面の中央に来る
		Wire(manager, "buttonListClose", Button("ButtonListClose", null, -2.0f, 3.6f, 1.1f, 0.5f));
		Wire(manager, "buttonListOpen", Button("ButtonListOpen", null, 2.0f, 3.6f, 1.1f, 0.5f));
		Wire(manager, "eventManager", eventManager);
		// The UI and list cameras form the camera list, while the event and dialog cameras are
		// wired to their own fields.
		Wire(manager, "cameraList", new Camera[] { uiCamera, listCamera });
		Wire(manager, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(manager, "dialogReview", Review("DialogReview", dialogCamera));
		KeepNull(manager, "selectMemoryFile");
	}

	//!	@brief One row of the tree: button, arrow clip and MemoryData
	static GameObject Node(string _name, Transform _parent, float _x, float _y, int _chartID, TextAsset _event)
	{
		// Every row is a 4.6 by 0.45 button, so rows 0.5 apart leave a 0.05 gap.
		ButtonObject button = Button(_name, _parent, _x, _y, 4.6f, 0.45f);
		button.gameObject.AddComponent<Animation>();
		MemoryData memory = button.gameObject.AddComponent<MemoryData>();
		Wire(memory, "chartID", _chartID);
		Wire(memory, "eventData", _event);
		// basePosObject is passed to KeepNull, like the other fields this scene gives no object.
		KeepNull(memory, "basePosObject");
		return button.gameObject;
	}
}
