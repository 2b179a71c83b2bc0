/*
 * Drives the Debug and SoundCheck scenes through their GUILayout panels. Each test seeds the save
 * through UserDataManager, loads the scene with GameTest's Load, then clicks buttons by label,
 * types into text fields by draw index or moves sliders through EngineHost, stepping frames so
 * OnGUI acts on the input. Assertions read back the save, the panel's text list, the played-sound
 * log and the loaded-scene list, and most tests also require EngineHost.Exceptions to stay empty.
 * Because fields are addressed by their position in OnGUI order and buttons by their label,
 * reordering or relabelling a panel means updating the constants and strings here.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief The developer screens Debug and SoundCheck, driven through their GUILayout panels
//--------------------------------------------------------------------
public class DeveloperScreenTests : GameTest
{
	// the Debug panel's text fields in OnGUI order
	const int FIELD_LV = 0;
	/// <summary>
	/// Index 1 has no constant, but the loop in DebugKeepsAValueWhoseFieldIsEmptiedOrNotANumber
	/// still empties it because it walks every index from FIELD_LV to FIELD_CHART.
	/// </summary>
	const int FIELD_EXP = 2;
	const int FIELD_MONEY = 3;
	const int FIELD_CHART = 4;

	/// <summary>
	/// Clicks the button with that label, then steps one frame so OnGUI handles the click before
	/// the caller asserts.
	/// </summary>
	void Gui(string _label)
	{
		EngineHost.ClickGui(_label);
		host.Step();
	}

	/// <summary>
	/// The bool returned by GetQuestItemSaveData is dropped, so callers index the array without a
	/// check that a record exists.
	/// </summary>
	static string[] QuestSave(int _questId)
	{
		string[] param;
		UserDataManager.GetQuestItemSaveData(_questId, out param);
		return param;
	}

	/// <summary>
	/// Splits the quest_data asset into rows of comma-separated fields, splitting on '\n' and ','
	/// with no trimming.
	/// </summary>
	static List<string[]> QuestRows()
	{
		List<string[]> rows = new List<string[]>();
		foreach (string line in (Resources.Load("DATA/quest_data") as TextAsset).text.Split('\n'))
		{
			// Rows after the "eof" marker are never returned.
			if (line == "eof") break;
			rows.Add(line.Split(','));
		}
		return rows;
	}

	[Fact]
	public void DebugShowsTheSaveAndSavesEditedValues()
	{
		// The seeded values are all different, so each readback below can only match its own
		// field.
		UserDataManager.SetLV(5);
		UserDataManager.SetMoney(300);
		UserDataManager.SetChartNowPosition(7);
		UserDataManager.SetCheat(5, true);
		UserDataManager.SetAttention("ATTENTION_QUEST", 1);
		Load("Debug");
		host.Step();

		List<string> gui = EngineHost.GuiTexts();
		// GuiTexts lists labels and field contents in draw order, so each value is the entry right
		// after its label.
		Assert.Equal("5", gui[gui.IndexOf("LV:") + 1]);
		Assert.Equal("300", gui[gui.IndexOf("所持金:") + 1]);
		Assert.Equal("7", gui[gui.IndexOf("Chart ID:") + 1]);

		EngineHost.TypeGui(FIELD_LV, "10");
		EngineHost.TypeGui(FIELD_MONEY, "5000");
		EngineHost.TypeGui(FIELD_CHART, "12");
		// Turns on cheat 6 in the panel. After Save, cheat 5 (set before loading) must still be on
		// and cheat 4 must still be off.
		Gui("商品半額");
		Gui("Save");

		// The typed text reaches the save only through the Save click.
		Assert.Equal(10, UserDataManager.GetLV());
		Assert.Equal(5000, UserDataManager.GetMoney());
		Assert.Equal(12, UserDataManager.GetChartNowPosition());
		Assert.True(UserDataManager.GetCheat(5));
		Assert.True(UserDataManager.GetCheat(6));
		Assert.False(UserDataManager.GetCheat(4));
		Assert.Equal(1, UserDataManager.GetAttention("ATTENTION_QUEST"));
		Assert.Empty(EngineHost.Exceptions);
		// 保存されたファイルから読み直しても同じ
		EngineHost.Reset();
		UserDataManager.LoadAll();
		Assert.Equal(10, UserDataManager.GetLV());
		Assert.Equal(5000, UserDataManager.GetMoney());
	}

	[Fact]
	public void DebugKeepsAValueWhoseFieldIsEmptiedOrNotANumber()
	{
		UserDataManager.SetLV(5);
		UserDataManager.SetExp(3);
		UserDataManager.SetMoney(300);
		UserDataManager.SetChartNowPosition(7);
		// HP is not seeded, so its starting value is captured to check that emptying its field at
		// index 1 leaves it alone.
		int hp = UserDataManager.GetHP();
		Load("Debug");
		host.Step();

		// 書き直すために消した欄、数字でない欄
		for (int i = FIELD_LV; i <= FIELD_CHART; i++)
		{
			// Every field is emptied except EXP, which gets "a". Save must keep each seeded value
			// instead of storing 0 or throwing.
			EngineHost.TypeGui(i, i == FIELD_EXP ? "a" : "");
		}
		host.Step();
		Gui("Save");

		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(5, UserDataManager.GetLV());
		Assert.Equal(hp, UserDataManager.GetHP());
		Assert.Equal(3, UserDataManager.GetExp());
		Assert.Equal(300, UserDataManager.GetMoney());
		Assert.Equal(7, UserDataManager.GetChartNowPosition());
	}

	[Fact]
	public void DebugInitResetsTheSaveToItsDefaults()
	{
		UserDataManager.SetLV(20);
		UserDataManager.SetMoney(5);
		UserDataManager.SetChartNowPosition(30);
		UserDataManager.SetCheat(4, true);
		UserDataManager.SetMoveReview(true);
		UserDataManager.SetItemStock(0, 3);
		UserDataManager.AddPictureBookReleaseFlag(3);
		Load("Debug");

		Gui("Init");
		host.Step();

		// Init restores LV 1, 1000 money, max HP, both chart positions at 0, an empty item stock,
		// cheats and the review flag off, and no picture-book flags.
		Assert.Equal(1, UserDataManager.GetLV());
		Assert.Equal(1000, UserDataManager.GetMoney());
		Assert.Equal(CommonProcess.GetMaxHP(), UserDataManager.GetHP());
		Assert.Equal(0, UserDataManager.GetChartNowPosition());
		Assert.Equal(0, UserDataManager.GetChartNewPosition());
		Assert.Equal(0, UserDataManager.GetItemStock(0));
		Assert.False(UserDataManager.GetCheat(4));
		Assert.False(UserDataManager.IsMoveReview());
		string[] flags;
		// A false return here means no picture-book flag is released.
		Assert.False(UserDataManager.GetPictureBookReleaseFlag(out flags));
		List<string> gui = EngineHost.GuiTexts();
		Assert.Equal("1", gui[gui.IndexOf("LV:") + 1]);
		Assert.Equal("1000", gui[gui.IndexOf("所持金:") + 1]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DebugReleasesEveryPictureBookFlagAndTheWholeChart()
	{
		UserDataManager.SetChartNowPosition(4);
		Load("Debug");

		Gui("全シナリオ・図鑑解放");

		int chartCount = 0;
		HashSet<string> bookFlags = new HashSet<string>();
		// The expected values come from the chart asset. Each line before "eof" counts as one
		// chart entry, and field 5 (zero-based) names a picture-book flag when it is not empty;
		// the set collapses duplicates.
		foreach (string line in (Resources.Load("DATA/chart") as TextAsset).text.Split('\n'))
		{
			if (line == "eof") break;
			chartCount++;
			string flag = line.Split(',')[5];
			if (flag != string.Empty) bookFlags.Add(flag);
		}
		string[] released;
		UserDataManager.GetPictureBookReleaseFlag(out released);
		Assert.Equal(bookFlags, new HashSet<string>(released));
		// Only the new position jumps to the number of chart lines; the current position keeps its
		// seeded 4.
		Assert.Equal(chartCount, UserDataManager.GetChartNewPosition());
		Assert.Equal(4, UserDataManager.GetChartNowPosition());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DebugQuestButtonsUnlockThenClearTheQuests()
	{
		Load("Debug");

		Gui("全クエスト解放");
		foreach (string[] row in QuestRows())
		{
			string[] save = QuestSave(int.Parse(row[0]));
			// QUEST_ITEM_PARAM_* are indexes into the saved array, and the values are compared as
			// bool.ToString() text.
			Assert.Equal(true.ToString(), save[SaveParamConst.QUEST_ITEM_PARAM_START]);
			Assert.Equal(false.ToString(), save[SaveParamConst.QUEST_ITEM_PARAM_CLEAR]);
		}

		Gui("解放済みクエストのクリア");
		foreach (string[] row in QuestRows())
		{
			string[] save = QuestSave(int.Parse(row[0]));
			Assert.Equal(true.ToString(), save[SaveParamConst.QUEST_ITEM_PARAM_CLEAR]);
			Assert.Equal(false.ToString(), save[SaveParamConst.QUEST_ITEM_PARAM_GET_REWARD]);
			// Clearing sets progress to the target count from field 4 of the quest_data row and
			// leaves the reward untaken.
			Assert.Equal(row[4], save[SaveParamConst.QUEST_ITEM_PARAM_TARGET_NUM]);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DebugCleansTheCacheAndGoesToTitle()
	{
		Load("Debug");

		Gui("アセットバンドルのキャッシュ全削除");
		Assert.Empty(EngineHost.Exceptions);
		Gui("Go to Title");
		host.Step();

		// Title is the last scene loaded, and with DebugManager gone the Debug scene was replaced,
		// not added to.
		Assert.Equal("Title", EngineHost.LoadedScenes[EngineHost.LoadedScenes.Count - 1]);
		Assert.NotNull(Find<TitleManager>());
		Assert.Null(Find<DebugManager>());
	}

	[Fact]
	public void SoundCheckPlaysAndStopsTheMusic()
	{
		Load("SoundCheck");
		SoundManager sound = Find<SoundManager>();

		Gui("BGM1");
		int bgm1 = sound.GetBGMIndex("BGM1");
		// Starting another track, as below, stops this one, so only one BGM plays at a time.
		Assert.True(sound.isPlayBGM(bgm1, 0));

		Gui("BGM9");
		int bgm9 = sound.GetBGMIndex("BGM9");
		Assert.True(sound.isPlayBGM(bgm9, 0));
		Assert.False(sound.isPlayBGM(bgm1, 0));

		// 同じボタンをもう一度押すと止まる
		Gui("BGM9");
		Assert.False(sound.isPlayBGM(bgm9, 0));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SoundCheckSlidersSetTheVolumes()
	{
		Load("SoundCheck");
		SoundManager sound = Find<SoundManager>();

		Gui("SE1");
		Gui("SE41");
		// PlayedSounds records each SE as "name volume". The SE1 button plays SE01, so the logged
		// names are zero-padded where the labels are not.
		Assert.Equal(new List<string> { "SE01 1", "SE41 1" }, EngineHost.PlayedSounds);

		// 0: BGM、1: SE のスライダー(0〜100)
		Gui("BGM2");
		EngineHost.SlideGui(0, 40f);
		EngineHost.SlideGui(1, 25.7f);
		host.Step();
		Gui("SE10");

		// With 25.7 on the SE slider the SE is logged at 0.25, not 0.26, so the value is cut
		// rather than rounded; 40 on the BGM slider becomes 0.4.
		Assert.Equal("SE10 0.25", EngineHost.PlayedSounds[2]);
		Assert.Equal(0.4f, sound.GetVolume());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SoundCheckGoesBackToTitle()
	{
		Load("SoundCheck");

		Gui("Return Title");
		host.Step();

		// Return Title leaves the scene the same way as the Debug screen's Go to Title.
		Assert.Equal("Title", EngineHost.LoadedScenes[EngineHost.LoadedScenes.Count - 1]);
		Assert.NotNull(Find<TitleManager>());
	}
}
