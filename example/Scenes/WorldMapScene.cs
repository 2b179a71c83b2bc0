using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief Scene "WorldMap": WorldMapManager with the list of reached places (rows from
//!	Prefabs/WorldMapItem) and the CommonUI
//--------------------------------------------------------------------
public static class WorldMapScene
{
	public static void Build()
	{
		CommonUIManager commonUI = CommonUI();
		Camera mapCamera = Cam("Camera_WorldMap", MAIN_VIEW, 1f);

		WorldMapManager manager = At("WorldMapManager", MAIN_VIEW).AddComponent<WorldMapManager>();
		Wire(manager, "uiCamera", mapCamera);
		Wire(manager, "baseList", At("PlaceList", MAIN_VIEW, 0f, 1.5f));
		Wire(manager, "commonUiManager", commonUI);
	}
}
