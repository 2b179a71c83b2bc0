/*
 * Drives the Adventure scene through whole play sequences. Each test writes a save with NewSave
 * and SetField, then loads the scene directly or through Title with EnterFromTitle. It feeds taps,
 * holds and swipes to the host and runs game time before checking chart position, level, money,
 * HP, kill counts, quest and picture-book save data, on-screen texts and manager states. Field and
 * EnemyAt read the enemies back from the pop points, so the values given to SetField can be
 * compared with what the scene holds. Most tests end by asserting that EngineHost recorded no
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief Adventure: the story chart (events page by page, missions, the prologue and chapter
//!	start, the end), the battle (tap, swipe, kills, villagers, combo, status), mission clear and
//!	the next wave, the field enemies kept across scenes, the battle tutorials
//--------------------------------------------------------------------
public class AdventureTests : GameTest
{
	const int CHART_MISSION = 5;		// 第一章 青葉の街道 (ミッション2: 青だま1001 いたずら狐1002 からかさ小僧1003 村娘1, 10体)
	const int CHART_BOSS = 16;			// 第一章 大百足退治 (ミッション4: 大百足2001のみ)
	const string ENEMY = "Pop_3/Enemy/enemy(Clone)";
	static readonly Vector3 SCREEN_CENTRE = new Vector3(320f, 568f, 0f);

	//! a save at that chart position, the clock's HP recovery not due, the battle tutorials seen or not
	static void NewSave(int _chartID, bool _isTutorialSeen = true)
	{
		UserDataManager.SetChartNowPosition(_chartID);
		// Putting the recovery time an hour ahead keeps the clock's HP recovery out of the test,
		// which the exact HP assertions depend on.
		UserDataManager.SetRecoveryTime(DateTime.Now.AddHours(1));
		// Flags 0 to 3 all get the same value, so passing false makes every battle tutorial
		// unseen.
		for (int i = 0; i < 4; i++)
		{
			UserDataManager.SetTutorialFlag(i, _isTutorialSeen);
		}
	}

	//! the enemies left on the field when the player last left it: (pop point, enemy ID, HP) triples
	static void SetField(params int[] _popIdHp)
	{
		// Each of the eight pop points starts as "i,0,-1,0", with -1 in the slot where the triples
		// put the enemy ID, and only the points named in the triples are overwritten. For example,
		// SetField(3, 1001, 1) makes entry 3 "3,0,1001,1". A pop index outside 0 to 7, or an
		// argument count that is not a multiple of three, throws here.
		string[] data = new string[8];
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = i + ",0,-1,0";
		}
		for (int i = 0; i < _popIdHp.Length; i += 3)
		{
			data[_popIdHp[i]] = _popIdHp[i] + ",0," + _popIdHp[i + 1] + "," + _popIdHp[i + 2];
		}
		PlayerPrefs.SetString(SaveParamConst.ADVENTURE_ENEMY_LIST, string.Join(";", data));
	}

	//! enters Adventure from Title's tap, as the player does
	void EnterFromTitle()
	{
		Load("Title");
		// The tap is only sent once TitleManager is in MAIN; if that takes more than 3 s, RunUntil
		// gives false and the test stops here.
		Assert.True(RunUntil(() => Find<TitleManager>().GetState() == TITLE_STATE.MAIN, 3f), "the title takes taps");
		Tap("TitleBack");
		Run(1.5f);
		Assert.True(IsLoaded("Adventure"));
	}

	//! the enemies on the field: pop point index -> (ID, HP)
	static SortedDictionary<int, string> Field()
	{
		SortedDictionary<int, string> field = new SortedDictionary<int, string>();
		foreach (PoPManager pop in Find<EnemyManager>().GetPopList())
		{
			// Points without an enemy give null and are left out, so the dictionary holds only
			// occupied points.
			EnemyData enemy = pop.GetEnemyData();
			if (enemy != null)
			{
				// Pop objects are named "Pop_N", so Substring(4) gives N; for example, pop 3
				// holding enemy 1001 with 20 HP becomes 3 -> "1001 HP20".
				field[int.Parse(pop.name.Substring(4))] = enemy.GetID() + " HP" + enemy.GetHP();
			}
		}
		return field;
	}

	static EnemyData EnemyAt(int _pop)
	{
		// Gives null once the enemy at that point is killed or removed, which several tests wait
		// for.
		return FindObject("Pop_" + _pop).GetComponent<PoPManager>().GetEnemyData();
	}

	//! presses on an enemy and slides off it to the ground: a skill swipe over that one enemy
	void SwipeOver(string _enemy)
	{
		// The press is stepped once on the enemy before the pointer moves to the ground point
		// (120, 300), the spot TappingTheGroundCancelsTheAttack taps, and is released there.
		EngineHost.Press(host.PointOf(_enemy));
		host.Step();
		EngineHost.Move(new Vector3(120f, 300f, 0f));
		host.Run(0.1f);
		EngineHost.Release();
		host.Run(0.1f);
	}

	//--------------------------------------------------------------------
	// Story chart
	//--------------------------------------------------------------------
	[Fact]
	public void EventRowsPlayPageByPageThenThePrologueMissionComes()
	{
		EnterFromTitle();
		Assert.Contains("序章　百鬼の街道", Texts());
		Assert.Contains("1/3", Texts());

		// タップで1ページ
		host.Tap(SCREEN_CENTRE);
		Run(0.5f);
		Assert.Contains("2/3", Texts());

		// 1秒を越えて押し続けるとページが自動で進む
		EngineHost.Press(SCREEN_CENTRE);
		Assert.True(RunUntil(() => Texts().Contains("3/3"), 3f), "holding turns the page");
		EngineHost.Release();
		Run(0.5f);

		// 次のイベント行(百年前の戦い)を読み終えるとミッション行(序章 鬼ヶ原の決戦)
		for (int i = 0; i < 12 && UserDataManager.GetChartNowPosition() < 2; i++)
		{
			host.Tap(SCREEN_CENTRE);
			Run(0.6f);
		}
		Assert.Equal(2, UserDataManager.GetChartNowPosition());
		Run(1f);
		Assert.Contains("ミッション！！", Texts());
		Assert.Equal(1, UserDataManager.GetCurrentMissionID());

		// 序章: LV99、HP満タン、メニューは使えずアイテムボタンは出ない
		Assert.Equal(99, UserDataManager.GetLV());
		// At level 99, HP must equal the new maximum, so the prologue both sets the level and
		// refills HP.
		Assert.Equal(CommonProcess.GetMaxHP(), UserDataManager.GetHP());
		Assert.True(FindObject("ButtonCamp").GetComponent<ButtonObject>().IsNotUse());
		Assert.Null(FindObject("ButtonItem"));
		Run(4f);
		Assert.Contains("鬼ヶ原の決戦", Texts());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AfterTheLastChartRowTheGameReturnsToTitle()
	{
		NewSave(162);
		Load("Adventure");
		Run(1f);
		Assert.Contains("新章　旅はつづく", Texts());

		// Row 162's pages are tapped through, up to 8 times, until Title loads; the saved position
		// is then put back to 161, the value GetLastMissionID returns.
		for (int i = 0; i < 8 && !IsLoaded("Title"); i++)
		{
			host.Tap(SCREEN_CENTRE);
			Run(0.6f);
		}
		Assert.True(IsLoaded("Title"));
		Assert.Equal(CommonProcess.GetLastMissionID(), UserDataManager.GetChartNowPosition());
		Assert.Equal(161, UserDataManager.GetChartNowPosition());
		Assert.Empty(EngineHost.Exceptions);
	}

	//--------------------------------------------------------------------
	// Battle
	//--------------------------------------------------------------------
	[Fact]
	public void TappingAnEnemyKillsItForMoneyExpAndQuestProgress()
	{
		NewSave(CHART_MISSION);
		UserDataManager.SetExp(17);							// LV1: あと1で次のレベル
		SetField(3, 1001, 1);								// 青だま: 5G, EXP3
		Load("Adventure");
		Run(0.5f);
		Assert.Equal(MAIN_STATE.MAIN, Find<GameMainManager>().GetState());

		Tap(ENEMY);
		Assert.True(RunUntil(() => EnemyAt(3) == null, 3f), "the player walks up and hits it");
		Assert.Equal(5, UserDataManager.GetMoney());
		Assert.Equal(2, UserDataManager.GetLV());
		// 17 + 3 = 20 EXP passes the 18 needed at LV1, so the level becomes 2 and 2 EXP carries
		// over.
		Assert.Equal(17 + 3 - 18, UserDataManager.GetExp());
		Assert.NotNull(FindObject("LevelUp"));
		Assert.Equal(1, UserDataManager.GetNowMissionKillCount());
		Assert.Equal(1, PlayerPrefs.GetInt(SaveParamConst.KILL_COUNT));
		string[] quest;
		Assert.True(UserDataManager.GetQuestItemSaveData(1, out quest));		// 青だまを追い払え
		// The target count is stored as a string, so one kill reads "1".
		Assert.Equal("1", quest[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(false, 9, 13)]		// LV10 (力121) 対 LV1: 121*(1+9*0.03)/11 の0.7〜1倍
	[InlineData(true, 18, 26)]		// チート4: 攻撃力2倍
	public void AHitDealsDamageByPowerLevelDifferenceAndCheat(bool _isCheat, int _min, int _max)
	{
		// Worked through the formula above: 121 * 1.27 / 11 ≈ 13.97, and 0.7 of that ≈ 9.78, so a
		// normal hit lies in 9..13 as a whole number; the cheat doubles this to 18..26.
		NewSave(CHART_MISSION);
		UserDataManager.SetLV(10);
		UserDataManager.SetCheat((int)ENUM_CHEAT.POWERUP, _isCheat);
		// 1000 HP keeps the enemy alive after the hit, so its damage number is still shown at
		// Pop_3.
		SetField(3, 1001, 1000);
		Load("Adventure");
		Run(0.5f);

		Tap(ENEMY);
		Assert.True(RunUntil(() => EnemyAt(3).GetHP() < 1000, 3f), "the player hits it");
		Transform shown = FindObject("Pop_3/Damage").transform;
		int number = shown.Find("AttackPoint(Clone)").GetComponent<SpriteNumber>().GetNumber();
		// The number shown must equal the HP the enemy actually lost.
		Assert.Equal(1000 - EnemyAt(3).GetHP(), number);
		// クリティカル(2倍の大きさで表示)は2倍
		int damage = shown.localScale.x > 1f ? number / 2 : number;
		Assert.InRange(damage, _min, _max);
	}

	[Fact]
	public void TappingTheGroundCancelsTheAttack()
	{
		NewSave(CHART_MISSION);
		SetField(3, 1001, 1000);
		Load("Adventure");
		Run(0.5f);

		Tap(ENEMY);
		Run(0.2f);
		host.Tap(new Vector3(120f, 300f, 0f));
		// 攻撃せずに戻る(届いていれば1秒後に当たる)
		RunRealTime(2f);
		Assert.Equal(1000, EnemyAt(3).GetHP());
		// Besides the HP staying at 1000, the player must have left the ATTACK state.
		Assert.NotEqual(PLAYER_STATE.ATTACK, Find<PlayerManager>().GetState());
	}

	[Fact]
	public void ASwipeAcrossEnemiesHitsEachAndTheirCounterLowersHp()
	{
		NewSave(CHART_MISSION);
		UserDataManager.SetLV(5);
		int maxHp = CommonProcess.GetMaxHP();
		UserDataManager.SetHP(maxHp);
		// Enemies at points 3 and 5 get 500 HP each, so neither dies from the single skill hit.
		SetField(3, 1001, 500, 5, 1002, 500);
		Load("Adventure");
		Run(0.5f);

		Command("swipe Pop_3/Enemy/enemy(Clone) Pop_5/Enemy/enemy(Clone)");
		Assert.True(RunUntil(() => EnemyAt(3).GetHP() < 500 && EnemyAt(5).GetHP() < 500, 3f), "both are hit");
		// スキルは11で割らない: 力66*(1+レベル差*0.03)の0.7〜1倍(クリティカルは2倍)
		Assert.InRange(500 - EnemyAt(3).GetHP(), 51, 2 * 73);
		// The level term gives the two enemies different bounds: each lower bound is 0.7 of the
		// non-critical top (0.7*73 ≈ 51, 0.7*71 ≈ 50), and each upper bound is that top doubled
		// for a critical.
		Assert.InRange(500 - EnemyAt(5).GetHP(), 50, 2 * 71);
		// The counterattacks together take between 2 and 5 HP from full.
		Assert.InRange(UserDataManager.GetHP(), maxHp - 5, maxHp - 2);
	}

	[Fact]
	public void HittingAVillagerHealsInsteadOfHurting()
	{
		NewSave(CHART_MISSION);
		UserDataManager.SetLV(5);
		UserDataManager.SetHP(100);							// 最大180
		SetField(3, 1, 10);									// 村娘おはな
		Load("Adventure");
		Run(0.5f);

		Tap(ENEMY);
		Assert.True(RunUntil(() => UserDataManager.GetHP() != 100, 3f), "the player reaches her");
		// 180 * 5 / 100 is integer arithmetic, 900 / 100 = 9, so HP goes from 100 to 109 while her
		// own 10 HP stays untouched.
		Assert.Equal(100 + 180 * 5 / 100, UserDataManager.GetHP());
		Assert.Equal(10, EnemyAt(3).GetHP());
		Run(0.5f);
		// Her line is picked from five; any one of them passes.
		Assert.Contains(Texts(), t => "旅のお方、気をつけて。 叩かないでください！ お茶でもいかが？ 街道は物騒ですよ。 お元気で！".Split(' ').Contains(t));

		// 話している間にフィールドが片付けられても(旅の帰り)、窓は閉じる
		PoPManager pop = FindObject("Pop_3").GetComponent<PoPManager>();
		Assert.True(pop.IsStatusShow());
		// The field is cleared while her status window is open; the point must lose its enemy and
		// the window close without an exception.
		Find<EnemyManager>().AllRemove();
		Run(0.5f);
		Assert.Null(EnemyAt(3));
		Assert.False(pop.IsStatusShow());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EveryFiftiethComboHitHeals()
	{
		NewSave(CHART_MISSION);
		UserDataManager.SetLV(10);
		UserDataManager.SetHP(100);
		SetField(3, 1001, 1000);
		Load("Adventure");
		Run(0.5f);

		Tap(ENEMY);
		Assert.True(RunUntil(() => EnemyAt(3).GetHP() < 1000, 3f), "the first hit starts a combo");
		ComboChecker combo = Find<ComboChecker>();
		Assert.Equal(COMB_STATE.COMB, combo.GetState());
		// 49コンボまで来たところで
		combo.transform.Find("Num").GetComponent<SpriteNumber>().Set(49);
		int hp = EnemyAt(3).GetHP();
		Assert.True(RunUntil(() => EnemyAt(3).GetHP() < hp, 3f), "the next hit");
		Assert.Equal(50, combo.transform.Find("Num").GetComponent<SpriteNumber>().GetNumber());
		// The 50th hit heals 50, taking HP from 100 to 150.
		Assert.Equal(150, UserDataManager.GetHP());
	}

	[Fact]
	public void ACombosPauseKeepsTheTimeAlreadyGone()
	{
		NewSave(CHART_MISSION);
		SetField(3, 1001, 1);
		Load("Adventure");
		Run(0.5f);

		Tap(ENEMY);
		ComboChecker combo = Find<ComboChecker>();
		Assert.True(RunUntil(() => combo.GetState() == COMB_STATE.COMB, 3f), "the first hit starts a combo");
		// 3秒たってから背景のスクロールで止まり、また動き出す: 5秒の残りは2秒
		System.Threading.Thread.Sleep(3000);
		combo.WaitCombo();
		combo.RestartCombo();
		Assert.True(RunUntil(() => combo.GetState() == COMB_STATE.NONE, 3f), "the combo ends 5 s after the last hit");
	}

	[Fact]
	public void HoldingTheAdventureButtonShowsTheEnemiesStatus()
	{
		NewSave(CHART_MISSION);
		SetField(3, 1001, 4, 5, 1002, 9);
		EnterFromTitle();
		// Before the press, no enemy name is on screen.
		Assert.DoesNotContain("青だま", Texts());

		EngineHost.Press(host.PointOf("ButtonAdventure"));
		Run(0.5f);
		List<string> texts = Texts();
		Assert.Contains("青だま", texts);
		Assert.Contains("いたずら狐", texts);
		// These pair the HP set in SetField with each enemy's maximum: 4 of 6 for enemy 1001 and 9
		// of 9 for enemy 1002.
		Assert.Contains("4 / 6", texts);
		Assert.Contains("9 / 9", texts);

		EngineHost.Release();
		Run(0.5f);
		Assert.DoesNotContain("青だま", Texts());
		// Holding the button must not load the scene again: Adventure appears exactly once in
		// LoadedScenes.
		Assert.Single(EngineHost.LoadedScenes, s => s == "Adventure");
	}

	//--------------------------------------------------------------------
	// Mission clear and waves
	//--------------------------------------------------------------------
	[Fact]
	public void ReachingTheKillTargetClearsTheMissionAndTheChapterStarts()
	{
		NewSave(2);											// 序章 鬼ヶ原の決戦: 5体
		// With 4 of the 5 kills already counted, killing enemy 1006 with its 1 HP reaches the
		// target.
		UserDataManager.SetNowMissionKillCount(4);
		SetField(3, 1006, 1);
		Load("Adventure");
		Run(0.5f);
		Assert.Equal(99, UserDataManager.GetLV());

		// At LV99 the skill hit of SwipeOver kills a 1 HP enemy.
		SwipeOver(ENEMY);
		Assert.True(RunUntil(() => UserDataManager.GetChartNowPosition() == 3, 5f), "the mission clears");
		string[] released;
		// The clear releases picture-book entry "2".
		Assert.True(UserDataManager.GetPictureBookReleaseFlag(out released));
		Assert.Contains("2", released);
		Run(1f);
		Assert.Contains("ミッション\nクリア！！", Texts());

		// 次のイベント行(見習いの朝)で第一章の始まり: LV1、HP満タン、EXP0、50G、メニューが使える
		Run(5f);
		Assert.Contains("序章　見習いの朝", Texts());
		Assert.Contains("1/4", Texts());
		Assert.Equal(1, UserDataManager.GetLV());
		Assert.Equal(CommonProcess.GetMaxHP(), UserDataManager.GetHP());
		Assert.Equal(0, UserDataManager.GetExp());
		Assert.Equal(50, UserDataManager.GetMoney());
		Assert.False(FindObject("ButtonCamp").GetComponent<ButtonObject>().IsNotUse());
		Assert.NotNull(FindObject("ButtonItem"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AClearedMissionFollowedByAMissionStartsThatOne()
	{
		NewSave(CHART_MISSION);
		UserDataManager.SetLV(10);
		// Mission 2 needs 10 kills and 9 are counted, so this kill clears it; the next row is
		// another mission.
		UserDataManager.SetNowMissionKillCount(9);
		SetField(3, 1001, 1);
		Load("Adventure");
		Run(0.5f);

		SwipeOver(ENEMY);
		Assert.True(RunUntil(() => UserDataManager.GetChartNowPosition() == CHART_MISSION + 1, 5f), "the mission clears");
		Run(4f);
		Assert.Equal(3, UserDataManager.GetCurrentMissionID());		// 狐火の森
		// The new mission starts its kill count again at 0.
		Assert.Equal(0, UserDataManager.GetNowMissionKillCount());
		// The state is INTERRUPT while the new mission's title shows; about 8 s later it is back
		// to MAIN with at least one pop point running.
		Assert.Equal(MAIN_STATE.INTERRUPT, Find<GameMainManager>().GetState());
		Run(5f);
		Assert.Contains("狐火の森", Texts());
		Run(3f);
		Assert.Equal(MAIN_STATE.MAIN, Find<GameMainManager>().GetState());
		Assert.Contains(Find<EnemyManager>().GetPopList(), pop => !pop.IsStop());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AClearedWaveShortOfTheTargetScrollsOnToANewWave()
	{
		NewSave(CHART_MISSION);
		UserDataManager.SetLV(10);
		// The kill count starts at 0, so one kill leaves the target of 10 far off and only the
		// wave ends.
		SetField(3, 1001, 1);
		Load("Adventure");
		Run(0.5f);

		SwipeOver(ENEMY);
		BGManager bg = Find<BGManager>();
		// The background leaves WAIT while it scrolls and returns to it within 1.5 s, with the
		// chart position unchanged.
		Assert.True(RunUntil(() => bg.GetState() != BG_STATE.WAIT, 5f), "the field scrolls");
		Run(1.5f);
		Assert.Equal(BG_STATE.WAIT, bg.GetState());
		Assert.Equal(CHART_MISSION, UserDataManager.GetChartNowPosition());
		Assert.Contains(Find<EnemyManager>().GetPopList(), pop => !pop.IsStop());
		Assert.True(RunUntil(() => Field().Count > 0, 4f), "a new wave pops");
	}

	[Fact]
	public void ABossMissionPopsTheBossAloneAndItsKillClearsTheMission()
	{
		NewSave(CHART_BOSS);
		UserDataManager.SetLV(99);
		Load("Adventure");
		Run(5f);
		Assert.Contains("大百足退治", Texts());
		Run(3f);
		Assert.DoesNotContain("大百足退治", Texts());
		PoPManager[] pops = Find<EnemyManager>().GetPopList();
		// Every point but Pop_6 must stop, and Field must then hold only the boss, with 300 HP at
		// point 6.
		Assert.True(RunUntil(() => Array.TrueForAll(pops, pop => pop.name == "Pop_6" || pop.IsStop()), 5f), "the other points stop");
		KeyValuePair<int, string> boss = Assert.Single(Field());
		Assert.Equal(6, boss.Key);
		Assert.Equal("2001 HP300", boss.Value);

		SwipeOver("Pop_6/Enemy/enemy(Clone)");
		Assert.True(RunUntil(() => UserDataManager.GetChartNowPosition() == CHART_BOSS + 1, 5f), "the mission clears");
		// The boss's kill also empties the field.
		Assert.Empty(Field());
		string[] quest;
		Assert.True(UserDataManager.GetQuestItemSaveData(4, out quest));		// 大百足を討て
		// The clear flag is stored as text, so it is compared with true.ToString(), "True".
		Assert.Equal(true.ToString(), quest[SaveParamConst.QUEST_ITEM_PARAM_CLEAR]);
	}

	//--------------------------------------------------------------------
	// Field enemies kept across scenes
	//--------------------------------------------------------------------
	[Fact]
	public void TheEnemiesOnTheFieldComeBackAfterAVisitToCamp()
	{
		NewSave(CHART_MISSION);
		UserDataManager.SetTutorialFlag(SaveParamConst.TUTORIAL_CAMP, true);
		UserDataManager.SetMoney(115);
		UserDataManager.SetNowMissionKillCount(2);
		// Enemies sit at points 0, 2 and 5 with 20 HP each; the target of 10 minus 2 kills gives
		// the 8 that TargetCount shows.
		SetField(0, 1001, 20, 2, 1002, 20, 5, 1003, 20);
		Load("Adventure");
		Assert.True(RunUntil(() => Find<GameMainManager>().GetState() == MAIN_STATE.MAIN, 10f), "the battle starts");
		Run(0.5f);
		SortedDictionary<int, string> before = Field();
		Assert.Equal("1001 HP20", before[0]);
		Assert.Equal("1003 HP20", before[5]);
		Assert.Equal(115, FindObject("UIMoney/MyMoney").GetComponent<SpriteNumber>().GetNumber());
		Assert.Equal(8, FindObject("TargetCount").GetComponent<SpriteNumber>().GetNumber());

		Tap("ButtonCamp");
		Run(2f);
		Assert.True(IsLoaded("Camp"));
		Tap("ButtonAdventure");
		Run(1f);
		SortedDictionary<int, string> after = Field();
		// Only the points filled before the visit are compared; a point missing afterwards throws
		// KeyNotFoundException and fails the test.
		foreach (KeyValuePair<int, string> enemy in before)
		{
			Assert.Equal(enemy.Value, after[enemy.Key]);
		}
		Assert.Equal(MAIN_STATE.MAIN, Find<GameMainManager>().GetState());
		Assert.Empty(EngineHost.Exceptions);
		// The money and remaining-target displays also come back unchanged.
		Assert.Equal(115, FindObject("UIMoney/MyMoney").GetComponent<SpriteNumber>().GetNumber());
		Assert.Equal(8, FindObject("TargetCount").GetComponent<SpriteNumber>().GetNumber());
	}

	//--------------------------------------------------------------------
	// Tutorials
	//--------------------------------------------------------------------
	[Fact]
	public void TheBattleTutorialsOpenOnceAndAreRemembered()
	{
		// False leaves all four tutorial flags unset, so 8 s in, the battle is held in TUTORIAL.
		NewSave(CHART_MISSION, false);
		Load("Adventure");
		GameMainManager main = Find<GameMainManager>();
		Run(8f);
		Assert.Equal(MAIN_STATE.TUTORIAL, main.GetState());
		// Two closes are needed: the first records MAIN_BATTLE and the state stays TUTORIAL, the
		// second records INTERRUPT and the state returns to MAIN.
		Tap("ButtonTutorialClose");
		Run(1f);
		Assert.True(UserDataManager.GetTutorialFlag(TutorialType.MAIN_BATTLE));
		Assert.Equal(MAIN_STATE.TUTORIAL, main.GetState());
		Tap("ButtonTutorialClose");
		Run(1f);
		Assert.True(UserDataManager.GetTutorialFlag(TutorialType.INTERRUPT));
		Assert.Equal(MAIN_STATE.MAIN, main.GetState());

		// 次のミッションの始まりでは開かない
		UserDataManager.ResetFieldEnemyData();
		Load("Adventure");
		main = Find<GameMainManager>();
		Run(1f);
		Assert.Equal(MAIN_STATE.INTERRUPT, main.GetState());
		Run(8f);
		Assert.Equal(MAIN_STATE.MAIN, main.GetState());
		Assert.Empty(EngineHost.Exceptions);
	}
}
