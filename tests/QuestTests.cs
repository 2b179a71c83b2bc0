/*
 * Tests the Quest scene against quest records written straight into the save. Record writes the
 * four strings started, cleared, reward-taken and progress, and Saved reads them back. Enter marks
 * tutorial 8 seen before loading, so the list can be used at once. Most tests tap tabs, rows and
 * buttons and check QuestManager's state, the texts on screen and the saved records. One test
 * drives progress outside the scene through UserDataManager and CommonProcess counters, then
 * enters to see the result.
 */
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief Scene "Quest" (QuestManager): the list by tab, details, rewards, progress fed from
//!	outside, the badge and the tutorial
//--------------------------------------------------------------------
public class QuestTests : GameTest
{
	//! saves a quest record: started, cleared, reward taken, progress
	static void Record(int _questId, bool _clear, bool _getReward, int _num)
	{
		// bool.ToString() gives "True" and "False", which is the form the assertions below compare
		// against.
		UserDataManager.SetQuestItemSaveData(_questId, new string[] { true.ToString(), _clear.ToString(), _getReward.ToString(), _num.ToString() });
	}

	static string[] Saved(int _questId)
	{
		string[] param;
		UserDataManager.GetQuestItemSaveData(_questId, out param);
		return param;
	}

	void Enter()
	{
		UserDataManager.SetTutorialFlag(8, true);
		Load("Quest");
		Run(1f);
	}

	QUEST_STATE State()
	{
		return Find<QuestManager>().GetState();
	}

