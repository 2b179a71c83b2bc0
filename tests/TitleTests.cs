/*
 * Drives the Logo and Title scenes through the GameTest host by loading a scene, tapping named
 * objects or screen points, and stepping frames. Each test then checks TitleManager's state, the
 * links it opened, the sounds it played, the save data and which scenes are loaded. LoadTitle
 * returns only once the title has reached MAIN, because taps during its first-second WAIT are
 * ignored. TapAndRun gives dialog animations half a second to finish before the next tap or
 * assertion.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The Logo and Title screens: the tap that skips a logo, the title's music and touch sound,
//!	its link buttons, the review dialog and the new-story dialog
//--------------------------------------------------------------------
public class TitleTests : GameTest
{
	const string STORE_URL = "https://play.google.com/store/apps/details?id=com.example.aaaa";

	//! loads Title and waits (by the clock) for the first second to pass
	TitleManager LoadTitle()
	{
		Load("Title");
		TitleManager title = Find<TitleManager>();
		// RunUntil polls with a 3-second limit; the title stays in WAIT for about one second, so
		// this normally passes well inside the limit.
		Assert.True(RunUntil(() => title.GetState() == TITLE_STATE.MAIN, 3f), "the title takes taps");
		return title;
	}

	//! taps an object and runs frames until the dialogs' animations are over
	void TapAndRun(string _name)
	{
		Tap(_name);
		Run(0.5f);
	}

	static AudioSource TitleMusic()
	{
		return FindObject("BGM00").GetComponent<AudioSource>();
	}

	[Fact]
	public void LogoTapSkipsTheWaitOfEachLogo()
	{
		Load("Logo");
		Animation logo = FindObject("Logo_0").GetComponent<Animation>();
		// After 1.2 s the first logo's fade-in has finished, so the logo sits waiting and its
		// animation is not playing.
		Run(1.2f);
		Assert.False(logo.isPlaying);

		// 待ち時間(2秒)を待たずにタップで次へ
		host.Tap(new Vector3(320f, 568f, 0f));
		// One frame after the tap the fade clip is playing again with speed -1, which in Unity
		// plays it backwards, fading the logo out.
		host.Step();
		Assert.True(logo.isPlaying);
		Assert.Equal(-1f, logo["logo_fade"].speed);
		Run(1.2f);
		Assert.True(FindObject("Logo_1").GetComponent<Animation>().isPlaying);
		// Title must not load while the second logo is still showing.
		Assert.DoesNotContain("Title", EngineHost.LoadedScenes);

		Run(1f);
		// The second logo's wait is skipped the same way, which is what lets Title load within the
		// next 1.2 s.
		host.Tap(new Vector3(320f, 568f, 0f));
		Run(1.2f);
		Assert.Contains("Title", EngineHost.LoadedScenes);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TitleMusicAndTouchSoundFollowTheSoundSetting(bool _isPlaySound)
	{
		UserDataManager.SetPlaySound(_isPlaySound);
		Load("Title");
		// A single frame is enough for the music to have started, or not, depending on the sound
		// setting.
		host.Step();
		Assert.Equal(_isPlaySound, TitleMusic().isPlaying);

		// 最初の1秒はタップを受け付けない
		Tap("TitleBack");
		// 0.5 s is still inside the first second, so the tap is dropped and the state stays WAIT.
		Run(0.5f);
		Assert.Equal(TITLE_STATE.WAIT, Find<TitleManager>().GetState());

		Assert.True(RunUntil(() => Find<TitleManager>().GetState() == TITLE_STATE.MAIN, 3f));
		Tap("TitleBack");
		host.Step();
		// Exactly one touch sound is recorded when sound is on, and none when it is off.
		Assert.Equal(_isPlaySound ? 1 : 0, EngineHost.PlayedSounds.Count);
		Assert.Equal(TITLE_STATE.END, Find<TitleManager>().GetState());
		Assert.True(RunUntil(() => IsLoaded("Adventure"), 5f), "Adventure is loaded");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TitleLinkButtonsOpenTheirUrls()
	{
		TitleManager title = LoadTitle();

		TapAndRun("ButtonLica");
		TapAndRun("ButtonFollow");

		// Links are recorded in tap order, and neither button leaves MAIN or starts the game.
		Assert.Equal(new List<string> { "http://company.example/contents/", "https://social.example/studio" }, EngineHost.OpenedUrls);
		Assert.Equal(TITLE_STATE.MAIN, title.GetState());
		Assert.False(IsLoaded("Adventure"));
	}

	[Fact]
	public void TitleReviewDialogWritesTheReviewOrMailsSupportOrCloses()
	{
		TitleManager title = LoadTitle();

		TapAndRun("ButtonReview");
		Assert.Equal(TITLE_STATE.REVIEW, title.GetState());
		TapAndRun("ButtonReviewWrite");
		Assert.Equal(new List<string> { STORE_URL }, EngineHost.OpenedUrls);
		Assert.True(UserDataManager.IsMoveReview());
		string[] quest;
		// Writing the review also marks save quest 9000 as cleared with a target count of 1.
		Assert.True(UserDataManager.GetQuestItemSaveData(9000, out quest));
		Assert.Equal(true.ToString(), quest[SaveParamConst.QUEST_ITEM_PARAM_CLEAR]);
		Assert.Equal("1", quest[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM]);
		Assert.Equal(TITLE_STATE.MAIN, title.GetState());
		Assert.Null(FindObject("DialogReview"));

		TapAndRun("ButtonReview");
		TapAndRun("ButtonSupport");
		// Index 1, because the store link from the first dialog is already entry 0.
		Assert.Equal("mailto:support@mail.example", EngineHost.OpenedUrls[1]);
		Assert.Equal(TITLE_STATE.MAIN, title.GetState());

		TapAndRun("ButtonReview");
		TapAndRun("ButtonReviewClose");
		// Closing opens nothing, so the count stays at the two links from before.
		Assert.Equal(2, EngineHost.OpenedUrls.Count);
		Assert.Equal(TITLE_STATE.MAIN, title.GetState());
		Assert.Null(FindObject("DialogReview"));

		// 閉じた後はまたタイトルのタップで始まる
		Tap("TitleBack");
		host.Step();
		Assert.Equal(TITLE_STATE.END, title.GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NewStoryDialogMovesTheChartAndStoryVersionOn()
	{
		int versionEnd = SaveParamConst.STORY_END_CHART_ID_LIST[SaveParamConst.STORY_VERSION_1];
		UserDataManager.SetStoryVersion(SaveParamConst.STORY_VERSION_1);
		UserDataManager.SetChartNowPosition(versionEnd + 1);
		// The position is first pushed past version 1's end and then moved back 20; OK is expected
		// to set it to versionEnd + 1, so the test relies on the save keeping the further
		// position.
		UserDataManager.SetChartNowPosition(versionEnd - 20);
		TitleManager title = LoadTitle();

		Tap("TitleBack");
		Run(0.5f);
		Assert.Equal(TITLE_STATE.DIALOG_NEXT_STORY, title.GetState());
		Assert.NotNull(FindObject("DialogNextStory"));
		Assert.False(IsLoaded("Adventure"));

		TapAndRun("ButtonOK");
		Assert.Equal(versionEnd + 1, UserDataManager.GetChartNowPosition());
		Assert.Equal(SaveParamConst.STORY_VERSION_2, UserDataManager.GetStoryVersion());
		Assert.True(RunUntil(() => IsLoaded("Adventure"), 5f), "Adventure is loaded");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(SaveParamConst.STORY_VERSION_1, 0)]		// 最新位置が物語の終わりを越えていない
	[InlineData(SaveParamConst.STORY_VERSION_2, 1)]		// チャートのデータが今の物語の終わりまで無い
	public void NoNewStoryDialogWhenThereIsNoNewStory(int _storyVersion, int _passEnd)
	{
		UserDataManager.SetStoryVersion(_storyVersion);
		// Version 1 with 0 sits exactly at its end rather than past it, and version 2 with 1 is
		// only one past version 1's end; in neither case should the dialog appear.
		UserDataManager.SetChartNowPosition(SaveParamConst.STORY_END_CHART_ID_LIST[SaveParamConst.STORY_VERSION_1] + _passEnd);
		TitleManager title = LoadTitle();

		Tap("TitleBack");
		host.Step();
		// Reaching END straight from the tap shows that no dialog was opened in between.
		Assert.Equal(TITLE_STATE.END, title.GetState());
		Assert.Equal(_storyVersion, UserDataManager.GetStoryVersion());
	}
}
