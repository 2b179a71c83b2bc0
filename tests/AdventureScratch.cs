using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class AdventureScratch : GameTest
{
	readonly ITestOutputHelper o;
	public AdventureScratch(ITestOutputHelper _o) { o = _o; }
	[Fact]
	public void Debug1()
	{
		UserDataManager.LoadAll();
		UserDataManager.SetChartNowPosition(5);
		for (int i = 0; i < 4; i++) UserDataManager.SetTutorialFlag(i, true);
		PlayerPrefs.SetString(SaveParamConst.ADVENTURE_ENEMY_LIST, "0,0,-1,0;1,0,-1,0;2,0,-1,0;3,0,1001,4;4,0,-1,0;5,0,1002,9;6,0,-1,0;7,0,-1,0");
		Load("Title");
		RunUntil(() => Find<TitleManager>().GetState() == TITLE_STATE.MAIN, 3f);
		Tap("TitleBack");
		Run(1.5f);
		GameMainManager main = Find<GameMainManager>();
		o.WriteLine("state " + main.GetState() + " fade " + Find<FadeManager>().IsSceneLoaded("Adventure"));
		foreach (PoPManager q in Find<EnemyManager>().GetPopList()) o.WriteLine(q.name + " show " + q.IsStatusShow() + " playing " + q.animation.isPlaying + " enemy " + (q.GetEnemyData() != null) + " type " + (q.GetEnemyData() != null ? q.GetEnemyData().GetEnemyType().ToString() : ""));
		o.WriteLine("EM count " + UnityEngine.Object.FindObjectsOfType(typeof(EnemyManager)).Length);
		EngineHost.Press(host.PointOf("ButtonAdventure"));
		for (int f = 0; f < 10; f++) {
			host.Step();
			PoPManager p = FindObject("Pop_3").GetComponent<PoPManager>();
			o.WriteLine(f + " state " + main.GetState() + " show " + p.IsStatusShow() + " win " + p.transform.Find("popwindow").gameObject.activeInHierarchy + " " + p.GetPopWindowType() + " playing " + p.animation.isPlaying + " cu " + Find<CommonUIManager>().GetState());
		}
		o.WriteLine(string.Join("|", Texts()));
		PoPManager pp = FindObject("Pop_3").GetComponent<PoPManager>();
		PopWindow w = pp.transform.Find("popwindow").GetComponent<PopWindow>();
		o.WriteLine("enemy " + pp.GetEnemyData() + " wdata " + typeof(PopWindow).GetField("enemyData", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(w));
		o.WriteLine("setstatus " + pp.SetStateus() + " " + w.GetWindowType());
		foreach (Exception e in EngineHost.Exceptions) o.WriteLine(e.ToString());
	}
}
