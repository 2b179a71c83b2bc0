using System;
using UnityEngine;
using Xunit;

//--------------------------------------------------------------------
//!	@brief How to play (scene "HowTo"): each tutorial button opens its pages with previous, next and
//!	close; the prologue keeps the menu locked
//--------------------------------------------------------------------
public class HowToTests : GameTest
{
	//! a save as a player has it: the clock's HP recovery not due
	static void NewSave()
	{
		UserDataManager.SetRecoveryTime(DateTime.Now.AddHours(1));
	}

	void Step(string _name)
	{
		Tap(_name);
		Run(0.5f);
	}

	static string Page()
	{
		return FindObject("TutorialPage").GetComponent<TextMesh>().text;
	}

	static string Image()
	{
		return FindObject("TutorialImage").GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void TutorialButtonOpensItsPages_WithPreviousNextAndClose()
	{
		NewSave();
		Load("HowTo");
		Run(1f);

		Step("HowTo_1");
		Assert.Equal("1/3", Page());
		Assert.Equal("howto_battle_01", Image());
		Assert.Null(FindObject("ButtonPrev"));

		Step("ButtonNext");
		Step("ButtonNext");
		Assert.Equal("3/3", Page());
		Assert.Equal("howto_battle_03", Image());
		Assert.Null(FindObject("ButtonNext"));	// the last page: no further
		Step("ButtonPrev");
		Assert.Equal("2/3", Page());
		Assert.Equal("howto_battle_02", Image());

		Step("ButtonTutorialClose");
		Assert.Null(FindObject("DialogTutorial"));

		// another button, the last of the list, opens its own pages from the first
		Step("HowTo_12");
		Assert.Equal("1/2", Page());
		Assert.Equal("howto_sns_01", Image());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PrologueKeepsTheMenuLocked_OtherStillOpens()
	{
		NewSave();
		UserDataManager.SetChartNowPosition(2);
		UserDataManager.SetAttention("ATTENTION_QUEST", 1);
		Load("HowTo");
		Run(1f);
		Assert.Null(FindObject("ButtonMenu/Attention/Icon"));

		Step("ButtonMenu");
		Assert.Null(FindObject("ButtonQuest"));
		Step("ButtonCamp");
		Run(1f);
		Assert.Equal(new[] { "HowTo" }, EngineHost.LoadedScenes.ToArray());

		Step("ButtonOther");
		Assert.NotNull(FindObject("ButtonTitle"));
	}
}
