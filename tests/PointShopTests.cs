using System;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The point shop (in-app purchase through the billing stand-in, which answers unpaid; a
//!	paid answer is given by calling PointShopManager's success callbacks here): the two tabs of the
//!	POINT layout (the scene's), buying unpaid and paid, restore, the attention pop-up (also in the
//!	COLLECT layout) and the tutorial
//--------------------------------------------------------------------
public class PointShopTests : GameTest
{
	//! a fresh save with that much G, the tutorial seen or not
	void NewSave(int _money, bool _isTutorialSeen = true)
	{
		UserDataManager.SetMoney(_money);
		UserDataManager.SetTutorialFlag(7, _isTutorialSeen);
	}

	PointShopManager Shop()
	{
		return Find<PointShopManager>();
	}

	void Step(string _name)
	{
		Tap(_name);
		Run(1f);
	}

	//! the 奇想天外 tab, the attention pop-up closed if it opens
	void StrangTab()
	{
		Step("ButtonStrang");
		if (Shop().Getstate() == POINT_SHOP_STATE.ATTENTION_POP)
		{
			Step("ButtonOK");
		}
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());
	}

	//! the store answers after the payment (or restore) started: the stand-in has answered unpaid,
	//! then the test answers as a store that was paid, before the answer is applied
	void StoreAnswers(Action<PointShopManager> _answer)
	{
		for (int i = 0; i < 60 && Shop().Getstate() != POINT_SHOP_STATE.PURCHASE_REFLECTING; i++)
		{
			Run(GameHost.FRAME_TIME);
		}
		Assert.Equal(POINT_SHOP_STATE.PURCHASE_REFLECTING, Shop().Getstate());
		_answer(Shop());
		Run(1f);
	}

	static bool IsGreyedOut(string _name)
	{
		GameObject item = FindObject(_name);
		return item.GetComponent<ButtonObject>().IsNotUse() && item.transform.Find("NotUse") != null;
	}

	[Fact]
	public void TabsShowPacksAndCheatItemsOwnedGreyedOut()
	{
		NewSave(0);
		UserDataManager.SetCheat(5, true);
		Load("PointShop");
		Run(1f);

		Assert.Equal(POINT_SHOP_STATE.SELECT_POINT, Shop().Getstate());
		Assert.Contains("1,000G", Texts());
		Assert.Contains("120円", Texts());
		Assert.Contains("13,000G", Texts());
		Assert.Contains("1,200円", Texts());
		Assert.DoesNotContain("剛力の鬼面", Texts());

		StrangTab();
		Assert.Contains("剛力の鬼面", Texts());
		Assert.Contains("240円", Texts());
		Assert.DoesNotContain("1,000G", Texts());
		Assert.False(IsGreyedOut("CheatItem_4"));
		Assert.True(IsGreyedOut("CheatItem_5"));

		// an owned item opens no purchase
		Step("CheatItem_5");
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());

		// back to the packs
		Step("ButtonPoint");
		Assert.Equal(POINT_SHOP_STATE.SELECT_POINT, Shop().Getstate());
		Assert.Contains("1,000G", Texts());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void UnpaidBuyGrantsNothingAndReturnsToTheList()
	{
		NewSave(0);
		Load("PointShop");
		Run(1f);

		Step("PointItem_1");
		Assert.Equal(POINT_SHOP_STATE.DIALOG_BUY_POINT, Shop().Getstate());
		Assert.Contains("3,300G", Texts());
		Assert.Contains("360円", Texts());
		Step("ButtonYes");
		Assert.Equal(POINT_SHOP_STATE.SELECT_POINT, Shop().Getstate());
		Assert.Equal(0, UserDataManager.GetMoney());
		Assert.Null(FindObject("Connecting"));

		StrangTab();
		Step("CheatItem_6");
		Assert.Contains("よろず屋の品が半額になる。", Texts());
		Step("ButtonYes");
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());
		Assert.False(UserDataManager.GetCheat(6));
		Assert.False(IsGreyedOut("CheatItem_6"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PaidBuyAddsGOrSetsTheCheat()
	{
		NewSave(100);
		Load("PointShop");
		Run(1f);

		Step("PointItem_1");
		Tap("ButtonYes");
		StoreAnswers(_m => _m.onPurchaseSuccessful("point_1"));
		Assert.Equal(3400, UserDataManager.GetMoney());
		Assert.Equal(POINT_SHOP_STATE.SELECT_POINT, Shop().Getstate());

		StrangTab();
		Step("CheatItem_4");
		Tap("ButtonYes");
		StoreAnswers(_m => _m.onPurchaseSuccessful("cheat_4"));
		Assert.True(UserDataManager.GetCheat(4));
		Assert.True(IsGreyedOut("CheatItem_4"));
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());
		Assert.Equal(3400, UserDataManager.GetMoney());

		// owned now: no second purchase
		Step("CheatItem_4");
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RestoreAppliesEachReturnedItem()
	{
		NewSave(0);
		Load("PointShop");
		Run(1f);
		StrangTab();

		Tap("ButtonRestore");
		StoreAnswers(_m => _m.onRestoreSuccessful("cheat_4,cheat_6"));
		Assert.True(UserDataManager.GetCheat(4));
		Assert.False(UserDataManager.GetCheat(5));
		Assert.True(UserDataManager.GetCheat(6));
		Assert.True(IsGreyedOut("CheatItem_4"));
		Assert.False(IsGreyedOut("CheatItem_5"));
		Assert.True(IsGreyedOut("CheatItem_6"));
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());

		// with nothing to restore (the stand-in's answer) nothing changes
		Step("ButtonRestore");
		Assert.True(UserDataManager.GetCheat(4));
		Assert.False(UserDataManager.GetCheat(5));
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RestoreAfterABuyDoesNotGrantThePackAgain()
	{
		NewSave(0);
		Load("PointShop");
		Run(1f);

		Step("PointItem_0");
		Tap("ButtonYes");
		StoreAnswers(_m => _m.onPurchaseSuccessful("point_0"));
		Assert.Equal(1000, UserDataManager.GetMoney());

		Step("ButtonRestore");
		Assert.Equal(1000, UserDataManager.GetMoney());
		Assert.Equal(POINT_SHOP_STATE.SELECT_POINT, Shop().Getstate());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AttentionOnceARunAndTutorialOnce()
	{
		NewSave(0, false);
		Load("PointShop");
		Run(1f);
		Assert.Equal(POINT_SHOP_STATE.TUTORIAL, Shop().Getstate());
		Step("ButtonTutorialClose");
		Assert.True(UserDataManager.GetTutorialFlag(7));
		Assert.Equal(POINT_SHOP_STATE.SELECT_POINT, Shop().Getstate());

		// the first 奇想天外 tab of the run shows the attention
		Step("ButtonStrang");
		Assert.Equal(POINT_SHOP_STATE.ATTENTION_POP, Shop().Getstate());
		Assert.Contains("奇想天外の品は\n一度買えばずっと有効です", Texts());
		Step("ButtonOK");
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());
		Step("ButtonPoint");
		Step("ButtonStrang");
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());

		// next visit: neither
		Load("PointShop");
		Run(1f);
		Assert.Equal(POINT_SHOP_STATE.SELECT_POINT, Shop().Getstate());
		Step("ButtonStrang");
		Assert.Equal(POINT_SHOP_STATE.SELECT_STRANG, Shop().Getstate());
		Assert.Empty(EngineHost.Exceptions);
	}

	//! the scene with the COLLECT layout, set before the manager's first frame
	void LoadCollect()
	{
		EngineHost.LoadScene("PointShop");
		SceneKit.Wire(Shop(), "listType", LIST_TYPE.COLLECT);
		Run(1f);
	}

	[Fact]
	public void CollectLayoutShowsOneListAndTheAttentionOnceARun()
	{
		NewSave(0);
		LoadCollect();
		Assert.Equal(POINT_SHOP_STATE.ATTENTION_POP, Shop().Getstate());
		Step("ButtonOK");
		Assert.Equal(POINT_SHOP_STATE.SELECT, Shop().Getstate());
		Assert.Contains("1,000G", Texts());
		Assert.Contains("剛力の鬼面", Texts());
		Assert.Null(FindObject("ButtonStrang"));

		// a purchase, unpaid, returns to the one list
		Step("ListPointItem_0");
		Assert.Equal(POINT_SHOP_STATE.DIALOG_BUY, Shop().Getstate());
		Step("ButtonYes");
		Assert.Equal(POINT_SHOP_STATE.SELECT, Shop().Getstate());
		Assert.Equal(0, UserDataManager.GetMoney());

		LoadCollect();
		Assert.Equal(POINT_SHOP_STATE.SELECT, Shop().Getstate());
		Assert.Empty(EngineHost.Exceptions);
	}
}
