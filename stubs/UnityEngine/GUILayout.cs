// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: GUILayout (immediate-mode GUI of OnGUI) — nothing is drawn; the host clicks buttons by
// label (EngineHost.ClickGui), types into the n-th text field (EngineHost.TypeGui), moves the n-th
// slider (EngineHost.SlideGui) and reads what a pass showed (EngineHost.GuiTexts: labels, buttons,
// fields, toggles as "[x] label" / "[ ] label", sliders as "slider N: value").
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		internal static List<string> s_clicks = new List<string>();
		internal static Dictionary<int, string> s_typed = new Dictionary<int, string>();
		internal static Dictionary<int, float> s_slid = new Dictionary<int, float>();
		internal static List<string> s_texts = new List<string>();
		internal static List<string> s_lastTexts = new List<string>();
		static int s_field;
		static int s_slider;

		internal static void BeginPass()
		{
			s_texts = new List<string>();
			s_field = 0;
			s_slider = 0;
		}

		internal static void EndPass()
		{
			s_lastTexts = s_texts;
		}

		internal static void Reset()
		{
			s_clicks.Clear();
			s_typed.Clear();
			s_slid.Clear();
			s_texts = new List<string>();
			s_lastTexts = new List<string>();
		}

		static bool Clicked(string _text)
		{
			s_texts.Add(_text);
			return s_clicks.Remove(_text);
		}

		/// <summary>
		/// Width and Height return an empty option that holds no size, and every layout call here
		/// ignores its options, unlike Unity, where these options set the size of the control.
		/// </summary>
		public static GUILayoutOption Width(float _width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float _height) { return new GUILayoutOption(); }

		public static void BeginHorizontal(string _style, params GUILayoutOption[] _options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(string _style, params GUILayoutOption[] _options) { }
		public static void EndVertical() { }
		/// <summary>
		/// The position passed in comes back unchanged, so scrolling never moves it, unlike Unity,
		/// which returns the position after the user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 _scrollPosition, bool _alwaysShowHorizontal, bool _alwaysShowVertical, params GUILayoutOption[] _options) { return _scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float _pixels) { }

		public static void Label(string _text, params GUILayoutOption[] _options)
		{
			s_texts.Add(_text);
		}

		public static bool Button(string _text, params GUILayoutOption[] _options)
		{
			return Clicked(_text);
		}

		public static bool Toggle(bool _value, string _text, params GUILayoutOption[] _options)
		{
			bool value = s_clicks.Remove(_text) ? !_value : _value;
			s_texts.Add((value ? "[x] " : "[ ] ") + _text);
			return value;
		}

		public static float HorizontalSlider(float _value, float _leftValue, float _rightValue, params GUILayoutOption[] _options)
		{
			int index = s_slider++;
			float slid;
			if (s_slid.TryGetValue(index, out slid))
			{
				s_slid.Remove(index);
				_value = Math.Max(_leftValue, Math.Min(_rightValue, slid));
			}
			s_texts.Add("slider " + index + ": " + _value.ToString("0.##", CultureInfo.InvariantCulture));
			return _value;
		}

		public static string TextField(string _text, params GUILayoutOption[] _options)
		{
			return TextField(_text, -1, _options);
		}

		public static string TextField(string _text, int _maxLength, params GUILayoutOption[] _options)
		{
			int index = s_field++;
			string typed;
			if (s_typed.TryGetValue(index, out typed))
			{
				s_typed.Remove(index);
				_text = _maxLength >= 0 && typed.Length > _maxLength ? typed.Substring(0, _maxLength) : typed;
			}
			s_texts.Add(_text);
			return _text;
		}
	}
}
