/*
 * Drives the shared menu and status bar across scenes through the test host, checking the
 * loaded-scene list, bar scales, badge sprites, saved settings and HP. NewSave marks every
 * tutorial as seen and moves the clock's recovery an hour ahead. Tests that check recovery then
 * set the recovery time themselves. TapAll reproduces a player opening a sub-menu and picking from
 * it. Sound is checked across a quit and reset of the host, and ads through the console output,
 * which is redirected for that one test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The shared menu (CommonUI): moves to each scene, the status display, the NEW/CHECK badges,
//!	sound on/off, HP recovery by the clock, the recommend link, and the ads on scene changes
//--------------------------------------------------------------------
public class CommonUITests : GameTest
{
	/// <summary>
	/// With this item in a slot the recovery interval is half as long: 30 s instead of the 60 s
	/// that HpRecoversTwentyWhenTheIntervalEnds expects.
	/// </summary>
	const int ITEM_RECOVERY_TIME = 2;	// 回復の間隔が半分

	//! a save as a player has it: the tutorials seen, the clock's HP recovery not due
	static void NewSave(int _hp)
	{
		UserDataManager.SetHP(_hp);
		UserDataManager.SetRecoveryTime(DateTime.Now.AddHours(1));
		for (int i = 0; i < SaveParamConst.TUTORIAL_FLAG_NUM; i++)
		{
			UserDataManager.SetTutorialFlag(i, true);
		}
	}

	//! taps the buttons one after another, as a player opens a sub-menu and picks from it
	void TapAll(params string[] _names)
	{
		foreach (string name in _names)
		{
			Tap(name);
			Run(0.5f);
		}
	}

	static BgmFade Bgm()
	{
		return FindObject("BGM00").GetComponent<BgmFade>();
	}

	static float BarOf(string _bar)
	{
		// The bar's x scale is its fill fraction, compared below with HP or exp over its maximum.
		return FindObject("UIStatus/" + _bar + "/Bar").transform.localScale.x;
	}

	static string BadgeOf(string _button)
	{
		GameObject icon = FindObject(_button + "/Attention/Icon");
		// Null when the button shows no badge.
		return icon == null ? null : icon.GetComponent<SpriteRenderer>().sprite.name;
	}

	//--------------------------------------------------------------------
	// The bottom menu and its sub-menus
	//--------------------------------------------------------------------
	[Theory]
	[InlineData("HowTo", "Adventure", "Title_Adventure", "ButtonAdventure")]
	[InlineData("HowTo", "WorldMap", "Title_WorldMap", "ButtonMove")]
	[InlineData("HowTo", "Camp", "Title_Camp", "ButtonCamp")]
	[InlineData("HowTo", "Shop", "Title_ItemShop", "ButtonShop", "ButtonItemShop")]
	[InlineData("HowTo", "PointShop", "Title_PointShop", "ButtonShop", "ButtonPointShop")]
	[InlineData("HowTo", "PointShop", "Title_PointShop", "ButtonPlus")]
	[InlineData("HowTo", "Quest", "Title_Quest", "ButtonMenu", "ButtonQuest")]
	[InlineData("HowTo", "Memory", "Title_Memory", "ButtonMenu", "ButtonMemory")]
	[InlineData("HowTo", "Data", "Title_Data", "ButtonMenu", "ButtonData")]
	[InlineData("HowTo", "Title", null, "ButtonOther", "ButtonTitle")]
	[InlineData("Quest", "HowTo", "Title_HowTo", "ButtonOther", "ButtonHowTo")]
	public void MenuMovesToTheScene(string _from, string _to, string _title, params string[] _buttons)
	{
		NewSave(100);
		Load(_from);
		Run(1f);

		TapAll(_buttons);
		Run(1.5f);

		// The exact list shows that only the target scene was loaded.
		Assert.Equal(new[] { _from, _to }, EngineHost.LoadedScenes.ToArray());
		GameObject title = FindObject("SceneTitle");	// the menu of the new scene names it
		// Title has no SceneTitle, so the expected title is null.
		Assert.Equal(_title, title == null ? null : title.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SubMenuClosesOnATapBesideIt_AndTheCurrentSceneStays()
	{
		NewSave(100);
		Load("HowTo");
		Run(1f);
		TapAll("ButtonMenu", "ButtonQuest");
		Run(1.5f);

		TapAll("ButtonMenu");
		Assert.NotNull(FindObject("ButtonMemory"));
		TapAll("ButtonQuest");	// the scene already shown: the menu only closes
		Assert.Null(FindObject("ButtonMemory"));
		TapAll("ButtonShop");
		// A tap at a point beside the shop sub-menu. It must only close that sub-menu.
		host.Tap(new Vector3(320f, 600f, 0f));
		Run(0.5f);
		Assert.Null(FindObject("ButtonItemShop"));
		TapAll("ButtonMenu", "ButtonMemory");
		Run(1.5f);

		// Only Quest and Memory were loaded: the tap on the current scene and the tap beside the
		// menu loaded nothing.
		Assert.Equal(new[] { "HowTo", "Quest", "Memory" }, EngineHost.LoadedScenes.ToArray());
	}

	//--------------------------------------------------------------------
	// Status display
	//--------------------------------------------------------------------
	[Fact]
	public void StatusShowsLvExpHpMoney_AndFollowsTheirChanges()
	{
		NewSave(50);
		UserDataManager.SetMoney(300);
		Load("HowTo");
		Run(0.5f);
		string[] lv1;
		CommonProcess.GetPlayerData(1, out lv1);
		Assert.Equal(1, FindObject("UIStatus/Lv").GetComponent<SpriteNumber>().GetNumber());
		Assert.Equal(300, FindObject("UIMoney/MyMoney").GetComponent<SpriteNumber>().GetNumber());
		// Bar = HP / max HP for level 1. With a max of 100, HP 50 gives a scale of 0.5.
		Assert.Equal(50f / int.Parse(lv1[1]), BarOf("HpBar"), 3);

		UserDataManager.SetLV(3);
		UserDataManager.SetExp(7);
		UserDataManager.SetHP(40);
		UserDataManager.AddNowMoney(-120);
		// A short run without reloading shows that the status display follows the changed values.
		Run(0.1f);

		string[] lv3;
		CommonProcess.GetPlayerData(3, out lv3);
		Assert.Equal(3, FindObject("UIStatus/Lv").GetComponent<SpriteNumber>().GetNumber());
		// 300 - 120.
		Assert.Equal(180, FindObject("UIMoney/MyMoney").GetComponent<SpriteNumber>().GetNumber());
		Assert.Equal(40f / int.Parse(lv3[1]), BarOf("HpBar"), 3);
		// Index 6 of the level data is the divisor the exp bar is expected to use.
		Assert.Equal(7f / int.Parse(lv3[6]), BarOf("ExpBar"), 3);
	}

	//--------------------------------------------------------------------
	// NEW / CHECK badges
	//--------------------------------------------------------------------
	[Fact]
	public void BadgesShowNewOrCheckFromTheSavedAttention()
	{
		NewSave(100);
		UserDataManager.SetAttention("ATTENTION_QUEST", 1);
		UserDataManager.SetAttention("ATTENTION_MEMORY", 2);
		UserDataManager.SetAttention("ATTENTION_DATA", 0);
		Load("HowTo");
		Run(0.5f);
		// The menu button shows "new" while any of its entries is 1, even though another entry is
		// 2.
		Assert.Equal("text_new", BadgeOf("ButtonMenu"));

		TapAll("ButtonMenu");
		Assert.Equal("text_new", BadgeOf("ButtonQuest"));
		Assert.Equal("text_check", BadgeOf("ButtonMemory"));
		Assert.Null(BadgeOf("ButtonData"));

		// the quest seen: the menu shows what is left
		UserDataManager.SetAttention("ATTENTION_QUEST", 0);
		Run(0.1f);
		Assert.Null(BadgeOf("ButtonQuest"));
		// With no entry at 1 left, the menu falls back to "check" from the memory entry's 2.
		Assert.Equal("text_check", BadgeOf("ButtonMenu"));
	}

	//--------------------------------------------------------------------
	// Sound on/off
	//--------------------------------------------------------------------
	[Fact]
	public void SoundOffStopsTheMusic_IsSaved_AndHoldsAtTheNextStart()
	{
		NewSave(100);
		Load("HowTo");
		Run(1f);
		Assert.True(Bgm().isPlaying());

		TapAll("ButtonOther", "ButtonSound");
		Assert.False(Bgm().isPlaying());
		Assert.False(UserDataManager.IsPlaySound());
		// Quit and Reset stand for closing the app and starting it again. Only the saved setting
		// carries over.
		EngineHost.Quit();

		// the next start
		EngineHost.Reset();
		Load("HowTo");
		Run(1f);
		Assert.False(UserDataManager.IsPlaySound());
		Assert.False(Bgm().isPlaying());

		TapAll("ButtonOther", "ButtonSound");
		Assert.True(Bgm().isPlaying());
		// Turning sound back on saves 1.
		Assert.Equal(1, PlayerPrefs.GetInt(SaveParamConst.IS_PLAY_SOUND));
	}

	//--------------------------------------------------------------------
	// HP recovery by the clock
	//--------------------------------------------------------------------
	[Fact]
	public void HpRecoversTwentyWhenTheIntervalEnds()
	{
		NewSave(10);
		UserDataManager.SetRecoveryTime(DateTime.Now.AddSeconds(0.3));
		Load("HowTo");
		Run(0.1f);
		Assert.Equal(10, UserDataManager.GetHP());

		Assert.True(RunUntil(() => UserDataManager.GetHP() != 10, 2f));
		Assert.Equal(30, UserDataManager.GetHP());
		// After one recovery of 20, the next one is due a full 60 s later.
		Assert.InRange((UserDataManager.GetRecoveryTime() - DateTime.Now).TotalSeconds, 58, 60);
	}

	//! time away: 20 for each interval passed and 20 for the one due, the next one kept in step;
	//! item 2 halves the interval; never beyond max HP
	[Theory]
	[InlineData(10, 150, false, 70, 30)]
	[InlineData(10, 45, true, 50, 15)]
	[InlineData(10, 3600, false, -1, 60)]
	public void HpRecoversForTimeAway(int _hp, int _secondsAway, bool _isItem2, int _expectedHp, int _nextIn)
	{
		NewSave(_hp);
		if (_isItem2)
		{
			UserDataManager.itemSlotList[0].itemIndex = ITEM_RECOVERY_TIME;
			UserDataManager.itemSlotList[0].endTime = DateTime.Now.AddHours(1);
			UserDataManager.SaveItemSlot();
		}
		UserDataManager.SetRecoveryTime(DateTime.Now.AddSeconds(-_secondsAway));
		Load("HowTo");
		Run(0.2f);

		// -1 in the data means "expect max HP".
		Assert.Equal(_expectedHp < 0 ? CommonProcess.GetMaxHP() : _expectedHp, UserDataManager.GetHP());
		Assert.InRange((UserDataManager.GetRecoveryTime() - DateTime.Now).TotalSeconds, _nextIn - 2, _nextIn);
	}

	//--------------------------------------------------------------------
	// Recommend link
	//--------------------------------------------------------------------
	[Fact]
	public void RecommendOpensItsUrl()
	{
		NewSave(100);
		Load("HowTo");
		Run(1f);

		TapAll("ButtonOther", "ButtonRecommend");

		Assert.Equal(new[] { "http://recommend.example/contents/" }, EngineHost.OpenedUrls.ToArray());
	}

	//--------------------------------------------------------------------
	// Ads
	//--------------------------------------------------------------------
	[Fact]
	public void AdsBannersAtStart_InterstitialOnSceneChangesButToAdventure_EscapeClosesIt()
	{
		NewSave(100);
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// The ad calls write to the console, so the test captures that output. The finally block
		// restores it even when an assertion fails.
		Console.SetOut(log);
		try
		{
			Load("HowTo");
			Run(1f);
			Assert.Contains("AMoAd: Show YOUR_HEADER_ANDROID_SID", log.ToString());
			Assert.Contains("AMoAd: Show YOUR_FOOTER_ANDROID_SID", log.ToString());
			Assert.DoesNotContain("ShowInterstitialAd", log.ToString());

			TapAll("ButtonCamp");
			Assert.Contains("AMoAd: ShowInterstitialAd YOUR_INTERSTITIAL_ANDROID_SID", log.ToString());
			EngineHost.PressKey(KeyCode.Escape);
			// One frame is enough for the Escape key to close the interstitial.
			host.Step();
			Assert.Contains("AMoAd: CloseInterstitialAd YOUR_INTERSTITIAL_ANDROID_SID", log.ToString());
			Run(1.5f);

			// Clearing the log ensures the check below only sees output from the move to
			// Adventure.
			log.GetStringBuilder().Clear();
			TapAll("ButtonAdventure");
			Run(1.5f);
			Assert.True(IsLoaded("Adventure"));
			Assert.DoesNotContain("ShowInterstitialAd", log.ToString());
		}
		finally
		{
			Console.SetOut(console);
		}
	}
}
