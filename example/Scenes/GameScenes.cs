/*
 * Maps each scene name to the method that builds it, once per process, and then registers the
 * prefabs.
 */
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief Registers every scene that the scripts load and the prefabs they instantiate
//--------------------------------------------------------------------
public static class GameScenes
{
	/// <summary>
	/// Program accepts a scene argument only if it appears here, and every name here is registered
	/// in RegisterAll.
	/// </summary>
	public static readonly string[] NAMES = { "Logo", "Title", "Adventure", "Camp", "Shop", "PointShop", "Quest", "Memory", "Data", "HowTo", "WorldMap", "Debug", "SoundCheck" };

	static bool isRegistered;

	public static void RegisterAll()
	{
		// Calls after the first return at once, so registration runs a single time.
		if (isRegistered)
		{
			return;
		}
		isRegistered = true;

		EngineHost.RegisterScene("Logo", LogoScene.Build);
		EngineHost.RegisterScene("Title", TitleScene.Build);
		EngineHost.RegisterScene("Adventure", AdventureScene.Build);
		EngineHost.RegisterScene("Camp", CampScene.Build);
		EngineHost.RegisterScene("Shop", ShopScene.Build);
		EngineHost.RegisterScene("PointShop", PointShopScene.Build);
		EngineHost.RegisterScene("Quest", QuestScene.Build);
		EngineHost.RegisterScene("Memory", MemoryScene.Build);
		EngineHost.RegisterScene("Data", DataScene.Build);
		EngineHost.RegisterScene("HowTo", HowToScene.Build);
		EngineHost.RegisterScene("WorldMap", WorldMapScene.Build);
		EngineHost.RegisterScene("Debug", DebugScene.Build);
		EngineHost.RegisterScene("SoundCheck", SoundCheckScene.Build);
		// Prefabs are registered after all the scenes.
		Prefabs.RegisterAll();
	}
}
