using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class DbgMemTests : GameTest
{
	readonly ITestOutputHelper o;
	public DbgMemTests(ITestOutputHelper _o) { o = _o; UserDataManager.LoadAll(); }
	[Fact]
	public void Dbg()
	{
		UserDataManager.SetChartNowPosition(30);
		UserDataManager.SetTutorialFlag(9, true);
		Load("Memory");
		Run(1f);
		Tap("ButtonListOpen");
		Run(1f);
		Camera c = GameObject.Find("Camera_List").GetComponent<Camera>();
		o.WriteLine("rect " + c.rect + " pix " + c.pixelRect + " ortho " + c.orthographicSize);
		foreach (string n in new[]{"ev_00_opening","ev_ch01","ev_ch03","BaseList"}) o.WriteLine(n + " " + FindObject(n).transform.position + " pt " + host.PointOf(n));
		Command("swipe ev_ch01 ev_00_opening");
		Run(1f);
		foreach (string n in new[]{"ev_00_opening","ev_ch01","ev_ch03","BaseList"}) o.WriteLine(n + " " + FindObject(n).transform.position + " pt " + host.PointOf(n));
		Tap("ev_ch03");
		Run(1f);
		o.WriteLine("" + Find<MemoryManager>().GetState());
	}
}
