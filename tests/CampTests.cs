/*
 * Drives the Camp, Adventure and item-list scenes through the test host and checks both the saved
 * player data and what the screens show. Each test first writes a save with NewSave and, where
 * needed, SetSlot. It then loads a scene, taps through it with Step and compares the results.
 * Step, Shown and SpriteOf are small helpers that tap, wait and then read a displayed number or a
 * sprite name. The recovery time is always set well ahead unless a test sets it itself, so the
 * clock's HP recovery cannot change HP mid-test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The inn, the Camp and using items: stay for a price (Camp and Adventure), equip items
//!	from the item list, expiring slots, item effects on recovery and kill money, the Camp (status,
//!	slots, hint) and the Camp and item-list tutorials
//--------------------------------------------------------------------
public class CampTests : GameTest
{
	/// <summary>
	/// Item IDs used as item list entries ("item_" + ID) and as slot contents.
	/// </summary>
	const int ITEM_MONEY = 3;		// 招き猫の小判 (3600 s)
	const int ITEM_EXP = 4;			// 修行の鉢巻

	//! a save as a player has it: fresh, the clock's HP recovery not due, the tutorials seen or not
	void NewSave(int _hp, int _money, bool _isTutorialSeen = true)
	{
		UserDataManager.SetHP(_hp);
		UserDataManager.SetMoney(_money);
		UserDataManager.SetRecoveryTime(DateTime.Now.AddHours(1));
		// Only these tutorial flags are written. The Camp test below reads flag 5 for the Camp
		// tutorial and flag 3 for the item list tutorial.
		foreach (int flag in new int[] { 0, 1, 2, 3, 5 })
		{
			UserDataManager.SetTutorialFlag(flag, _isTutorialSeen);
		}
	}

	void SetSlot(int _slot, int _item, DateTime _endTime)
	{
		UserDataManager.itemSlotList[_slot].itemIndex = _item;
		UserDataManager.itemSlotList[_slot].endTime = _endTime;
		// Saving right after the change makes the stored slot data match the in-memory list before
		// a scene reads it.
		UserDataManager.SaveItemSlot();
	}

	void Step(string _name)
	{
		// A tap followed by one second of running, enough for the dialog or scene change that the
		// tap starts.
		Tap(_name);
		Run(1f);
	}

	static int Shown(string _parent, string _number)
	{
		// Reads the value that a SpriteNumber child of the named object is displaying, so the
		// assertions check the screen and not only the save.
		return FindObject(_parent).transform.Find(_number).GetComponent<SpriteNumber>().GetNumber();
	}

	static string SpriteOf(string _parent, string _child)
	{
		Sprite sprite = FindObject(_parent).transform.Find(_child).GetComponent<SpriteRenderer>().sprite;
		// Returns null for an empty renderer, so an assertion can compare sprite names directly.
		return sprite == null ? null : sprite.name;
	}

	//--------------------------------------------------------------------
	// Inn
	//--------------------------------------------------------------------
	[Fact]
	public void CampInnFillsHpForItsPrice()
	{
		NewSave(10, 1000);
		int maxHp = CommonProcess.GetMaxHP();
		Load("Camp");
		Run(1f);
		Assert.Equal(10, Shown("StatusWindow", "NowHp"));

		Step("ButtonHotel");
		// The price is the missing HP. For example, with max HP 100 and HP 10 the dialog shows
		// "90G".
		Assert.Contains((maxHp - 10) + "G", Texts());
		Step("ButtonYes");

		Assert.Equal(maxHp, UserDataManager.GetHP());
		Assert.Equal(1000 - (maxHp - 10), UserDataManager.GetMoney());
		// Checks the saved value as well as the in-memory one, so a stay also persists.
		Assert.Equal(maxHp, PlayerPrefs.GetInt(SaveParamConst.NOW_HP));
		Assert.Equal(maxHp, Shown("StatusWindow", "NowHp"));
		Assert.Equal(1000 - (maxHp - 10), Shown("StatusWindow", "Money"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CampInnRules_FullHpNoDialog_HalfPriceCheat_ShortMoneyGoesToPointShop()
	{
		NewSave(100, 0);
		int maxHp = CommonProcess.GetMaxHP();
		UserDataManager.SetHP(maxHp);
		Load("Camp");
		Run(1f);
		Step("ButtonHotel");
		// At full HP the hotel button opens no stay dialog at all.
		Assert.Null(FindObject("DialogStay"));

		// 宿代半額のチート、お金が足りない
		UserDataManager.SetHP(10);
		UserDataManager.SetCheat(5, true);
		// One gold short of the halved price, with integer division. With max HP 100: (100 - 10) /
		// 2 = 45, so the money is 44 and the stay must be refused.
		UserDataManager.SetMoney((maxHp - 10) / 2 - 1);
		Step("ButtonHotel");
		Assert.Contains((maxHp - 10) / 2 + "G", Texts());
		Step("ButtonYes");
		// A refused stay leaves both HP and money unchanged and offers the point shop instead.
		Assert.Equal(10, UserDataManager.GetHP());
		Assert.Equal((maxHp - 10) / 2 - 1, UserDataManager.GetMoney());
		Assert.NotNull(FindObject("DialogMovePointShop"));

		Step("ButtonYes");
		Run(2f);
		Assert.True(IsLoaded("PointShop"));
	}

	[Fact]
	public void AdventureInnOpensAtHp0AndByTappingThePlayerWhileHurt()
	{
		NewSave(1, 1000);
		int maxHp = CommonProcess.GetMaxHP();
		UserDataManager.SetChartNowPosition(5);		// 青葉の街道 (ミッション)
		Load("Adventure");
		GameMainManager main = Find<GameMainManager>();
		// Waits for at least two enemies, because the swipe below needs two paths.
		Assert.True(RunUntil(() => main.GetState() == MAIN_STATE.MAIN && Enemies().Count >= 2, 15f), "the battle runs");

		// 傷ついたプレイヤーをタップ
		Step("Player");
		// Tapping the player at HP 1 opens the stay dialog priced at max HP - 1. Choosing No
		// returns to the battle state.
		Assert.Contains((maxHp - 1) + "G", Texts());
		Step("ButtonNo");
		Assert.Equal(MAIN_STATE.MAIN, main.GetState());

		// スキル攻撃の反撃でHP0になると宿泊ダイアログが開く(料金は最大HP)
		Command("swipe " + string.Join(" ", Enemies().GetRange(0, 2)));
		Assert.True(RunUntil(() => main.GetState() == MAIN_STATE.STAY, 6f), "the stay dialog opens at HP 0");
		Assert.Equal(0, UserDataManager.GetHP());
		Run(1f);
		Assert.Contains(maxHp + "G", Texts());
		// Read after the battle, so the expected balance below is this amount minus the full max
		// HP.
		int money = UserDataManager.GetMoney();		// 倒した敵の分を含む
		Step("ButtonYes");

		Assert.Equal(maxHp, UserDataManager.GetHP());
		Assert.Equal(money - maxHp, UserDataManager.GetMoney());
	}

	[Fact]
	public void AnEquippedItemRaisesTheKillMoneyInBattle()
	{
		// 招き猫の小判: 倒した敵のお金が1.2倍 (LV99なら一撃で倒せる)
		NewSave(100, 0);
		UserDataManager.SetLV(99);
		SetSlot(0, ITEM_MONEY, DateTime.Now.AddHours(1));
		UserDataManager.SetChartNowPosition(5);
		Load("Adventure");
		GameMainManager main = Find<GameMainManager>();
		Assert.True(RunUntil(() => main.GetState() == MAIN_STATE.MAIN && Enemies().Count >= 1, 15f), "the battle runs");

		EnemyData enemy = null;
		foreach (EnemyData e in UnityEngine.Object.FindObjectsOfType(typeof(EnemyData)))
		{
			// Takes an active enemy whose ID is at or above 1000. If several match, the last one
			// found is used.
			if (e.gameObject.activeInHierarchy && e.GetID() >= 1000)
			{
				enemy = e;
			}
		}
		Assert.NotNull(enemy);
		string path = enemy.transform.parent.parent.name + "/Enemy/" + enemy.gameObject.name;
		int reward = enemy.GetMoney();
		// Up to five taps, each waiting up to 1.5 s for the enemy's HP to reach 0. The loop stops
		// as soon as it has fallen.
		for (int i = 0; i < 5 && enemy.GetHP() > 0; i++)
		{
			Command("tap " + path);
			RunUntil(() => enemy.GetHP() <= 0, 1.5f);
		}
		// The money started at 0, so the balance is exactly the boosted reward, floored. For
		// example, a reward of 7 gives 7 × 1.2 = 8.4, so 8.
		Assert.Equal(Mathf.FloorToInt(reward * 1.2f), UserDataManager.GetMoney());
	}

	//! the enemies to fight on the field, by path (not the villagers: hitting one heals the player)
	static List<string> Enemies()
	{
		List<string> names = new List<string>();
		foreach (EnemyData enemy in UnityEngine.Object.FindObjectsOfType(typeof(EnemyData)))
		{
			if (enemy.gameObject.activeInHierarchy && enemy.GetEnemyType() != ENEMY_TYPE.ENEMY_BAD)
			{
				// The path is the grandparent's name, "/Enemy/" and the enemy's name, which is the
				// form the tap and swipe commands take.
				names.Add(enemy.transform.parent.parent.name + "/Enemy/" + enemy.gameObject.name);
			}
		}
		return names;
	}

	//--------------------------------------------------------------------
	// Items
	//--------------------------------------------------------------------
	[Fact]
	public void UsingAnOwnedItemPutsItIntoASlotAndSaves()
	{
		NewSave(10, 0);
		UserDataManager.SetItemStock(ITEM_MONEY, 2);
		Load("Camp");
		Run(1f);

		Step("ButtonCampShop");
		Assert.Equal(2, Shown("item_" + ITEM_MONEY, "ItemNum"));
		Step("item_" + ITEM_MONEY);
		Assert.Contains("招き猫の小判", Texts());
		Step("ButtonYes");

		// Stock drops from 2 to 1, and slot 0 is the one filled.
		Assert.Equal(1, PlayerPrefs.GetInt(SaveParamConst.ITEM_STOCK + ITEM_MONEY));
		Assert.Equal(ITEM_MONEY, PlayerPrefs.GetInt(SaveParamConst.ITEM_SLOT + 0));
		// Rereads the slots from the saved data, so the end time checked is the one that was
		// stored.
		UserDataManager.LoadItemSlot();
		double left = (UserDataManager.itemSlotList[0].endTime - DateTime.Now).TotalSeconds;
		// One hour of use, allowing up to ten seconds for the taps and runs since the item was
		// used.
		Assert.InRange(left, 3590, 3600);

		// リストを閉じるとキャンプの装備スロットに出る
		Step("ButtonItemListClose");
		Assert.Equal("item_" + ITEM_MONEY, SpriteOf("Slot_0", "itemName"));
		Assert.Equal("EquipItem_" + ITEM_MONEY, SpriteOf("Slot_0", "itemEffect"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheSameItemAddsItsTimeUpTo100Hours()
	{
		NewSave(10, 0);
		UserDataManager.SetItemStock(ITEM_MONEY, 2);
		SetSlot(1, ITEM_MONEY, DateTime.Now.AddHours(99));
		Load("Camp");
		Run(1f);

		Step("ButtonCampShop");
		Step("item_" + ITEM_MONEY);
		Step("ButtonYes");

		UserDataManager.LoadItemSlot();
		// Slot 0 stays empty: using the same item extends its existing slot rather than taking a
		// free one.
		Assert.Equal(-1, UserDataManager.itemSlotList[0].itemIndex);
		Assert.Equal(ITEM_MONEY, UserDataManager.itemSlotList[1].itemIndex);
		// 99 hours plus the item's hour gives 100. The remaining time has already fallen slightly
		// below that, which is why the display below reads 99 hours.
		Assert.InRange((UserDataManager.itemSlotList[1].endTime - DateTime.Now).TotalHours, 99.9, 100.0);
		Assert.Equal(1, UserDataManager.GetItemStock(ITEM_MONEY));
		// 残り時間は日をまたいでも時間で出る
		Assert.Equal(99, Shown("ItemSlot_1", "Time/Hour"));
	}

	[Fact]
	public void AnItemNotOwnedOrTheShopButtonOffersTheItemShop()
	{
		NewSave(10, 0);
		Load("Camp");
		Run(1f);
		Step("ButtonCampShop");

		Step("ButtonItemListShop");
		Assert.Contains("よろず屋へ\n移動しますか？", Texts());
		// Choosing No keeps the item list open, so the unowned item can be tapped next.
		Step("ButtonNo");

		Step("item_" + ITEM_EXP);
		Assert.Contains("アイテムがありません\n\nよろず屋へ\n移動しますか？", Texts());
		Step("ButtonYes");
		Run(2f);
		Assert.True(IsLoaded("Shop"));
	}

	[Fact]
	public void ExpiredSlotsEmptyThemselves()
	{
		NewSave(10, 0);
		// Slot 0 expired 5 s before the load. Slot 2 is still running when the Camp opens and
		// expires shortly after.
		SetSlot(0, ITEM_MONEY, DateTime.Now.AddSeconds(-5));
		SetSlot(2, ITEM_EXP, DateTime.Now.AddSeconds(2.5));
		Load("Camp");
		Run(1f);

		// 期限切れはキャンプで空く
		Assert.Equal(-1, PlayerPrefs.GetInt(SaveParamConst.ITEM_SLOT + 0));
		Assert.Equal("item_none", SpriteOf("Slot_0", "itemName"));
		Assert.Equal("item_" + ITEM_EXP, SpriteOf("Slot_2", "itemName"));

		// リストのスロットも時間が来たら空く
		Tap("ButtonCampShop");
		// Only a short run here, so slot 2 still holds its item when it is first checked below.
		Run(0.1f);
		ItemSlot slot = FindObject("ItemSlot_2").GetComponent<ItemSlot>();
		Assert.Equal(ITEM_EXP, slot.GetItemID());
		Assert.True(RunUntil(() => slot.GetItemID() == -1, 4f), "the slot empties at its end time");
		// When the slot empties in the list, the saved slot is cleared as well.
		Assert.Equal(-1, PlayerPrefs.GetInt(SaveParamConst.ITEM_SLOT + 2));
	}

	[Fact]
	public void EquippedItemsSpeedUpAndRaiseHpRecovery()
	{
		// 薬草茶(回復量1.5倍)と癒しの香(回復間隔半分): 40秒遅れの回復は (40/30)*20+20 = 40、1.5倍で 60
		NewSave(10, 0);
		SetSlot(0, 0, DateTime.Now.AddHours(1));
		SetSlot(1, 2, DateTime.Now.AddHours(1));
		UserDataManager.SetRecoveryTime(DateTime.Now.AddSeconds(-40));
		Load("Camp");
		Run(0.5f);
		// The 60 from the comment above, added to the starting HP of 10.
		Assert.Equal(70, UserDataManager.GetHP());
	}

	//--------------------------------------------------------------------
	// Camp
	//--------------------------------------------------------------------
	[Fact]
	public void CampShowsStatusSlotsAndHint()
	{
		NewSave(10, 1234);
		UserDataManager.SetLV(2);
		SetSlot(3, ITEM_EXP, DateTime.Now.AddHours(1));
		Load("Camp");
		Run(1f);

		string[] levelData;
		// levelData[1] is the value the status window is expected to show as max HP for level 2.
		CommonProcess.GetPlayerData(2, out levelData);
		Assert.Equal(2, Shown("StatusWindow", "Lv"));
		Assert.Equal(10, Shown("StatusWindow", "NowHp"));
		Assert.Equal(int.Parse(levelData[1]), Shown("StatusWindow", "MaxHp"));
		Assert.Equal(1234, Shown("StatusWindow", "Money"));
		Assert.Equal("item_none", SpriteOf("Slot_0", "itemName"));
		Assert.Equal("item_" + ITEM_EXP, SpriteOf("Slot_3", "itemName"));
		// Only the prefix is checked, since which hint is shown is not fixed.
		Assert.StartsWith("hint_", SpriteOf("HintWindow", "hintText"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CampAndItemListTutorialsOpenOnce()
	{
		NewSave(10, 0, false);
		Load("Camp");
		Run(1f);
		Assert.Equal("howto_camp_01", SpriteOf("DialogTutorial", "TutorialImage"));
		Step("ButtonTutorialClose");
		// Closing the Camp tutorial sets flag 5. The item list tutorial below sets flag 3.
		Assert.True(UserDataManager.GetTutorialFlag(5));

		Step("ButtonCampShop");
		Assert.Equal("howto_item_01", SpriteOf("DialogTutorial", "TutorialImage"));
		Step("ButtonTutorialClose");
		Assert.True(UserDataManager.GetTutorialFlag(3));
		// The item list itself is open behind the tutorial.
		Assert.NotNull(FindObject("item_0"));

		// 2度目は出ない
		Step("ButtonItemListClose");
		Step("ButtonCampShop");
		Assert.Null(FindObject("DialogTutorial"));
		Assert.NotNull(FindObject("item_0"));

		// Loading the scene again checks that the saved flag, and not only the scene's own state,
		// keeps the tutorial closed.
		EngineHost.LoadScene("Camp");
		Run(1f);
		Assert.Null(FindObject("DialogTutorial"));
	}
}
