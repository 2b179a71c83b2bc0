/*
 * Drives the Memory scene by taps and timed frames, then checks MemoryManager's state, the
 * MemoryData list nodes and the pictures on MemoryPage. Enter sets the chart position the story
 * has reached and marks tutorial 9 seen, so most tests start at the list with no tutorial dialog.
 * ViewOpening and ReadUntil build on Enter to open an event, page through it and close it. Tests
 * that need a picture missing from the server call PictureServerWithout before Enter, because
 * ASSET_SERVER is read while the scene is built.
 */
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief Scene "Memory" (MemoryManager with MemoryData): the unlocked list, open/close all,
//!	replaying events one after another, the review prompt, the badge and the tutorial
//--------------------------------------------------------------------
public class MemoryTests : GameTest
{
	//! enters with the story reached up to that chart ID
	void Enter(int _chartNew)
	{
		UserDataManager.SetChartNowPosition(_chartNew);
		UserDataManager.SetTutorialFlag(9, true);
		Load("Memory");
		// One second lets the scene's opening frames finish before the first tap.
		Run(1f);
	}

	MEMORY_STATE State()
	{
		return Find<MemoryManager>().GetState();
	}

	static MemoryData Node(string _name)
	{
		return FindObject(_name).GetComponent<MemoryData>();
	}

	//! enters, views the first event and closes it
	void ViewOpening()
	{
		Enter(0);
		Tap("Chapter_0");
		Run(0.5f);
		Tap("ev_00_opening");
		Run(1.5f);
		Tap("ButtonEventClose");
		Run(1.5f);
	}

	//! taps the story page (outside its buttons) until the title shows
	bool ReadUntil(string _title)
	{
		// Capped at 20 taps, so a story that never reaches the title fails instead of looping
		// forever. The title is checked before each tap, so a title already on screen counts at
		// once.
		for (int i = 0; i < 20; i++)
		{
			if (Texts().Contains(_title))
			{
				return true;
			}
			Tap("Page/Message");
			Run(0.3f);
		}
		return false;
	}

