/*
 * Runs the engine one fixed frame at a time and turns one-line text commands into simulated
 * touches, keys, GUI input and printed reports. Execute parses a line and dispatches it. Every
 * input command feeds EngineHost and then steps frames so the scripts see the press and the
 * release, while the report commands only print to the shared output writer. Named objects are
 * located through the TouchManager's own hit-check list, read by reflection, so a tap lands where
 * that manager tests the collider. A HostException or a malformed argument is printed, and Execute
 * still returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

//--------------------------------------------------------------------
//!	@brief Unity's part around the scripts: runs frames and carries out typed commands
//!	(taps at an object's screen point, waits, keys, GUI clicks, what is on screen)
//--------------------------------------------------------------------
public class GameHost
{
	/// <summary>
	/// Fixed time step given to every EngineHost.Frame call; command seconds are turned into frames
	/// through it, 30 to a second.
	/// </summary>
	public const float FRAME_TIME = 1f / 30f;

	public static readonly string HELP =
		"commands:\n" +
		"  tap NAME              tap the active object of that name (where TouchManager hit-tests it)\n" +
		"  hold NAME SECONDS     press on the object, wait, release\n" +
		"  swipe NAME1 NAME2 ... press on the first, move across the others, release\n" +
		"  tapxy X Y             tap a screen point (pixels, origin bottom-left, 640x1136)\n" +
		"  wait SECONDS          run frames\n" +
		"  key escape            press a key (KeyCode name)\n" +
		"  gui LABEL             click the GUI button with that label\n" +
		"  type N TEXT           type TEXT into the N-th GUI text field (0-based)\n" +
		"  slide N VALUE         set the N-th GUI slider (0-based) to VALUE\n" +
		"  texts                 print the texts on screen\n" +
		"  gui?                  print the GUI labels, buttons, fields, toggles ([x] on) and sliders (N: value)\n" +
		"  taps                  print the objects whose colliders TouchManager checks now (also out of view)\n" +
		"  scene                 print the scenes loaded so far\n" +
		"  help                  this list\n" +
		"  quit                  end";

	//!< sleep so that frames run at 30 per second (the scripts time their waits by the clock, DateTime.Now)
	public bool RealTime { get; set; }
	/// <summary>
	/// Receives Execute's replies and reports; it is Console.Out when the constructor gets null.
	/// </summary>
	readonly TextWriter output;
	readonly Stopwatch clock = Stopwatch.StartNew();
	/// <summary>
	/// Clock time in seconds at which the next frame may start; it starts at 0, so the first
	/// real-time frame runs at once.
	/// </summary>
	double nextFrameTime;

	public GameHost(bool _realTime, TextWriter _output = null)
	{
		RealTime = _realTime;
		output = _output ?? Console.Out;
	}

	//--------------------------------------------------------------------
	//!	@brief One frame (in real time: waits for its turn)
	//--------------------------------------------------------------------
	public void Step()
	{
		if (RealTime)
		{
			// A negative wait means the host is behind schedule, and the frame runs without
			// sleeping.
			double wait = nextFrameTime - clock.Elapsed.TotalSeconds;
			if (wait > 0)
			{
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			// The next due time is one FRAME_TIME later, but counted from no earlier than one
			// frame before now, so after a stall at most one frame skips its wait. With
			// nextFrameTime 0.033 and the clock at 1.0, the new due time is max(0.033, 0.967) +
			// 0.033 = 1.0, then 1.033 and so on.
			nextFrameTime = Math.Max(nextFrameTime, clock.Elapsed.TotalSeconds - FRAME_TIME) + FRAME_TIME;
		}
		// Game time advances by FRAME_TIME whether or not real time is kept.
		EngineHost.Frame(FRAME_TIME);
	}

	public void Run(float _seconds)
	{
		// Rounds to whole frames, at least one: 1 s gives 30 frames and 0.1 s gives 3, while 0,
		// negative or 0.01 s still give 1.
		int frames = Math.Max(1, (int)Math.Round(_seconds / FRAME_TIME));
		for (int i = 0; i < frames; i++)
		{
			Step();
		}
	}

	//--------------------------------------------------------------------
	//!	@brief Carries out one command; false for quit
	//--------------------------------------------------------------------
	public bool Execute(string _command)
	{
		string line = _command.Trim();
		// Blank lines and lines starting with # count as comments and keep the loop going.
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		// Runs of whitespace count as one separator; words[0] exists because the blank case has
		// already returned.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// rest is everything after the command word with its inner spacing kept, so tap and gui
		// take names or labels that contain spaces.
		string rest = line.Substring(words[0].Length).Trim();
		try
		{
			switch (words[0].ToLowerInvariant())
			{
			case "quit":
			case "exit":
				return false;
			case "tap":
				Tap(PointOf(rest));
				break;
			case "hold":
				// Only the next word is the name, so a name with spaces cannot be held; the third
				// word is the seconds.
				Hold(PointOf(words[1]), ParseFloat(words[2]));
				break;
			case "swipe":
				Swipe(words);
				break;
			case "tapxy":
				// The pixel coordinates go straight to the tap with z 0 and are not checked
				// against the screen size.
				Tap(new Vector3(ParseFloat(words[1]), ParseFloat(words[2]), 0f));
				break;
			case "wait":
				Run(ParseFloat(words[1]));
				break;
			case "key":
				// Key names match KeyCode members ignoring case; an unknown name throws
				// ArgumentException and is reported as a bad command.
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				Step();
				break;
			case "gui":
				EngineHost.ClickGui(rest);
				Step();
				break;
			case "type":
				// The text is whatever follows the index word, inner spaces kept: "type 0 a  b"
				// types "a  b" into field 0.
				EngineHost.TypeGui(int.Parse(words[1]), rest.Substring(words[1].Length).Trim());
				Step();
				break;
			case "slide":
				EngineHost.SlideGui(int.Parse(words[1]), ParseFloat(words[2]));
				Step();
				break;
			case "texts":
				Print("texts", EngineHost.ScreenTexts().FindAll(s => !string.IsNullOrEmpty(s)));
				break;
			case "gui?":
				Print("gui", EngineHost.GuiTexts());
				break;
			case "taps":
				Print("taps", Tappables());
				break;
			case "scene":
			case "scenes":
				Print("scenes", EngineHost.LoadedScenes);
				break;
			case "help":
				output.WriteLine(HELP);
				break;
			default:
				output.WriteLine("unknown command: " + words[0] + " (help lists them)");
				break;
			}
		}
		catch (HostException e)
		{
			output.WriteLine(e.Message);
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			output.WriteLine("bad command: " + line + " (help lists them)");
		}
		// Every command except quit and exit keeps the loop running, including one that was
		// reported as failed.
		return true;
	}

	void Print(string _title, List<string> _list)
	{
		output.WriteLine("[" + _title + "]");
		foreach (string s in _list)
		{
			// The continuation lines of a multi-line entry get the same two-space indent as its
			// first line.
			output.WriteLine("  " + s.Replace("\n", "\n  "));
		}
	}

	static float ParseFloat(string _text)
	{
		// Invariant culture, so '.' is the decimal point whatever the machine's locale.
		return float.Parse(_text, CultureInfo.InvariantCulture);
	}

	//! press, a frame, release, two frames (scripts that update before TouchManager see the release a frame later)
	public void Tap(Vector3 _point)
	{
		EngineHost.Press(_point);
		Step();
		EngineHost.Release();
		Step();
		Step();
	}

	public void Hold(Vector3 _point, float _seconds)
	{
		EngineHost.Press(_point);
		// Run's rounding applies, so at least one frame passes between press and release.
		Run(_seconds);
		EngineHost.Release();
		Step();
		Step();
	}

	void Swipe(string[] _words)
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 1; i < _words.Length; i++)
		{
			// All names are resolved before the press, so an unknown name fails with nothing
			// pressed.
			points.Add(PointOf(_words[i]));
		}
		EngineHost.Press(points[0]);
		Step();
		for (int i = 1; i < points.Count; i++)
		{
			// a few steps between two objects, as a finger moves
			for (int s = 1; s <= 3; s++)
			{
				// Three moves per segment, at 1/3, 2/3 and the end, with one frame each: from
				// (0,0) to (90,30) the finger passes (30,10), (60,20) and (90,30). A single name
				// gives a press and a release with no moves.
				EngineHost.Move(Vector3.Lerp(points[i - 1], points[i], s / 3f));
				Step();
			}
		}
		EngineHost.Release();
		Step();
		Step();
	}

	//--------------------------------------------------------------------
	//!	@brief The screen point of the active object of that name, through the camera under which
	//!	TouchManager hit-tests its collider (else the camera that sees it)
	//--------------------------------------------------------------------
	public Vector3 PointOf(string _name)
	{
		GameObject obj = FindActive(_name);
		if (obj == null)
		{
			throw new HostException("no active object named " + _name);
		}
		Camera camera = TouchCamera(obj) ?? SeeingCamera(obj);
		if (camera == null)
		{
			throw new HostException("no camera sees " + _name);
		}
		return EngineHost.ScreenPointOf(obj, camera);
	}

	//! the active object of that name (or path "Parent/Child"), one TouchManager hit-tests first
	public static GameObject FindActive(string _name)
	{
		GameObject found = null;
		// The first match, in FindObjectsOfType's order, that TouchManager hit-tests returns at
		// once. Otherwise the first active match is kept, and null is returned when nothing
		// matches.
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject obj = (GameObject)o;
			if (!obj.activeInHierarchy || !IsNamed(obj, _name))
			{
				continue;
			}
			if (TouchCamera(obj) != null)
			{
				return obj;
			}
			if (found == null)
			{
				found = obj;
			}
		}
		return found;
	}

	static bool IsNamed(GameObject _obj, string _name)
	{
		string[] path = _name.Split('/');
		Transform t = _obj.transform;
		// Matches from the end of the path upward: "A/B" needs the object to be named B and its
		// parent A, and ancestors further up are not checked. A path longer than the parent chain
		// fails when t becomes null.
		for (int i = path.Length - 1; i >= 0; i--)
		{
			if (t == null || t.name != path[i])
			{
				return false;
			}
			t = t.parent;
		}
		return true;
	}

	//! the TouchManager the scripts use: the one under FadeManager, else any
	static TouchManager GetTouchManager()
	{
		TouchManager any = null;
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(TouchManager)))
		{
			TouchManager t = (TouchManager)o;
			// A TouchManager whose direct parent carries FadeManager wins; otherwise the first one
			// found is used, or null if there is none.
			if (t.transform.parent != null && t.transform.parent.GetComponent<FadeManager>() != null)
			{
				return t;
			}
			any = any ?? t;
		}
		return any;
	}

	static T Field<T>(object _obj, string _name)
	{
		// Reads an instance field by name through reflection, public or not, and casts it to T.
		return (T)_obj.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(_obj);
	}

	//! the camera under which TouchManager hit-tests the object's collider
	static Camera TouchCamera(GameObject _obj)
	{
		TouchManager touch = GetTouchManager();
		if (touch == null)
		{
			return null;
		}
		List<TouchCameraInfo> cameras = Field<List<TouchCameraInfo>>(touch, "cameraList");
		foreach (HitCheckObject check in Field<List<HitCheckObject>>(touch, "hitCheckList"))
		{
			// Unlike in Tappables, isUse and the camera's IsUse are not checked here, so an object
			// whose check is switched off still gets its camera. The index is range-checked
			// against cameraList.
			if (check.collider2d == null || check.collider2d.gameObject != _obj)
			{
				continue;
			}
			if (check.cameaIndex >= 0 && check.cameaIndex < cameras.Count && cameras[check.cameaIndex] != null)
			{
				return cameras[check.cameaIndex].camera;
			}
		}
		return null;
	}

	//! the nearest enabled camera whose view holds the object
	static Camera SeeingCamera(GameObject _obj)
	{
		Camera best = null;
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera camera = (Camera)o;
			if (!camera.enabled || !camera.gameObject.activeInHierarchy)
			{
				continue;
			}
			// Projects the object's pivot, not its collider, and keeps the camera only if that
			// point lies inside the camera's pixel rectangle.
			Vector3 p = camera.WorldToScreenPoint(_obj.transform.position);
			if (!camera.pixelRect.Contains(p))
			{
				continue;
			}
			// The highest depth wins, and on equal depth the camera found first is kept.
			if (best == null || camera.depth > best.depth)
			{
				best = camera;
			}
		}
		return best;
	}

	//! the objects whose colliders TouchManager hit-tests now
	public static List<string> Tappables()
	{
		List<string> list = new List<string>();
		TouchManager touch = GetTouchManager();
		if (touch == null)
		{
			return list;
		}
		List<TouchCameraInfo> cameras = Field<List<TouchCameraInfo>>(touch, "cameraList");
		foreach (HitCheckObject check in Field<List<HitCheckObject>>(touch, "hitCheckList"))
		{
			// An entry counts only if it is in use, its object is active in the hierarchy, and its
			// camera index points to an entry that reports IsUse. Position on screen is not
			// checked.
			if (check.collider2d == null || !check.isUse || !check.collider2d.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (check.cameaIndex < 0 || check.cameaIndex >= cameras.Count || cameras[check.cameaIndex] == null || !cameras[check.cameaIndex].IsUse())
			{
				continue;
			}
			// Each name is listed once, in hit-check order, so two objects with the same name show
			// as one line.
			if (!list.Contains(check.collider2d.gameObject.name))
			{
				list.Add(check.collider2d.gameObject.name);
			}
		}
		return list;
	}
}

//! a command that can't be carried out (printed, the program goes on)
public class HostException : Exception
{
	public HostException(string _message) : base(_message) { }
}
