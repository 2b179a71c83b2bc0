using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class CampScratch : GameTest
{
	readonly ITestOutputHelper o;
	public CampScratch(ITestOutputHelper _o) { o = _o; }
	[Fact]
	public void Probe()
	{
		UserDataManager.LoadAll();
		UserDataManager.SetHP(1);
		UserDataManager.SetMoney(1000);
		UserDataManager.SetRecoveryTime(DateTime.Now.AddHours(1));
		UserDataManager.SetChartNowPosition(5);
		foreach (int f in new int[] { 0, 1, 2, 3, 5 }) UserDataManager.SetTutorialFlag(f, true);
		Load("Adventure");
		GameMainManager m = Find<GameMainManager>();
		PlayerManager p = Find<PlayerManager>();
		Assert.True(RunUntil(() => m.GetState() == MAIN_STATE.MAIN, 15f));
		RunUntil(() => false, 1.5f);
		List<string> names = new List<string>();
		foreach (EnemyData e in UnityEngine.Object.FindObjectsOfType(typeof(EnemyData)))
			if (e.gameObject.activeInHierarchy) names.Add(e.transform.parent.parent.name + "/Enemy/" + e.gameObject.name);
		o.WriteLine(string.Join(" ", names));
		Command("swipe " + names[0] + " " + names[1]);
		bool ok = RunUntil(() => m.GetState() == MAIN_STATE.STAY, 6f);
		o.WriteLine("ok " + ok + " hp " + UserDataManager.GetHP() + " pl " + p.GetState() + " " + string.Join("|", Texts()));
		foreach (Exception e in EngineHost.Exceptions) o.WriteLine(e.ToString());
	}
}
