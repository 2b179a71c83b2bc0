using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PointShopTests : GameTest
{
	readonly ITestOutputHelper log;
	public PointShopTests(ITestOutputHelper _log) { log = _log; }

	[Fact]
	public void Debug()
	{
		Load("PointShop");
		Run(1f);
		Tap("ButtonTutorialClose");
		Run(1f);
		PointShopManager m = Find<PointShopManager>();
		log.WriteLine(m.Getstate().ToString());
		Tap("PointItem_0");
		Run(1f);
		DialogYesNo d = FindObject("DialogBuyCheck").GetComponent<DialogYesNo>();
		log.WriteLine(m.Getstate() + " " + d.GetState());
		Tap("ButtonYes");
		log.WriteLine(m.Getstate() + " " + d.GetState());
		Run(1f);
		log.WriteLine(m.Getstate() + " " + d.GetState());
		Camera c = m.GetComponent<Camera>();
		log.WriteLine("rect " + c.rect + " size " + c.orthographicSize + " pix " + c.pixelRect);
		foreach (string n in new[] { "ButtonStrang", "ButtonRestore", "PointItem_0", "PointItem_3", "ButtonPlus", "ButtonShop" }) log.WriteLine(n + " " + FindObject(n).transform.position + " " + host.PointOf(n));
		DialogOneButton a = (DialogOneButton)typeof(PointShopManager).GetField("dialogAttention", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
		Tap("ButtonStrang");
		for (int k = 0; k < 20; k++) { Run(0.05f); log.WriteLine(m.Getstate() + " " + a.GetState()); }
		Tap("ButtonOK");
		for (int k = 0; k < 20; k++) { Run(0.05f); log.WriteLine(m.Getstate() + " " + a.GetState()); }
		foreach (var e in EngineHost.Exceptions) log.WriteLine(e.ToString());
	}
}
