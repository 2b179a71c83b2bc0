/*
 * Opens the Data scene on a save built from picture-book release flags. It checks the tab grid and
 * rate, a page's text and image, sending a page and the review and tutorial states. Sending writes
 * its posts as files under outboxPath, which the tests read back along with the quest counters
 * each send increases. SNSManager's sign-in flag is static, so NewSave clears it through
 * reflection. That makes every test start signed out, whichever test ran first. Dispose removes a
 * file left at outboxPath so that later tests can write posts there.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The picture book (Data): tabs, locked entries and the release rate, a page with the
//!	picture server's image or its error image, sending a page to LINE and Twitter through the SNS stand-in,
//!	the review offer, the badge and the Data/SNS tutorials
//--------------------------------------------------------------------
public class DataTests : GameTest
{
	//! a save with the picture book flags released and the Data tutorial seen or not
	void NewSave(string[] _flags, bool _isTutorialSeen = true)
	{
		foreach (string flag in _flags)
		{
			UserDataManager.AddPictureBookReleaseFlag(flag);
		}
		UserDataManager.SetTutorialFlag(10, _isTutorialSeen);
		// このテストの端末はTwitter未連携
		typeof(SNSManager).GetField("twitterAuthorized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	public override void Dispose()
	{
		// 書けない送信箱として置いたファイル
		if (File.Exists(outboxPath))
		{
			File.Delete(outboxPath);
		}
		base.Dispose();
	}

	void Step(string _name)
	{
		Tap(_name);
		Run(1f);
	}

	static DataManager Manager()
	{
		return Find<DataManager>();
	}

	//! the icon of the row and column (e.g. "Line_0/Icon_2")
	static DataIcon Icon(int _row, int _column)
	{
		return FindObject("Line_" + _row + "/Icon_" + _column).GetComponent<DataIcon>();
	}

	static string SpriteName(Component _c)
	{
		Sprite sprite = _c.GetComponent<SpriteRenderer>().sprite;
		return sprite == null ? null : sprite.name;
	}

	static int QuestCount(int _questId, out bool _isClear)
	{
		string[] param;
		UserDataManager.GetQuestItemSaveData(_questId, out param);
		// Field 1 holds the clear flag as the text of a bool, and field 3 holds the count.
		_isClear = param[1] == true.ToString();
		return int.Parse(param[3]);
	}

	//! opens the page of the released entry 陽太 (first icon)
	void OpenFirstPage()
	{
		Load("Data");
		Run(1f);
		Step("Line_0/Icon_0");
		Assert.Equal(DATA_STATE.DATA, Manager().GetState());
	}

	//--------------------------------------------------------------------
	// The book by tab
	//--------------------------------------------------------------------
	[Fact]
	public void TabsShowReleasedAndLockedEntriesWithTheRate()
	{
		// 3: 陽太,小雪 / 1: 朱音 / 5: 青葉の街道,青だま
		NewSave(new string[] { "3", "1", "5" });
		Load("Data");
		Run(1f);

		// 全部: 12件中5件解放 → 41%
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		// The rate is truncated: 5 × 100 / 12 = 41.67, shown as 41.
		Assert.Equal(41, FindObject("ReleaseRate").GetComponent<SpriteNumber>().GetNumber());
		Assert.Equal("ipb_p01", SpriteName(Icon(0, 0)));
		Assert.Equal("ipb_locked", SpriteName(Icon(0, 3)));
		// "ipb_non" marks a grid cell with no entry, as opposed to a locked one.
		Assert.Equal("ipb_non", SpriteName(Icon(2, 2)));

		// 敵のタブ: 青だま, いたずら狐(未解放), 大百足(未解放), 空き2つ
		Step("TabEnemy");
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		// Only one row exists on the enemy tab. The two empty cells have ID -1.
		Assert.Null(FindObject("Line_1"));
		Assert.Equal(new int[] { 10, 11, 12, -1, -1 }, new int[] { Icon(0, 0).GetID(), Icon(0, 1).GetID(), Icon(0, 2).GetID(), Icon(0, 3).GetID(), Icon(0, 4).GetID() });
		Assert.Equal("ipb_c01", SpriteName(Icon(0, 0)));
		Assert.Equal("ipb_locked", SpriteName(Icon(0, 1)));
		Assert.Equal("ipb_non", SpriteName(Icon(0, 4)));
		Assert.Empty(EngineHost.Exceptions);
	}

	//--------------------------------------------------------------------
	// A page
	//--------------------------------------------------------------------
	[Fact]
	public void ReleasedEntryOpensItsPageLockedEntryOnlySounds()
	{
		NewSave(new string[] { "3" });
		PictureServerWithout("pb_p02");
		Load("Data");
		Run(1f);

		// 未解放(朱音)は音だけ
		Step("Line_0/Icon_2");
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		// A locked entry does not count as a view. The review offer later depends on this count.
		Assert.Equal(0, UserDataManager.GetViewCountData());

		Step("Line_0/Icon_1");
		Assert.Equal(DATA_STATE.DATA, Manager().GetState());
		Assert.Equal(1, UserDataManager.GetViewCountData());
		DataPage page = Find<DataPage>();
		Assert.Equal("小雪\n★★★\n陽太に憑いた白狐の子。\n油揚げに目がない。", page.GetSendText());
		// 画像サーバーにない画像(pb_p02): ローカルのエラー画像
		Assert.True(page.IsDownloadedErrorImage());
		// The image is missing from the picture server, so the page shows the local error sprite
		// and flags it as an error image.
		Assert.Equal("pb_load_error", page.GetImage().sprite.name);

		Step("ButtonDataClose");
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	//--------------------------------------------------------------------
	// Sending a page
	//--------------------------------------------------------------------
	[Fact]
	public void LineSendPostsThePageAndCountsTheQuest()
	{
		NewSave(new string[] { "3" });
		OpenFirstPage();

		Step("ButtonLine");
		Assert.Equal(DATA_STATE.DIALOG_SEND_LINE, Manager().GetState());
		Step("ButtonSend");

		Assert.Contains("送信しました", Texts());
		// 画像サーバーから届いた画像: 投稿はページの文章
		DataPage page = Find<DataPage>();
		Assert.False(page.IsDownloadedErrorImage());
		Assert.Equal("pb_p01.img(Clone)", page.GetImage().sprite.name);
		string post = File.ReadAllText(Path.Combine(outboxPath, "line_1.txt"));
		Assert.Equal("陽太\n★★★\n鬼切りの里の見習い剣士。\nまっすぐすぎるのが玉に瑕。\n\nhttp://dl.example/line", post);
		// A LINE send writes only text. The Twitter test expects a picture file too.
		Assert.False(File.Exists(Path.Combine(outboxPath, "line_1.png")));
		bool isClear;
		// The LINE send counts 1 on two quests but clears only the first.
		Assert.Equal(1, QuestCount(9001, out isClear));
		Assert.True(isClear);
		Assert.Equal(1, QuestCount(9002, out isClear));
		Assert.False(isClear);

		Step("ButtonOK");
		Assert.Equal(DATA_STATE.DATA, Manager().GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TwitterSignsInFirstThenPostsThePicture()
	{
		NewSave(new string[] { "3" });
		OpenFirstPage();

		Step("ButtonTwitter");
		// Tapping Twitter while signed out signs in first, then opens the send dialog in its main
		// state.
		Assert.True(SNSManager.isTwitterAuthorized());
		Assert.Equal(DIALOG_STATE.MAIN, Find<DialogSendSNS>().GetState());
		Step("ButtonSend");

		Assert.Contains("送信しました", Texts());
		Assert.EndsWith("\n\nhttp://dl.example/twitter\n#勇者ああああ", File.ReadAllText(Path.Combine(outboxPath, "twitter_1.txt")));
		Assert.True(File.Exists(Path.Combine(outboxPath, "twitter_1.png")));
		bool isClear;
		Assert.Equal(1, QuestCount(9004, out isClear));
		Assert.True(isClear);
		// Sending to Twitter leaves the quest counted by the LINE send at 0.
		Assert.Equal(0, QuestCount(9001, out isClear));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SendFailuresShowTheFailureOrTheSnsTutorial()
	{
		NewSave(new string[] { "3" }, false);
		// Flag 10 is set here so the Data tutorial does not open on load. It is cleared again
		// before the Twitter step.
		UserDataManager.SetTutorialFlag(10, true);
		// 送信箱に書けない
		File.WriteAllText(outboxPath, "");
		OpenFirstPage();

		Step("ButtonLine");
		Step("ButtonSend");
		Assert.Contains("送信に\n失敗しました", Texts());
		Step("ButtonOK");
		Assert.Equal(DATA_STATE.DATA, Manager().GetState());
		File.Delete(outboxPath);

		// Twitterの連携に失敗: SNSのチュートリアル(12)
		UserDataManager.SetTutorialFlag(10, false);
		Step("ButtonTwitter");
		// Calls the failure handler directly to make sign-in fail.
		Find<DialogSendSNS>().onTwitterAuthorizeFailed();
		Run(1f);
		Assert.Equal(DATA_STATE.SNS_TUTORIAL, Manager().GetState());
		Step("ButtonTutorialClose");
		Assert.Equal(DATA_STATE.DATA, Manager().GetState());
		// Closing the SNS tutorial sets the same flag 10.
		Assert.True(UserDataManager.GetTutorialFlag(10));
		Assert.Empty(EngineHost.Exceptions);
	}

	//! the event page's Twitter button (EventManager, reached through the Memory scene)
	[Fact]
	public void EventPageTwitterPostsThePage()
	{
		NewSave(new string[0]);
		UserDataManager.SetTutorialFlag(9, true);
		UserDataManager.SetChartNowPosition(3);
		Load("Memory");
		Run(1f);
		Step("ButtonListOpen");
		Tap("ev_03_awakening");
		// A longer run lets the event page open before its Twitter button is tapped.
		Run(3f);

		Step("ButtonTwitter");
		Assert.True(SNSManager.isTwitterAuthorized());
		Step("ButtonSend");

		Assert.Contains("送信しました", Texts());
		Assert.Equal("序章　見習いの朝\nそれから百年――鬼切りの里。\n\nhttp://dl.example/twitter\n#勇者ああああ", File.ReadAllText(Path.Combine(outboxPath, "twitter_1.txt")));
		Assert.True(File.Exists(Path.Combine(outboxPath, "twitter_1.png")));
		bool isClear;
		Assert.Equal(1, QuestCount(9004, out isClear));
		Assert.Empty(EngineHost.Exceptions);
	}

	//--------------------------------------------------------------------
	// Review, badge, tutorial
	//--------------------------------------------------------------------
	[Fact]
	public void ReviewIsOfferedAfterTenViewsUnlessReviewed()
	{
		NewSave(new string[] { "3" });
		// Nine earlier views. Opening the page below makes ten.
		for (int i = 0; i < 9; i++)
		{
			UserDataManager.AddViewCountData();
		}
		UserDataManager.SetMoveReview(true);
		OpenFirstPage();
		Step("ButtonDataClose");
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		// While a review is already recorded, reaching ten views on close offers nothing, and the
		// count stays.
		Assert.Equal(10, UserDataManager.GetViewCountData());

		UserDataManager.SetMoveReview(false);
		Step("Line_0/Icon_0");
		Step("ButtonDataClose");
		Assert.Equal(DATA_STATE.REVIEW, Manager().GetState());
		// The next close reaches eleven views. With no review recorded, it offers the review and
		// resets the count to 0.
		Assert.Equal(0, UserDataManager.GetViewCountData());
		Step("ButtonReviewClose");
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EnteringResetsTheBadgeAndTheTutorialOpensOnce()
	{
		NewSave(new string[] { "3" }, false);
		// Releasing a picture-book entry already raised the Data badge before the scene is
		// entered.
		Assert.Equal(1, UserDataManager.GetAttention("ATTENTION_DATA"));
		Load("Data");
		Run(1f);
		Assert.Equal(0, UserDataManager.GetAttention("ATTENTION_DATA"));
		Assert.Equal(DATA_STATE.TUTORIAL, Manager().GetState());
		Step("ButtonTutorialClose");
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		Assert.True(UserDataManager.GetTutorialFlag(10));

		Load("Data");
		Run(1f);
		// The second visit goes straight to the grid because the tutorial flag is saved.
		Assert.Equal(DATA_STATE.SELECT, Manager().GetState());
		Assert.Empty(EngineHost.Exceptions);
	}
}
