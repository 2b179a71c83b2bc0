/*
 * Builds the splash scene: two animated logo sprites, a TouchManager, and LogoManager on the main
 * camera wired to both.
 */
using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Logo": the splash logos faded in and out by LogoManager on Camera_Main
//--------------------------------------------------------------------
public static class LogoScene
{
	public static void Build()
	{
		Camera mainCamera = Cam("Camera_Main", MAIN_VIEW, 0f);
		TouchManager touchManager = At("TouchManager", MAIN_VIEW).AddComponent<TouchManager>();
		// The TouchManager's topAd and bottomAd fields are passed to KeepNull.
		KeepNull(touchManager, "topAd", "bottomAd");

		SpriteRenderer[] logos = new SpriteRenderer[2];
		for (int i = 0; i < logos.Length; i++)
		{
			logos[i] = Sprite("Logo_" + i, null);
			logos[i].gameObject.AddComponent<Animation>();
		}

		LogoManager manager = mainCamera.gameObject.AddComponent<LogoManager>();
		Wire(manager, "imageList", logos);
		// One background colour per logo, both white.
		Wire(manager, "bgColorList", new Color[] { Color.white, Color.white });
		Wire(manager, "touchManager", touchManager);
	}
}
