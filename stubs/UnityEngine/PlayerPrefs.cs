// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: PlayerPrefs — a key/value store kept in a text file (env PLAYERPREFS_PATH, default
// PlayerPrefs.txt in the working folder), read at first use and written by Save.
// One entry a line: type (i, f, s) TAB key TAB value, with \\ \t \n \r escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is written to disk unless Save is called, unlike Unity, which also writes the
	/// preferences when the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath
		{
			get
			{
				string p = System.Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
					Read();
				return s_values;
			}
		}

		internal static void Read()
		{
			s_values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i")
					s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else
					s_values[key] = value;
			}
		}

		static string Escape(string _s)
		{
			return _s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string _s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < _s.Length; i++)
			{
				char c = _s[i];
				if (c == '\\' && i + 1 < _s.Length)
				{
					char n = _s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		public static int GetInt(string _key) { return GetInt(_key, 0); }
		public static int GetInt(string _key, int _defaultValue)
		{
			object v;
			return Values.TryGetValue(_key, out v) && v is int ? (int)v : _defaultValue;
		}
		public static void SetInt(string _key, int _value) { Values[_key] = _value; }

		public static float GetFloat(string _key) { return GetFloat(_key, 0f); }
		public static float GetFloat(string _key, float _defaultValue)
		{
			object v;
			return Values.TryGetValue(_key, out v) && v is float ? (float)v : _defaultValue;
		}
		public static void SetFloat(string _key, float _value) { Values[_key] = _value; }

		public static string GetString(string _key) { return GetString(_key, ""); }
		public static string GetString(string _key, string _defaultValue)
		{
			object v;
			return Values.TryGetValue(_key, out v) && v is string ? (string)v : _defaultValue;
		}
		public static void SetString(string _key, string _value) { Values[_key] = _value ?? ""; }

		public static bool HasKey(string _key) { return Values.ContainsKey(_key); }
		public static void DeleteKey(string _key) { Values.Remove(_key); }
		public static void DeleteAll() { Values.Clear(); }
	}
}
