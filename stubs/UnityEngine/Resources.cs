// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: assets and loading — Resources (text assets from Resources/, registered prefabs, blank
// placeholders named after their path, sprite sheets from Resources/sprite_sheets.txt), AsyncOperation,
// Sprite, Texture, Texture2D (with a real PNG encoder), TextureFormat, TextAsset, AudioClip, Material,
// AssetBundle, WWW (file:// and http(s):// read at once) and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static Dictionary<string, Object[]> s_sheets = new Dictionary<string, Object[]>();
		static Dictionary<string, string[]> s_sheetTable;
		static readonly string[] s_textExtensions = { ".txt", ".csv", ".json", ".xml", ".bytes" };

		internal static void Clear()
		{
			s_cache.Clear();
			s_sheets.Clear();
			s_sheetTable = null;
		}

		static string LastSegment(string _path)
		{
			return _path.Substring(_path.LastIndexOf('/') + 1);
		}

		internal static Object BlankOf(Type _type, string _name)
		{
			if (_type == typeof(GameObject))
				return EngineHost.BlankTemplate(_name);
			if (_type == typeof(TextAsset))
				return new TextAsset("") { name = _name, m_blank = true };
			if (_type == typeof(Texture2D) || _type == typeof(Texture))
				return new Texture2D(2, 2, TextureFormat.ARGB32, false) { name = _name, m_blank = true };
			Object o = (Object)Activator.CreateInstance(_type, true);
			o.name = _name;
			o.m_blank = true;
			return o;
		}

		static Object LoadText(string _path)
		{
			foreach (string ext in s_textExtensions)
			{
				string file = Path.Combine(EngineHost.ResourcesPath, _path + ext);
				if (File.Exists(file))
					return new TextAsset(File.ReadAllText(file)) { name = LastSegment(_path) };
			}
			return null;
		}

		static Type TypeByPath(string _path)
		{
			if (_path.StartsWith("Sound/"))
				return typeof(AudioClip);
			if (_path.StartsWith("Prefabs/"))
				return typeof(GameObject);
			if (_path.StartsWith("Animation/"))
				return _path.Substring(0, _path.LastIndexOf('/') + 1).Contains("Anima/") ? typeof(RuntimeAnimatorController) : typeof(AnimationClip);
			return null;
		}

		public static Object Load(string _path)
		{
			return Load(_path, null);
		}

		public static Object Load(string _path, Type _systemTypeInstance)
		{
			string key = _path + "|" + (_systemTypeInstance == null ? "" : _systemTypeInstance.FullName);
			Object o;
			if (s_cache.TryGetValue(key, out o) && o)
				return o;
			o = null;
			if (_systemTypeInstance == null || _systemTypeInstance == typeof(GameObject) || _systemTypeInstance == typeof(Object))
				o = EngineHost.PrefabTemplate(_path);
			if (o == null && (_systemTypeInstance == null || _systemTypeInstance == typeof(TextAsset) || _systemTypeInstance == typeof(Object)))
				o = LoadText(_path);
			// When the type is asked for, or follows from a Sound/, Prefabs/ or Animation/ path, a
			// miss gives a blank placeholder here, unlike Unity, whose Load gives null for any
			// path that holds no asset; only other untyped paths give null in this stub.
			if (o == null)
			{
				Type t = _systemTypeInstance != null && _systemTypeInstance != typeof(Object) ? _systemTypeInstance : TypeByPath(_path);
				if (t != null)
					o = BlankOf(t, LastSegment(_path));
			}
			if (o != null)
				s_cache[key] = o;
			return o;
		}

		//! sprites of a sheet (Resources/sprite_sheets.txt: "path,name1,name2,..."); else one blank named after the path
		public static T[] LoadAll<T>(string _path) where T : Object
		{
			string key = _path + "|" + typeof(T).FullName;
			Object[] all;
			if (!s_sheets.TryGetValue(key, out all))
			{
				string[] names;
				// Unity gives an empty array when the path holds no asset of that type, but here a
				// result is made up either way, and later calls return the same objects from
				// s_sheets.
				if (typeof(T) != typeof(Sprite) || !SheetTable().TryGetValue(_path, out names))
					names = new string[] { LastSegment(_path) };
				all = new Object[names.Length];
				for (int i = 0; i < names.Length; i++)
					all[i] = BlankOf(typeof(T), names[i]);
				s_sheets[key] = all;
			}
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
				result[i] = (T)all[i];
			return result;
		}

		static Dictionary<string, string[]> SheetTable()
		{
			if (s_sheetTable != null)
				return s_sheetTable;
			s_sheetTable = new Dictionary<string, string[]>();
			string file = Path.Combine(EngineHost.ResourcesPath, "sprite_sheets.txt");
			if (!File.Exists(file))
				return s_sheetTable;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				string[] parts = line.Split(',');
				List<string> names = new List<string>();
				for (int i = 1; i < parts.Length; i++)
					if (parts[i].Trim().Length > 0)
						names.Add(parts[i].Trim());
				s_sheetTable[parts[0].Trim()] = names.ToArray();
			}
			return s_sheetTable;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object _assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_cache))
				if (ReferenceEquals(kv.Value, _assetToUnload))
					s_cache.Remove(kv.Key);
		}

		internal static bool IsLoadedAsset(Object _o)
		{
			foreach (Object o in s_cache.Values)
				if (ReferenceEquals(o, _o))
					return true;
			foreach (Object[] sheet in s_sheets.Values)
				foreach (Object o in sheet)
					if (ReferenceEquals(o, _o))
						return true;
			return false;
		}
	}

	public class AsyncOperation
	{
	}

	public sealed class TextAsset : Object
	{
		string m_text;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string _text) { m_text = _text; }

		public string text { get { return m_text; } }
	}

	public sealed class AudioClip : Object
	{
		internal float length { get { return 0f; } }	// clips are blank: nothing to hear
	}

	public sealed class Material : Object
	{
	}

	public sealed class Sprite : Object
	{
		Bounds m_bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));

		public Bounds bounds { get { return m_bounds; } }

		public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit)
		{
			Sprite s = new Sprite();
			Vector3 size = new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0);
			s.m_bounds = new Bounds(new Vector3((0.5f - _pivot.x) * size.x, (0.5f - _pivot.y) * size.y, 0), size);
			return s;
		}
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5,
	}

	public sealed class Texture2D : Texture
	{
		int m_width, m_height;
		bool m_alpha;
		byte[] m_pixels;	// RGBA, bottom row first (Unity's order)

		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap)
		{
			m_width = _width;
			m_height = _height;
			m_alpha = _format != TextureFormat.RGB24;
			m_pixels = new byte[Math.Max(0, _width * _height * 4)];
		}

		//! reads the screen into the texture; nothing is drawn here, so the pixels read are opaque black
		public void ReadPixels(Rect _source, int _destX, int _destY)
		{
			for (int y = 0; y < (int)_source.height; y++)
				for (int x = 0; x < (int)_source.width; x++)
				{
					int tx = _destX + x, ty = _destY + y;
					if (tx < 0 || ty < 0 || tx >= m_width || ty >= m_height)
						continue;
					int i = (ty * m_width + tx) * 4;
					m_pixels[i] = 0;
					m_pixels[i + 1] = 0;
					m_pixels[i + 2] = 0;
					m_pixels[i + 3] = 255;
				}
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			int channels = m_alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			for (int y = m_height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_width; x++)
					raw.Write(m_pixels, (y * m_width + x) * 4, channels);
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
				raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, m_width);
			WriteInt(ihdr, 4, m_height);
			ihdr[8] = 8;
			ihdr[9] = (byte)(m_alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(byte[] _buf, int _at, int _value)
		{
			_buf[_at] = (byte)(_value >> 24);
			_buf[_at + 1] = (byte)(_value >> 16);
			_buf[_at + 2] = (byte)(_value >> 8);
			_buf[_at + 3] = (byte)_value;
		}

		static void Chunk(Stream _s, string _type, byte[] _data)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, _data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)_type[i];
			_s.Write(head, 0, 8);
			_s.Write(_data, 0, _data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + _data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : _data[i - 8];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			crc ^= 0xFFFFFFFF;
			byte[] tail = new byte[4];
			WriteInt(tail, 0, (int)crc);
			_s.Write(tail, 0, 4);
		}
	}

	public sealed class AssetBundle : Object
	{
		//! a bundle's content is blank: one blank sprite
		public Object[] LoadAll(Type _type)
		{
			Object o = _type == typeof(Sprite) || _type == null || _type == typeof(Object) ? new Sprite() : (Object)Activator.CreateInstance(_type, true);
			o.name = name;
			o.m_blank = true;
			return new Object[] { o };
		}

		public void Unload(bool _unloadAllLoadedObjects)
		{
		}
	}

	//! reads the whole URL at once (file:// or http(s):// with a 5 s timeout); error is set on failure
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient() { Timeout = TimeSpan.FromSeconds(5) };
		byte[] m_bytes;
		string m_error;
		string m_url;

		public WWW(string _url)
		{
			m_url = _url;
			try
			{
				Uri uri = new Uri(_url);
				if (uri.IsFile)
					m_bytes = File.ReadAllBytes(uri.LocalPath);
				else if (uri.Scheme == "http" || uri.Scheme == "https")
				{
					HttpResponseMessage res = s_http.GetAsync(uri).GetAwaiter().GetResult();
					if (!res.IsSuccessStatusCode)
						m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
					else
						m_bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				}
				else
					m_error = "Unsupported URL";
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		public string error { get { return m_error; } }

		public AssetBundle assetBundle
		{
			get
			{
				// The downloaded bytes are never read: any request without an error gives an empty
				// bundle named after the last URL segment, whereas Unity builds the bundle from
				// the downloaded data.
				if (m_error != null)
					return null;
				AssetBundle b = new AssetBundle();
				b.name = m_url.Substring(m_url.LastIndexOf('/') + 1);
				return b;
			}
		}

		public void Dispose()
		{
		}
	}

	public static class Caching
	{
		/// <summary>
		/// Always reports success and clears nothing, while Unity's gives false when cached data is
		/// still in use.
		/// </summary>
		public static bool CleanCache() { return true; }
	}
}
