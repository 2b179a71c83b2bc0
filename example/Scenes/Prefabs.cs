using System;
using UnityEngine;
using static SceneKit;

//--------------------------------------------------------------------
//!	@brief The prefabs that scripts load by Resources.Load and Instantiate, with the content they need
//--------------------------------------------------------------------
public static class Prefabs
{
	public static void RegisterAll()
	{
		EngineHost.RegisterPrefab("Prefabs/CommonObject", CommonObject);
		EngineHost.RegisterPrefab("Prefabs/enemy", Enemy);
		EngineHost.RegisterPrefab("Prefabs/AfterImage", AfterImage);
		EngineHost.RegisterPrefab("Prefabs/QuestItem", QuestItem);
		EngineHost.RegisterPrefab("Prefabs/DataLine", DataLine);
		EngineHost.RegisterPrefab("Prefabs/WorldMapItem", WorldMapItem);
		EngineHost.RegisterPrefab("Prefabs/VirticalLine", () => Sprite("VirticalLine", null).gameObject);
		for (int i = 0; i < 20; i++)
		{
			string name = "BG_" + i.ToString("00");
			Type type = typeof(BGObject).Assembly.GetType("BGObject" + i.ToString("00"));
			EngineHost.RegisterPrefab("Prefabs/BGObject/" + name, () => Background(name, type));
		}
	}

	//--------------------------------------------------------------------
	//!	@brief The objects kept across scenes: FadeManager (fade camera, touch, sound, ad areas) and AdManager
	//--------------------------------------------------------------------
	static GameObject CommonObject()
	{
		GameObject root = Obj("CommonObject");
		Camera fadeCamera = Cam("FadeManager", new Vector2(0f, 20f), 30f, root.transform);
		Transform fade = fadeCamera.transform;
		fade.gameObject.AddComponent<Animation>();
		Sprite("Fade", fade, 0f, 0f).transform.localPosition = new Vector3(0f, 0f, 10f);
		Obj("TouchManager", fade).AddComponent<TouchManager>();
		GameObject sound = Obj("SoundManager", fade);
		foreach (string bgm in new string[] { "BGM00", "BGM01" })
		{
			GameObject channel = Obj(bgm, sound.transform);
			channel.AddComponent<AudioSource>();
			channel.AddComponent<BgmFade>();
		}
		sound.AddComponent<SoundManager>();

		FadeManager fadeManager = fade.gameObject.AddComponent<FadeManager>();
		Wire(fadeManager, "topAdBack", AdBack("TopAdBack", fadeCamera, AD_POSITION.SCREEN_UP));
		Wire(fadeManager, "bottomAdBack", AdBack("BottomAdBack", fadeCamera, AD_POSITION.SCREEN_BOTTOM));
		KeepNull(fadeManager, "gameMainManager");

		GameObject ad = Obj("AdManager", root.transform);
		ad.AddComponent<AmoAdManager>();
		Wire(fadeManager, "adManager", ad.AddComponent<AdManager>());
		return root;
	}

	//!	@brief The back of an ad area at the top or bottom of the screen
	static AdBackImage AdBack(string _name, Camera _camera, AD_POSITION _position)
	{
		SpriteRenderer back = Sprite(_name, _camera.transform);
		back.transform.localPosition = new Vector3(0f, 0f, 10f);
		AdBackImage image = back.gameObject.AddComponent<AdBackImage>();
		Wire(image, "screenPosition", _position);
		Wire(image, "viewCamera", _camera);
		return image;
	}

	//!	@brief One enemy: sprite, animator, pop/death clips, box collider, EnemyData
	static GameObject Enemy()
	{
		GameObject obj = Obj("enemy");
		obj.AddComponent<SpriteRenderer>();
		obj.AddComponent<Animator>();
		obj.AddComponent<Animation>();
		obj.AddComponent<BoxCollider2D>().size = new Vector2(1.0f, 1.0f);
		KeepNull(obj.AddComponent<EnemyData>(), "popManager", "touchManager");
		return obj;
	}

	static GameObject AfterImage()
	{
		GameObject obj = Obj("AfterImage");
		obj.AddComponent<SpriteRenderer>();
		obj.AddComponent<Animation>();
		obj.AddComponent<AfterImage>();
		return obj;
	}

	//!	@brief A quest row: title, reward, progress and the two state icons
	static GameObject QuestItem()
	{
		ButtonObject button = Button("QuestItem", null, 0f, 0f, 5.2f, 1.0f);
		Text("QuestTitle", button.transform, -0.5f, 0.25f);
		Text("QuestReward", button.transform, -0.5f, -0.25f);
		Text("QuestTargetNum", button.transform, 1.8f, -0.25f);
		Sprite("iconClaer", button.transform, 2.2f, 0.2f);
		Sprite("iconReceipt", button.transform, 2.2f, 0.2f);
		button.gameObject.AddComponent<QuestItem>();
		return button.gameObject;
	}

	//!	@brief A world map row: the place's title
	static GameObject WorldMapItem()
	{
		ButtonObject button = Button("WorldMapItem", null, 0f, 0f, 5.2f, 1.0f);
		Text("PlaceTitle", button.transform);
		return button.gameObject;
	}

	//!	@brief A picture-book row of 5 icons
	static GameObject DataLine()
	{
		GameObject obj = Obj("DataLine");
		for (int i = 0; i < 5; i++)
		{
			ButtonObject icon = Button("Icon_" + i, obj.transform, -2.2f + i * 1.1f, 0f, 1.0f, 1.0f);
			Wire(icon, "buttonActionType", BUTTON_ACTION_TYPE.SCALE);	// the icon's sprite is DataIcon's
			icon.gameObject.AddComponent<DataIcon>();
		}
		return obj;
	}

	//!	@brief A field background: ground, horizon and sky layers and the scroll clip
	static GameObject Background(string _name, Type _type)
	{
		GameObject obj = Obj(_name);
		obj.AddComponent<Animation>();
		string[][] layers = {
			new string[] { "BG_Ground", "bg_00", "bg_01" },
			new string[] { "BG_Horizon", "horizon_00", "horizon_01" },
			new string[] { "BG_Sky", "sky_00", "sky_01", "sky_02" },
		};
		foreach (string[] layer in layers)
		{
			GameObject parent = Obj(layer[0], obj.transform);
			for (int i = 1; i < layer.Length; i++)
			{
				Sprite(layer[i], parent.transform, (i - 1) * 7.87f, 0f, true).gameObject.AddComponent<Animation>();
			}
		}
		obj.AddComponent(_type);
		return obj;
	}
}
