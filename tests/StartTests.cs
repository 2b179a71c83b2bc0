using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The start: Logo goes on to Title by itself, a tap on the title screen starts the game
//--------------------------------------------------------------------
public class StartTests : GameTest
{
	[Fact]
	public void LogoToTitleToAdventure()
	{
		Load("Logo");
		Assert.True(RunUntil(() => IsLoaded("Title") && Find<TitleManager>().GetState() == TITLE_STATE.MAIN, 20f), "Title takes taps after the logos");

		// 画面の何もない所(ボタンの外)をタップ
		Tap("TitleBack");
		Assert.True(RunUntil(() => IsLoaded("Adventure") && Find<GameMainManager>() != null, 10f), "Adventure is loaded");
		RunRealTime(1f);

		Assert.NotNull(Find<GameMainManager>());
		Assert.NotNull(Find<PlayerManager>());
		Assert.NotNull(Find<EnemyManager>());
		Assert.NotNull(Find<CommonUIManager>());
		Assert.NotNull(Find<EventManager>());
		Assert.Null(Find<TitleManager>());
		Assert.Empty(EngineHost.Exceptions);
	}
}
