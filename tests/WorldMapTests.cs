using System;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The world map: Camp → Move lists the reached places, a trip to one plays its mission
//!	without moving the story chart, and its clear comes back to the world map
//--------------------------------------------------------------------
public class WorldMapTests : GameTest
{
	const int CHART_NOW = 6;			// 第一章 狐火の森 (鬼ヶ原の決戦 2、青葉の街道 5 を過ぎた所)
	const int CHART_TRIP = 5;			// 青葉の街道 (ミッション2: 10体)
	const string ENEMY = "Pop_3/Enemy/enemy(Clone)";

	//! the scene of that manager is on screen and takes taps (its fade is over)
	static bool Shown<T>() where T : Component
	{
		return Find<T>() != null && Find<FadeManager>().GetState() == FADE_STATE.NONE;
	}

	[Fact]
	public void ATripFromTheWorldMapPlaysAReachedMissionAndComesBack()
	{
		UserDataManager.SetChartNowPosition(CHART_NOW);
		UserDataManager.SetLV(99);
		UserDataManager.SetHP(CommonProcess.GetMaxHP());
		UserDataManager.SetRecoveryTime(DateTime.Now.AddHours(1));
		for (int i = 0; i < SaveParamConst.TUTORIAL_FLAG_NUM; i++)
		{
			UserDataManager.SetTutorialFlag(i, true);
		}
		Load("Camp");
		Run(1f);

		// キャンプ → 移動: 到達したミッションだけが場所ごとに並ぶ
		Tap("ButtonMove");
		Assert.True(RunUntil(() => Shown<WorldMapManager>() && Find<WorldMapManager>().GetState() == WORLD_MAP_STATE.MAIN, 5f), "the world map opens");
		Assert.Equal(new[] { "鬼ヶ原の決戦", "青葉の街道", "狐火の森" }, Texts().ToArray());

		// 場所をタップ: そのミッションが始めから始まる
		Tap("Place_" + CHART_TRIP);
		Assert.True(RunUntil(() => Shown<GameMainManager>() && Find<GameMainManager>().GetState() == MAIN_STATE.MAIN, 20f), "the mission starts");
		Assert.Equal(CHART_TRIP, UserDataManager.GetMovePosition());
		Assert.Equal(2, UserDataManager.GetCurrentMissionID());

		// キャンプに寄ってあと1体の所まで進めたことにして、冒険の続きで倒す
		Tap("ButtonCamp");
		Assert.True(RunUntil(() => Shown<CampManager>(), 5f), "camp opens");
		UserDataManager.SetNowMissionKillCount(9);
		PlayerPrefs.SetString(SaveParamConst.ADVENTURE_ENEMY_LIST, "0,0,-1,0;1,0,-1,0;2,0,-1,0;3,0,1001,1;4,0,-1,0;5,0,-1,0;6,0,-1,0;7,0,-1,0");
		Tap("ButtonAdventure");
		Assert.True(RunUntil(() => Shown<GameMainManager>() && Find<GameMainManager>().GetState() == MAIN_STATE.MAIN, 10f), "the trip goes on");
		Tap(ENEMY);

		// クリアでワールドマップに戻る: 物語のチャート位置はそのまま
		Assert.True(RunUntil(() => Shown<WorldMapManager>() && Find<WorldMapManager>().GetState() == WORLD_MAP_STATE.MAIN, 20f), "back on the world map");
		Assert.Equal(-1, UserDataManager.GetMovePosition());
		Assert.Equal(CHART_NOW, UserDataManager.GetChartNowPosition());
		// 物語のミッションは始めから(旅のフィールドは残らない)
		Assert.False(UserDataManager.IsFieldEnemyData());

		// 共通メニューでキャンプへ
		Tap("ButtonCamp");
		Assert.True(RunUntil(() => Shown<CampManager>(), 5f), "camp opens from the world map");
		Assert.Empty(EngineHost.Exceptions);
	}
}
