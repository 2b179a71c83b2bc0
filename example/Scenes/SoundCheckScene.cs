using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "SoundCheck" (developer): SoundCheckManager's GUI on Camera_Main with its own
//!	SoundManager (two music channels)
//--------------------------------------------------------------------
public static class SoundCheckScene
{
	public static void Build()
	{
		GameObject sound = At("SoundManager", MAIN_VIEW);
		foreach (string bgm in new string[] { "BGM00", "BGM01" })
		{
			GameObject channel = Obj(bgm, sound.transform);
			channel.AddComponent<AudioSource>();
			channel.AddComponent<BgmFade>();
		}
		SoundCheckManager manager = Cam("Camera_Main", MAIN_VIEW, 0f).gameObject.AddComponent<SoundCheckManager>();
		manager.soundManager = sound.AddComponent<SoundManager>();
	}
}
