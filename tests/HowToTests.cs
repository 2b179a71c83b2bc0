using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class HowToTests : GameTest
{
	readonly ITestOutputHelper o;
	public HowToTests(ITestOutputHelper _o) { o = _o; }

	[Fact]
	public void Scratch()
	{
		Load("HowTo");
		Run(1f);
		Camera cam = GameObject.Find("Camera_List").GetComponent<Camera>();
		o.WriteLine("cam size " + cam.orthographicSize + " rect " + cam.rect + " pix " + cam.pixelRect + " pos " + cam.transform.position);
		GameObject b = GameObject.Find("BaseList");
		o.WriteLine("base " + b.transform.localPosition);
		foreach (Transform t in b.transform) o.WriteLine(t.name + " " + t.position + " scr " + cam.WorldToScreenPoint(t.position));
	}
}
