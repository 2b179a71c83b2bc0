using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief Base of the game tests: a reset engine, a fresh PlayerPrefs file and SNS outbox, the
//!	scenes registered; helpers to load a scene, run seconds, tap an object by name, find a component
//--------------------------------------------------------------------
public abstract class GameTest : IDisposable
{
	protected readonly GameHost host = new GameHost(false);
	protected readonly string prefsPath;
	protected readonly string outboxPath;
	protected readonly string assetServerPath;

	protected GameTest()
	{
		string id = Guid.NewGuid().ToString("N");
		prefsPath = Path.Combine(Path.GetTempPath(), "prefs_" + id + ".txt");
		outboxPath = Path.Combine(Path.GetTempPath(), "outbox_" + id);
		assetServerPath = Path.Combine(Path.GetTempPath(), "assets_" + id);
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
		Environment.SetEnvironmentVariable("SNS_OUTBOX", outboxPath);
		GameScenes.RegisterAll();
		EngineHost.Reset();
		// a new player's save, as FadeManager's start would read it
		UserDataManager.LoadAll();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("ASSET_SERVER", null);
		if (Directory.Exists(assetServerPath))
		{
			Directory.Delete(assetServerPath, true);
		}
		if (File.Exists(prefsPath))
		{
			File.Delete(prefsPath);
		}
		if (Directory.Exists(outboxPath))
		{
			Directory.Delete(outboxPath, true);
		}
	}

	//! loads a scene as Application.LoadLevel does and runs its first frame
	protected void Load(string _scene)
	{
		EngineHost.LoadScene(_scene);
		host.Step();
	}

	//! points ASSET_SERVER (read as a scene is built) at a copy of the stand-in picture server that lacks that image
	protected void PictureServerWithout(string _name)
	{
		string android = Path.Combine(assetServerPath, "android");
		Directory.CreateDirectory(android);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "AssetServer", "android")))
		{
			if (Path.GetFileNameWithoutExtension(file) != _name)
			{
				File.Copy(file, Path.Combine(android, Path.GetFileName(file)));
			}
		}
		Environment.SetEnvironmentVariable("ASSET_SERVER", new Uri(assetServerPath).AbsoluteUri);
	}

	//! runs frames for that many seconds of game time, without waiting for the clock
	protected void Run(float _seconds)
	{
		host.Run(_seconds);
	}

	//! runs frames in real time (the scripts' waits go by the clock) until the condition holds
	//! (true) or the seconds are up (false)
	protected bool RunUntil(Func<bool> _condition, float _maxSeconds)
	{
		host.RealTime = true;
		try
		{
			for (float t = 0f; t < _maxSeconds; t += GameHost.FRAME_TIME)
			{
				if (_condition())
				{
					return true;
				}
				host.Step();
			}
			return _condition();
		}
		finally
		{
			host.RealTime = false;
		}
	}

	//! runs frames for that many seconds in real time
	protected void RunRealTime(float _seconds)
	{
		RunUntil(() => false, _seconds);
	}

	//! taps the active object of that name where TouchManager hit-tests it
	protected void Tap(string _name)
	{
		host.Tap(host.PointOf(_name));
	}

	//! carries out a typed command, as the example does
	protected void Command(string _command)
	{
		host.Execute(_command);
	}

	//! the first live component of that type, or null
	protected static T Find<T>() where T : Component
	{
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}

	protected static GameObject FindObject(string _name)
	{
		return GameHost.FindActive(_name);
	}

	protected static List<string> Texts()
	{
		return EngineHost.ScreenTexts();
	}

	protected static bool IsLoaded(string _scene)
	{
		return EngineHost.LoadedScenes.Contains(_scene);
	}
}
