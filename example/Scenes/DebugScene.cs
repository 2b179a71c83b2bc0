using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "Debug" (developer): DebugManager's GUI on Camera_Main
//--------------------------------------------------------------------
public static class DebugScene
{
	public static void Build()
	{
		Cam("Camera_Main", MAIN_VIEW, 0f).gameObject.AddComponent<DebugManager>();
	}
}
