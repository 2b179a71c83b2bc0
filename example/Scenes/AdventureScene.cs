/*
 * Builds the Adventure battle scene from plain objects and components, then wires each manager's
 * fields to the parts it works with. Build runs top to bottom: the cameras and GameMainManager,
 * then the background, the spawn points under EnemyManager, the interrupt banner, the player with
 * its effects, the combo, target-count and item-button HUD, and the story event page.
 * GameMainManager's references are wired last, once every part exists. Several managers point at
 * each other (PlayerManager and SwipHitCheck, EventManager and GameMainManager, InterruptManager
 * and GameMainManager), so each back reference is set after both sides have been created.
 */
using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Adventure": the battle field (GameMainManager on Camera_Main), player, 8 spawn
//!	points, background, interrupt banner, story event camera, dialogs and the CommonUI
//--------------------------------------------------------------------
public static class AdventureScene
{
	public static void Build()
	{
		// 共通オブジェクトを用意するメインマネージャーが最初に起きる(EnemyManager.AwakeがFadeManagerを使う)
		Camera mainCamera = Cam("Camera_Main", MAIN_VIEW, 0f);
		GameMainManager main = mainCamera.gameObject.AddComponent<GameMainManager>();
		CommonUIManager commonUI = CommonUI();
		// The UI camera is found by name under the object CommonUI returns; it later goes into
		// GameMainManager's camera list.
		Camera uiCamera = commonUI.transform.Find("Camera_UI").GetComponent<Camera>();
		Camera dialogCamera = Cam("Camera_Dialog", DIALOG_VIEW, 10f);
		Camera dialogCamera2 = Cam("Camera_Dialog2", DIALOG2_VIEW, 11f);

		// 背景
		BGManager bgManager = At("BG", MAIN_VIEW).AddComponent<BGManager>();
		KeepNull(bgManager, "bgObject");

		// 敵の出現位置 (上下2列)
		GameObject enemies = At("EnemyManager", MAIN_VIEW);
		for (int i = 0; i < 8; i++)
		{
			// Two rows of four: x = -2.0 + (i % 4) * 1.33 gives columns at -2.0, -0.67, 0.66 and
			// 1.99, and i < 4 selects the upper row at y 1.4, the rest at -0.2, so Pop_5 sits at
			// (-0.67, -0.2).
			GameObject pop = Obj("Pop_" + i, enemies.transform, -2.0f + (i % 4) * 1.33f, (i < 4) ? 1.4f : -0.2f);
			pop.AddComponent<Animation>();
			Obj("Enemy", pop.transform);
			// Each pop window floats 0.9 above its point, with the message, name and HP texts
			// stacked 0.2 apart.
			GameObject window = Obj("popwindow", pop.transform, 0f, 0.9f);
			PopWindow popWindow = window.AddComponent<PopWindow>();
			Wire(popWindow, "message", Text("Message", window.transform, 0f, 0.2f));
			Wire(popWindow, "enemyName", Text("Name", window.transform, 0f, 0f));
			Wire(popWindow, "enemyHp", Text("HP", window.transform, 0f, -0.2f));
			KeepNull(popWindow, "enemyData");
			KeepNull(pop.AddComponent<PoPManager>(), "enemy", "touchManager");
		}
		// EnemyManager is added to the parent only after all eight Pop_ children and their windows
		// exist.
		EnemyManager enemyManager = enemies.AddComponent<EnemyManager>();
		Wire(enemyManager, "mainCamera", mainCamera);

		// 割り込み(ミッション開始・クリア)
		GameObject interrupt = At("Interrupt", MAIN_VIEW, 0f, 0.6f);
		interrupt.AddComponent<Animation>();
		Text("Text", interrupt.transform);
		InterruptManager interruptManager = interrupt.AddComponent<InterruptManager>();

		// プレイヤー
		GameObject player = At("Player", MAIN_VIEW, 0f, -2.2f);
		GameObject chara = Obj("CharaImage", player.transform);
		chara.AddComponent<SpriteRenderer>();
		chara.AddComponent<Animator>();
		BoxCollider2D playerCollider = player.AddComponent<BoxCollider2D>();
		// The hit box is 0.8 wide and 1.2 tall in world units, centred on the Player object.
		playerCollider.size = new Vector2(0.8f, 1.2f);
		PlayerManager playerManager = player.AddComponent<PlayerManager>();
		Wire(playerManager, "mainCamera", mainCamera);
		Wire(playerManager, "enemyManager", enemyManager);
		Wire(playerManager, "myCollider", playerCollider);
		Wire(playerManager, "interruptManager", interruptManager);
		GameObject[] effects = new GameObject[6];
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i] = Effect("AttackEffect_" + i);
		}
		// The six attack effects go in as one array; the level-up effect is built the same way,
		// but only its AttackEffect component is wired.
		Wire(playerManager, "attackEffectList", effects);
		Wire(playerManager, "effectLevelUp", Effect("EffectLevelUp").GetComponent<AttackEffect>());
		SpriteNumber attackPoint = Number("AttackPoint", null);
		attackPoint.gameObject.AddComponent<Animation>();
		// The damage number starts out inactive.
		attackPoint.gameObject.SetActive(false);
		Wire(playerManager, "attackPoint", attackPoint);
		SwipHitCheck swip = player.AddComponent<SwipHitCheck>();
		Wire(swip, "playerManager", playerManager);
		Wire(swip, "mainCamera", mainCamera);
		Wire(swip, "enemyManager", enemyManager);
		// SwipHitCheck sits on the player, and PlayerManager and it refer to each other, so this
		// back reference is set once both exist.
		Wire(playerManager, "swipHitCheck", swip);

		// コンボ数と50コンボ毎の回復表示(UIカメラ側)
		GameObject combo = At("Combo", UI_VIEW, 1.6f, 1.9f);
		combo.AddComponent<Animation>();
		Number("Num", combo.transform);
		Sprite("Hit", combo.transform, 0.7f, 0f);
		GameObject hpBonus = Obj("HpBonus", combo.transform, 0f, -0.5f);
		hpBonus.AddComponent<Animation>();
		ComboChecker comboChecker = combo.AddComponent<ComboChecker>();
		Wire(comboChecker, "hpBonus", hpBonus);
		Wire(playerManager, "comboChecker", comboChecker);

		// ミッションの残り討伐数(UIカメラ側)
		SpriteNumber targetCount = Number("TargetCount", null, UI_VIEW.x - 1.6f, UI_VIEW.y + 1.9f);

		// アイテムボタン(UIカメラ側)
		ButtonObject buttonItem = Button("ButtonItem", null, UI_VIEW.x - 2.3f, UI_VIEW.y - 2.7f, 0.8f, 0.8f);
		for (int i = 0; i < 4; i++)
		{
			// A 2 by 2 grid above the item button: x = -0.3 + (i % 2) * 0.6 and y = 0.9 + (i / 2)
			// * 0.4 with integer division, so slot 3 lands at (0.3, 1.3). Each slot also gets its
			// index.
			GameObject slot = Obj("ItemSrot_mini_" + i, buttonItem.transform, -0.3f + (i % 2) * 0.6f, 0.9f + (i / 2) * 0.4f);
			Sprite("ItemImage", slot.transform, 0f, 0f, true);
			Wire(slot.AddComponent<ItemSlotMini>(), "slotIndex", i);
		}

		// イベント(回想)画面
		Camera eventCamera = Cam("Camera_Event", EVENT_VIEW, 20f);
		eventCamera.gameObject.AddComponent<Animation>();
		Camera eventDialogCamera = Cam("Camera_EventDialog", EVENT_DIALOG_VIEW, 21f);
		SpriteRenderer pageWindow;
		// EventPage returns the page and hands back its window sprite through the out parameter;
		// GameMainManager receives both the window and the page's child Page.
		MemoryPage page = EventPage(eventCamera.transform, out pageWindow);
		EventManager eventManager = eventCamera.gameObject.AddComponent<EventManager>();
		Wire(eventManager, "pageObject", page);
		Wire(eventManager, "buttonLine", Button("ButtonLine", eventCamera.transform, -2.0f, -3.7f, 0.8f, 0.6f));
		Wire(eventManager, "buttonTwitter", Button("ButtonTwitter", eventCamera.transform, -1.0f, -3.7f, 0.8f, 0.6f));
		Wire(eventManager, "dialogSendSNS", SendSNS("DialogSendSNS", eventDialogCamera));
		Wire(eventManager, "dialogSendResult", OneButton("DialogSendResult", eventDialogCamera));
		Wire(eventManager, "dialogTutorial", Tutorial("DialogEventTutorial", eventDialogCamera));
		Wire(eventManager, "dialogReview", Review("DialogReview", eventDialogCamera));
		// This scene passes buttonClose and memoryManager to KeepNull, while the Memory scene
		// wires both.
		KeepNull(eventManager, "buttonClose", "memoryManager");

		// メインマネージャー
		Wire(main, "uiCamera", uiCamera);
		Wire(main, "dialogCmaera", dialogCamera);
		Wire(main, "bgManager", bgManager);
		Wire(main, "enemyManager", enemyManager);
		Wire(main, "playerManager", playerManager);
		Wire(main, "targetCount", targetCount);
		Wire(main, "dialogStay", Stay("DialogStay", dialogCamera));
		Wire(main, "dialogResult", OneButton("DialogResult", dialogCamera));
		Wire(main, "dialogMovePointShop", YesNo("DialogMovePointShop", dialogCamera));
		Wire(main, "dialogTutorial", Tutorial("DialogTutorial", dialogCamera));
		Wire(main, "buttonItem", buttonItem);
		Wire(main, "dialogItemList", ItemList("DialogItemList", dialogCamera, dialogCamera2));
		Wire(main, "interruptManager", interruptManager);
		Wire(main, "eventCamera", eventCamera);
		Wire(main, "eventManager", eventManager);
		// Only the main and UI cameras go into this list; the dialog and event cameras are wired
		// to their own fields.
		Wire(main, "cameraList", new Camera[] { mainCamera, uiCamera });
		Wire(main, "pageWindow", pageWindow);
		Wire(main, "pageObject", page.transform.Find("Page").gameObject);
		Wire(eventManager, "gameMainManager", main);
		// InterruptManager's back reference is a public field, assigned directly instead of
		// through Wire.
		interruptManager.gameMainManager = main;
	}

	//!	@brief A hit effect the player's attacks copy (0: plain, 1-5: the element items), kept hidden
	static GameObject Effect(string _name)
	{
		GameObject obj = At(_name, MAIN_VIEW);
		GameObject effect = Obj("Effect", obj.transform);
		effect.AddComponent<Animator>();
		effect.AddComponent<AttackEffectAnimation>();
		// AttackEffect goes on the outer object and the animation parts on its child Effect; the
		// object is deactivated before it is returned.
		KeepNull(obj.AddComponent<AttackEffect>(), "attackEffectAnimation");
		obj.SetActive(false);
		return obj;
	}
}