	[Fact]
	public void ListShowsEventsUpToNewestChart()
	{
		Enter(4);

		Assert.NotNull(FindObject("Chapter_0"));		// 序章: 0, 1, 3
		Assert.NotNull(FindObject("Chapter_1"));		// 第一章: 4
		Assert.Null(FindObject("Chapter_2"));			// 第二章: 17 から
		Tap("ButtonListOpen");
		Run(1f);
		Assert.NotNull(FindObject("ev_00_opening"));
		Assert.NotNull(FindObject("ev_03_awakening"));
		Assert.NotNull(FindObject("ev_ch01"));
		Assert.Null(FindObject("ev_ch02"));
		// The count covers only the nodes built for the unlocked entries, so a locked event adds
		// no MemoryData.
		Assert.Equal(6, Object.FindObjectsOfType(typeof(MemoryData)).Length);		// 2章と4つのイベント
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OpenAllAndCloseAllWithArrowAnimation()
	{
		Enter(4);
		Assert.Null(FindObject("ev_00_opening"));

		Tap("ButtonListOpen");
		Run(0.1f);
		// At 0.1 s the chapter is still animating open.
		Assert.Equal(MEMORY_MOVE_STATE.OPEN_ANIMA, Node("Chapter_0").GetState());
		Assert.True(Node("Chapter_0").animation.IsPlaying("memory_arrow_open"));
		Run(1f);
		Assert.Equal(MEMORY_STATE.SELECT, State());
		Assert.True(Node("Chapter_0").IsOpenChild());
		Assert.True(Node("Chapter_1").IsOpenChild());
		// 開いた章の下に次の章が並ぶ
		Assert.True(FindObject("Chapter_1").transform.position.y < FindObject("ev_03_awakening").transform.position.y);

		Tap("ButtonListClose");
		Run(0.1f);
		Assert.Equal(MEMORY_MOVE_STATE.CLOSE_ANIMA, Node("Chapter_0").GetState());
		// Closing plays the same arrow clip backwards at speed -1, not a separate close clip.
		Assert.Equal(-1f, Node("Chapter_0").animation["memory_arrow_open"].speed);
		Run(1f);
		Assert.Equal(MEMORY_MOVE_STATE.CLOSE, Node("Chapter_0").GetState());
		Assert.Equal(MEMORY_MOVE_STATE.CLOSE, Node("Chapter_1").GetState());
		Assert.Null(FindObject("ev_00_opening"));
		Assert.Null(FindObject("ev_ch01"));
	}

	[Fact]
	public void TapEventReplaysItAndGoesOnWithNextUnlocked()
	{
		// The road picture is removed so that the next event's background fails to download.
		PictureServerWithout("road");
		Enter(4);
		Tap("Chapter_0");
		Run(0.5f);

		Tap("ev_03_awakening");
		Run(1.5f);
		Assert.Equal(MEMORY_STATE.MEMORY, State());
		Assert.Contains("序章　見習いの朝", Texts());
		// Opening one event raises the memory view count by one.
		Assert.Equal(1, UserDataManager.GetViewCountMemory());
		// 背景は画像サーバーから
		MemoryPage page = Find<MemoryPage>();
		// A picture fetched from the server gets this cloned name. The local load in
		// LocalLoadTakesBackgroundsFromTheAppNotTheServer gives the bare resource name instead.
		Assert.Equal("village.img(Clone)", page.GetImagePicture1().sprite.name);

		// 最後のページの次は、解放済みの次のイベント: 背景(road)は画像サーバーになく、エラー画像
		Assert.True(ReadUntil("第1章　茶屋の娘"));
		Assert.Equal(MEMORY_STATE.MEMORY, State());
		Assert.Equal("ev_load_error", page.GetImagePicture1().sprite.name);
		Assert.True(page.IsDownloadedErrorImage());

		Tap("ButtonEventClose");
		Run(1.5f);
		Assert.Equal(MEMORY_STATE.SELECT, State());
		Assert.NotNull(FindObject("ev_03_awakening"));
		Assert.DoesNotContain("第1章　茶屋の娘", Texts());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LocalLoadTakesBackgroundsFromTheAppNotTheServer()
	{
		// With village gone from the server, only a local load can still show it.
		PictureServerWithout("village");
		Enter(4);
		// デザイナーが EventManager でローカル読み込みにした場面
		SceneKit.Wire(Find<EventManager>(), "isLocalResorceLoad", true);
		Tap("Chapter_0");
		Run(0.5f);

		Tap("ev_03_awakening");
		Run(1.5f);
		Assert.Contains("序章　見習いの朝", Texts());
		MemoryPage page = Find<MemoryPage>();
		Assert.Equal("village", page.GetImagePicture1().sprite.name);
		Assert.False(page.IsDownloading());
	}

	[Fact]
	public void PlaybackStopsBeforeLockedEvent()
	{
		// Chart 3 leaves the next event locked, so playback has to stop after this one.
		Enter(3);
		Tap("Chapter_0");
		Run(0.5f);

		Tap("ev_03_awakening");
		Run(1.5f);
		Assert.Contains("序章　見習いの朝", Texts());
		// Taps until the scene leaves MEMORY, at most 10 times.
		for (int i = 0; i < 10 && State() == MEMORY_STATE.MEMORY; i++)
		{
			Tap("Page/Message");
			Run(0.3f);
		}
		Run(1f);
		Assert.Equal(MEMORY_STATE.SELECT, State());
		Assert.DoesNotContain("第1章　茶屋の娘", Texts());
	}

	[Fact]
	public void ReviewOfferedAfterFiveViewsUnlessReviewed()
	{
		// A count of 4 makes this view the fifth. The fifth view opens the review dialog and
		// resets the count to 0.
		PlayerPrefs.SetInt(SaveParamConst.VIEW_COUNT_MEMORY, 4);
		ViewOpening();
		Assert.Equal(MEMORY_STATE.REVIEW, State());
		Assert.NotNull(FindObject("DialogReview"));
		Assert.Equal(0, UserDataManager.GetViewCountMemory());
		Tap("ButtonReviewClose");
		Run(1f);
		Assert.Equal(MEMORY_STATE.SELECT, State());

		// レビュー済みなら出ない
		UserDataManager.SetMoveReview(true);
		PlayerPrefs.SetInt(SaveParamConst.VIEW_COUNT_MEMORY, 4);
		UserDataManager.LoadAll();
		ViewOpening();
		Assert.Equal(MEMORY_STATE.SELECT, State());
		// Once the player has reviewed, the count keeps growing past the threshold and no dialog
		// opens.
		Assert.Equal(5, UserDataManager.GetViewCountMemory());
	}

	[Fact]
	public void EnteringResetsBadgeAndTutorialOpensOnce()
	{
		// Reaching chart 1 marks the memory badge NEW before the scene is ever entered.
		UserDataManager.SetChartNowPosition(1);		// 新しい記憶: NEW
		Assert.Equal(SaveParamConst.ATTENTION_FLAG_NEW, UserDataManager.GetAttention("ATTENTION_MEMORY"));
		Load("Memory");
		Run(1f);
		Assert.Equal(SaveParamConst.ATTENTION_FLAG_NONE, UserDataManager.GetAttention("ATTENTION_MEMORY"));
		Assert.Equal(MEMORY_STATE.TUTORIAL, State());
		Assert.NotNull(FindObject("DialogTutorial"));

		Tap("ButtonTutorialClose");
		Run(1f);
		Assert.Equal(MEMORY_STATE.SELECT, State());
		Assert.True(UserDataManager.GetTutorialFlag(9));

		// The tutorial flag saved on close keeps the dialog from opening on the next visit.
		Load("Memory");
		Run(1f);
		Assert.Equal(MEMORY_STATE.SELECT, State());
		Assert.Null(FindObject("DialogTutorial"));
	}
}