	[Fact]
	public void TabsListAllNotClearedAndCleared()
	{
		Record(9001, true, false, 1);
		Record(1, false, false, 3);
		Enter();

		// 全て: ex_quest_data の全行と、記録のある quest_data の行
		Assert.NotNull(FindObject("Quest_9000"));
		Assert.NotNull(FindObject("Quest_9001"));
		Assert.NotNull(FindObject("Quest_1"));
		// Quest 2 has no record, so it is not listed.
		Assert.Null(FindObject("Quest_2"));
		Assert.Contains("青だまを追い払え", Texts());
		Assert.Contains("100G", Texts());
		Assert.Contains("3/10", Texts());

		Tap("TabNotClear");
		Run(0.2f);
		// The not-cleared tab drops cleared quest 9001 but keeps 9000, which has no record, and
		// quest 1, which is in progress.
		Assert.Null(FindObject("Quest_9001"));
		Assert.NotNull(FindObject("Quest_9000"));
		Assert.NotNull(FindObject("Quest_1"));

		Tap("TabClear");
		Run(0.2f);
		Assert.NotNull(FindObject("Quest_9001"));
		Assert.Null(FindObject("Quest_9000"));
		Assert.Null(FindObject("Quest_1"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TapOnRowShowsDetails()
	{
		Enter();

		Tap("Quest_9001");
		Run(0.5f);
		Assert.Equal(QUEST_STATE.QUEST, State());
		Assert.Contains("LINEで伝えよう・壱", Texts());
		Assert.Contains("条件：\n  LINEで1回送る", Texts());
		Assert.Contains("ヒント：\n思い出や図鑑の画面から送れる。", Texts());
		Assert.Contains("旅の一場面を\nLINEで送ってみよう。", Texts());

		Tap("ButtonOK");
		Run(0.5f);
		Assert.Equal(QUEST_STATE.SELECT, State());
		Assert.Null(FindObject("DialogQuest"));
	}

	[Fact]
	public void RewardButtonCollectsClearedQuests()
	{
		UserDataManager.SetMoney(1000);
		UserDataManager.SetItemStock(0, 2);
		Record(9000, true, false, 1);		// 500G
		Record(9001, true, false, 1);		// 薬草茶(0)×1
		Record(9002, false, false, 1);
		Enter();

		Tap("ButtonGetReward");
		Run(0.5f);
		// Money is read from PlayerPrefs directly, so the reward must be written to prefs. The
		// 500G reward takes 1000 to 1500, and the herb tea takes stock from 2 to 3.
		Assert.Equal(1500, PlayerPrefs.GetInt(SaveParamConst.MY_MONEY));
		Assert.Equal(3, UserDataManager.GetItemStock(0));
		Assert.Equal(new string[] { "True", "True", "True", "1" }, Saved(9000));
		Assert.Equal(new string[] { "True", "True", "True", "1" }, Saved(9001));
		// Quest 9002 is not cleared, so its reward flag stays "False".
		Assert.Equal("False", Saved(9002)[2]);

		Tap("ButtonOK");
		Run(0.5f);
		Assert.Equal(QUEST_STATE.SELECT, State());
		// With no cleared, unrewarded quest left, the reward button is gone.
		Assert.Null(FindObject("ButtonGetReward"));
	}

	[Fact]
	public void RewardButtonFollowsTheTabsList()
	{
		Record(9001, true, false, 1);		// 薬草茶(0)×1
		Enter();

		// 未達成の一覧には受け取れる報酬が無い
		Tap("TabNotClear");
		Run(0.2f);
		// Quest 9001 is still pending, yet the not-cleared tab shows no button, because the button
		// follows only the quests in the current tab's list.
		Assert.Null(FindObject("ButtonGetReward"));

		Tap("TabClear");
		Run(0.2f);
		Tap("ButtonGetReward");
		Run(0.5f);
		// Stock goes from 0 to 1.
		Assert.Equal(1, UserDataManager.GetItemStock(0));
		Assert.Equal("True", Saved(9001)[2]);
	}

	[Fact]
	public void RewardLeavesItemsOverStockCapAndButtonWithoutClearedQuestIsHidden()
	{
		UserDataManager.SetItemStock(0, SaveParamConst.ITEM_STOCK_MAX);
		Record(9001, true, false, 1);		// 薬草茶(0)×1 は入らない
		Enter();

		Tap("ButtonGetReward");
		Run(0.5f);
		// At ITEM_STOCK_MAX the item does not fit, so the reward stays untaken and the button
		// still shows after OK.
		Assert.Equal(SaveParamConst.ITEM_STOCK_MAX, UserDataManager.GetItemStock(0));
		Assert.Equal("False", Saved(9001)[2]);
		Tap("ButtonOK");
		Run(0.5f);
		Assert.NotNull(FindObject("ButtonGetReward"));

		// 達成済みで未受取のクエストが無ければボタンは出ない
		Record(9001, true, true, 1);
		Enter();
		Assert.Null(FindObject("ButtonGetReward"));
	}

	[Fact]
	public void ProgressFromKillsReviewAndPostsSetsBadge()
	{
		// 討伐: 記録の無いクエストも最初の討伐で始まる
		for (int i = 0; i < 9; i++)
		{
			// Target 1001 feeds quest 1, which starts on its first kill even without a record.
			UserDataManager.AddQuestTargetNum(1001);
		}
		Assert.Equal(new string[] { "True", "False", "False", "9" }, Saved(1));
		Assert.Equal(SaveParamConst.ATTENTION_FLAG_NONE, UserDataManager.GetAttention("ATTENTION_QUEST"));
		UserDataManager.AddQuestTargetNum(1001);
		UserDataManager.AddQuestTargetNum(1001);
		// The target is 10, so eleven kills are saved as "10" and the quest is marked cleared,
		// which also raises the CHECK badge.
		Assert.Equal(new string[] { "True", "True", "False", "10" }, Saved(1));
		Assert.Equal(SaveParamConst.ATTENTION_FLAG_CHECK, UserDataManager.GetAttention("ATTENTION_QUEST"));
		UserDataManager.AddQuestTargetNum(9999);
		// An unknown target such as 9999 starts nothing, so quest 2 still has no record.
		Assert.False(UserDataManager.GetQuestItemSaveData(2, out _));

		CommonProcess.AddReviewCount();
		CommonProcess.AddLineCount();
		CommonProcess.AddTwitterCount();
		CommonProcess.AddTwitterCount();
		// One review and one send clear 9000 and 9001. Two calls of the last counter bring 9005
		// and 9006 to 2, and 9002 records the single send.
		Assert.Equal("True", Saved(9000)[1]);
		Assert.Equal("True", Saved(9001)[1]);
		Assert.Equal("1", Saved(9002)[3]);
		Assert.Equal("2", Saved(9005)[3]);
		Assert.Equal("2", Saved(9006)[3]);

		// 入ると通知は消え、進行度が並ぶ
		Enter();
		Assert.Equal(SaveParamConst.ATTENTION_FLAG_NONE, UserDataManager.GetAttention("ATTENTION_QUEST"));
		Assert.NotNull(FindObject("Quest_1"));
		Assert.Contains("10/10", Texts());
		Assert.Contains("2/5", Texts());
		// Quest 1 is cleared with its reward untaken, so the reward button appears.
		Assert.NotNull(FindObject("ButtonGetReward"));
	}

	[Fact]
	public void TutorialOpensOnce()
	{
		// No tutorial flag is set here, unlike Enter, so the first load opens the tutorial.
		Load("Quest");
		Run(1f);
		Assert.Equal(QUEST_STATE.TUTORIAL, State());
		Assert.NotNull(FindObject("DialogTutorial"));

		Tap("ButtonTutorialClose");
		Run(1f);
		Assert.Equal(QUEST_STATE.SELECT, State());
		Assert.True(UserDataManager.GetTutorialFlag(8));

		Load("Quest");
		Run(1f);
		Assert.Equal(QUEST_STATE.SELECT, State());
		Assert.Null(FindObject("DialogTutorial"));
	}
}
