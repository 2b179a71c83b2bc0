using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The item shop: the list (name, price, half price with cheat 6, owned count), buying with
//!	G, too little G (offer of the point shop), the stock cap (sold out) and the shop tutorial
//--------------------------------------------------------------------
public class ShopTests : GameTest
{
	const int ITEM = 0;			// 薬草茶, 100G

	//! a fresh save with that much G, the tutorial seen or not
	void NewSave(int _money, bool _isTutorialSeen = true)
	{
		UserDataManager.SetMoney(_money);
		UserDataManager.SetTutorialFlag(6, _isTutorialSeen);
	}

	void Step(string _name)
	{
		Tap(_name);
		Run(1f);
	}

	ShopManager Shop()
	{
		return Find<ShopManager>();
	}

	//! the list and its dialog show name, price and owned count; Yes buys one, No nothing; cheat 6
	//! halves the price in the list, the dialog and the purchase
	[Fact]
	public void ListShowsNamePriceAndOwnedCountAndYesBuysOneAtFullOrHalfPrice()
	{
		NewSave(1000);
		UserDataManager.SetItemStock(ITEM, 3);
		Load("Shop");
		Run(1f);

		Assert.Contains("薬草茶", Texts());
		Assert.Contains("100G", Texts());
		Assert.Contains("雷の札", Texts());
		Assert.Null(FindObject("ShopItem_0/HalfPrice"));

		Step("ShopItem_0");
		Assert.Equal(SHOP_STATE.DIALOG_BUY, Shop().Getstate());
		Assert.Contains("値段：100G", Texts());
		Assert.Contains("所持数：3", Texts());

		// No buys nothing
		Step("ButtonNo");
		Assert.Equal(3, UserDataManager.GetItemStock(ITEM));
		Assert.Equal(1000, UserDataManager.GetMoney());
		Assert.Equal(SHOP_STATE.SELECT, Shop().Getstate());

		Step("ShopItem_0");
		Step("ButtonYes");
		Assert.Equal(4, UserDataManager.GetItemStock(ITEM));
		Assert.Equal(900, UserDataManager.GetMoney());
		Assert.Equal(SHOP_STATE.SELECT, Shop().Getstate());

		// half price
		UserDataManager.SetCheat(6, true);
		Load("Shop");
		Run(1f);
		Assert.Contains("50G", Texts());
		Assert.NotNull(FindObject("ShopItem_0/HalfPrice"));

		Step("ShopItem_0");
		Assert.Contains("値段：50G", Texts());
		Assert.Contains("所持数：4", Texts());
		Step("ButtonYes");
		Assert.Equal(5, UserDataManager.GetItemStock(ITEM));
		Assert.Equal(850, UserDataManager.GetMoney());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TooLittleMoneyOffersThePointShop()
	{
		NewSave(99);
		Load("Shop");
		Run(1f);

		Step("ShopItem_0");
		Step("ButtonYes");
		Assert.Equal(SHOP_STATE.DIALOG_MOVE_POINT_SHOP, Shop().Getstate());
		Assert.Contains("お金が足りません\nポイントショップへ\n移動しますか？", Texts());
		Assert.Equal(0, UserDataManager.GetItemStock(ITEM));
		Assert.Equal(99, UserDataManager.GetMoney());

		// No: back to the list, nothing bought
		Step("ButtonNo");
		Assert.Equal(SHOP_STATE.SELECT, Shop().Getstate());

		// Yes: the point shop
		Step("ShopItem_0");
		Step("ButtonYes");
		Step("ButtonYes");
		Assert.True(RunUntil(() => IsLoaded("PointShop"), 10f), "PointShop is loaded");
		Assert.Equal(0, UserDataManager.GetItemStock(ITEM));
		Assert.Equal(99, UserDataManager.GetMoney());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AtTheStockCapTheItemIsSoldOut()
	{
		NewSave(1000);
		UserDataManager.SetItemStock(ITEM, 14);
		Load("Shop");
		Run(1f);
		Assert.NotNull(FindObject("ShopItem_0/Price"));
		Assert.Null(FindObject("ShopItem_0/sellout"));

		// the 15th is bought, then the item is sold out
		Step("ShopItem_0");
		Step("ButtonYes");
		Assert.Equal(15, UserDataManager.GetItemStock(ITEM));
		Assert.Equal(900, UserDataManager.GetMoney());
		Assert.NotNull(FindObject("ShopItem_0/sellout"));
		Assert.Null(FindObject("ShopItem_0/Price"));

		// a tap on it opens nothing and buys nothing
		Step("ShopItem_0");
		Assert.Equal(SHOP_STATE.SELECT, Shop().Getstate());
		Assert.Equal(15, UserDataManager.GetItemStock(ITEM));
		Assert.Equal(900, UserDataManager.GetMoney());

		// sold out from the start on the next visit
		Load("Shop");
		Run(1f);
		Assert.NotNull(FindObject("ShopItem_0/sellout"));
		Step("ShopItem_0");
		Assert.Equal(SHOP_STATE.SELECT, Shop().Getstate());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TutorialOpensOnce()
	{
		NewSave(0, false);
		Load("Shop");
		Run(1f);
		Assert.Equal(SHOP_STATE.TUTORIAL, Shop().Getstate());

		Step("ButtonTutorialClose");
		Assert.Equal(SHOP_STATE.SELECT, Shop().Getstate());
		Assert.True(UserDataManager.GetTutorialFlag(6));

		Load("Shop");
		Run(1f);
		Assert.Equal(SHOP_STATE.SELECT, Shop().Getstate());
		Assert.Null(FindObject("ButtonTutorialClose"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
