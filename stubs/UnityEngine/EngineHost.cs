// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: EngineHost — what Unity's player does around the scripts: the registered scenes and
// prefabs, the frame loop (Awake, Start, Update, LateUpdate, coroutines, animations, OnPostRender,
// OnGUI, end-of-frame destroys), script messages found by reflection, blank placeholders for content
// that isn't written, Instantiate/Destroy, input and GUI driven by the host, and what is on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Stands in for Unity's player: scenes and prefabs are registered as builder delegates, and a
	/// frame loop sends script messages that it finds by reflection. While a build runs, wiring and
	/// Awake are held back, then done in one pass. Instantiate works by copying objects, and
	/// Destroy goes through a queue. Input and GUI are driven by the host. Serialized references
	/// that are left unassigned are filled with blank placeholder objects.
	/// </summary>
	public static class EngineHost
	{
		public static int ScreenWidth = 640, ScreenHeight = 1136;
		public static List<string> OpenedUrls = new List<string>();
		public static List<string> LoadedScenes = new List<string>();
		public static List<Exception> Exceptions = new List<Exception>();	// thrown by scripts' messages (also printed to stderr)
		public static List<string> PlayedSounds = new List<string>();	// clips played once by AudioSource.PlayClipAtPoint ("name volume")
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>();
		static List<GameObject> s_objects = new List<GameObject>();
		static List<KeyValuePair<string, bool>> s_sceneQueue = new List<KeyValuePair<string, bool>>();
		static List<Object> s_destroyQueue = new List<Object>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static int s_templateBuild;			// > 0 while a prefab builder runs: new objects are templates
		static bool s_building;				// a scene build (or its wiring) runs: Awake waits
		static List<Component> s_pending = new List<Component>();
		static int s_fillDepth;
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- scenes and prefabs ----

		public static void RegisterScene(string _name, Action _build) { s_scenes[_name] = _build; }
		public static void RegisterPrefab(string _path, Func<GameObject> _build) { s_prefabs[_path] = _build; }

		public static void LoadScene(string _name) { DoLoad(_name, false); }

		//! serialized references the designer left empty: the blank fill leaves these fields null
		public static void KeepNull(Component _component, params string[] _fields)
		{
			List<string> list = new List<string>(_component.m_keepNull ?? new string[0]);
			list.AddRange(_fields);
			_component.m_keepNull = list.ToArray();
		}

		internal static void QueueScene(string _name, bool _additive)
		{
			s_sceneQueue.Add(new KeyValuePair<string, bool>(_name, _additive));
		}

		static void DoLoad(string _name, bool _additive)
		{
			Console.Out.WriteLine("Load scene: " + _name);
			LoadedScenes.Add(_name);
			if (!_additive)
				foreach (GameObject go in new List<GameObject>(s_objects))
					if (go.transform.m_parent == null && !go.m_dontDestroy)
						DestroyNow(go);
			Action build;
			s_scenes.TryGetValue(_name, out build);
			bool was = s_building;
			s_building = true;
			try
			{
				if (build != null)
					build();
			}
			catch (Exception e)
			{
				Report(e);
			}
			s_building = was;
			if (!was)
				FlushPending();
		}

		// wiring first (serialized fields of everything new), then Awake
		static void FlushPending()
		{
			s_building = true;
			for (int i = 0; i < s_pending.Count; i++)
				Fill(s_pending[i]);
			s_building = false;
			List<Component> list = s_pending;
			s_pending = new List<Component>();
			foreach (Component c in list)
				Awaken(c);
		}

		internal static GameObject PrefabTemplate(string _path)
		{
			GameObject t;
			if (s_templates.TryGetValue(_path, out t) && t)
				return t;
			Func<GameObject> build;
			if (!s_prefabs.TryGetValue(_path, out build))
				return null;
			s_templateBuild++;
			try
			{
				t = build();
			}
			finally
			{
				s_templateBuild--;
			}
			s_templates[_path] = t;
			return t;
		}

		internal static GameObject BlankTemplate(string _name)
		{
			s_templateBuild++;
			GameObject g = new GameObject(_name);
			s_templateBuild--;
			g.m_blank = true;
			return g;
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
					c.m_destroyed = true;
			}
			s_objects.Clear();
			s_templates.Clear();
			s_sceneQueue.Clear();
			s_destroyQueue.Clear();
			s_coroutines.Clear();
			s_pending.Clear();
			s_building = false;
			s_templateBuild = 0;
			s_fillDepth = 0;
			LoadedScenes.Clear();
			OpenedUrls.Clear();
			Exceptions.Clear();
			PlayedSounds.Clear();
			Input.Reset();
			GUILayout.Reset();
			Resources.Clear();
			Time.deltaTime = 0;
			Time.fixedTime = 0;
			PlayerPrefs.Read();
		}

		// ---- frames ----

		public static void Frame(float _deltaTime)
		{
			Time.deltaTime = _deltaTime;
			// fixedTime moves by the frame's own delta and no FixedUpdate is ever sent, unlike
			// Unity, which runs FixedUpdate in steps of fixed length.
			Time.fixedTime += _deltaTime;
			Input.BeginFrame();
			List<KeyValuePair<string, bool>> scenes = new List<KeyValuePair<string, bool>>(s_sceneQueue);
			s_sceneQueue.Clear();
			foreach (KeyValuePair<string, bool> kv in scenes)
				DoLoad(kv.Key, kv.Value);

			foreach (MonoBehaviour b in Behaviours())
				if (!b.m_started && b.m_awoken && Live(b))
				{
					b.m_started = true;
					SendMessage(b, "Start");
				}
			foreach (MonoBehaviour b in Behaviours())
				if (b.m_started && Live(b))
					SendMessage(b, "Update");
			foreach (MonoBehaviour b in Behaviours())
				if (b.m_started && Live(b))
					SendMessage(b, "LateUpdate");

			// Coroutines resume here, after LateUpdate, unlike Unity, which resumes them between
			// Update and LateUpdate.
			foreach (Coroutine co in new List<Coroutine>(s_coroutines))
			{
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
					co.m_done = true;
				else
					Step(co);
				if (co.m_done)
					s_coroutines.Remove(co);
			}

			// Animations advance after LateUpdate here, unlike Unity, which updates legacy
			// animations between Update and LateUpdate.
			foreach (GameObject go in new List<GameObject>(s_objects))
			{
				if (go.m_destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in new List<Component>(go.m_components))
				{
					if (c is Animation && ((Animation)c).enabled && !c.m_destroyed)
						((Animation)c).Advance(_deltaTime);
					else if (c is AudioSource)
						((AudioSource)c).Advance(_deltaTime);
				}
			}

			// Every live script that has OnPostRender gets it here; Unity sends OnPostRender only
			// to scripts attached to a camera.
			foreach (MonoBehaviour b in Behaviours())
				if (b.m_started && Live(b))
					SendMessage(b, "OnPostRender");
			GUILayout.BeginPass();
			foreach (MonoBehaviour b in Behaviours())
				if (b.m_started && Live(b))
					SendMessage(b, "OnGUI");
			GUILayout.EndPass();

			while (s_destroyQueue.Count > 0)
			{
				Object o = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		public static void Run(float _seconds, float _deltaTime = 1f / 30f)
		{
			int frames = (int)Math.Ceiling(_seconds / _deltaTime - 1e-4);
			for (int i = 0; i < frames; i++)
				Frame(_deltaTime);
		}

		static bool Live(Behaviour _b)
		{
			return !_b.m_destroyed && _b.m_enabled && _b.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is MonoBehaviour)
							list.Add((MonoBehaviour)c);
			return list;
		}

		// engine lists go by reference (Object's == makes destroyed objects equal to each other)
		internal static void RemoveRef<T>(List<T> _list, T _item) where T : class
		{
			int i = _list.FindIndex(o => ReferenceEquals(o, _item));
			if (i >= 0)
				_list.RemoveAt(i);
		}

		internal static List<GameObject> SceneObjects()
		{
			return new List<GameObject>(s_objects);
		}

		// ---- messages ----

		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		static MethodInfo FindMethod(Type _type, string _name)
		{
			string key = _type.FullName + ":" + _name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m))
				return m;
			for (Type t = _type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(ALL))
					if (mi.Name == _name && mi.GetParameters().Length <= 1)
					{
						m = mi;
						break;
					}
			s_methods[key] = m;
			return m;
		}

		internal static void SendMessage(Component _c, string _method)
		{
			MethodInfo m = FindMethod(_c.GetType(), _method);
			if (m == null)
				return;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
			}
			try
			{
				m.Invoke(_c, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		//! the player quits: OnApplicationQuit to every live script, then the saved values are written
		public static void Quit()
		{
			foreach (GameObject go in new List<GameObject>(s_objects))
				if (!go.m_destroyed)
					SendMessageToObject(go, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		//! like GameObject.SendMessage: every script of the object that has the method
		internal static void SendMessageToObject(GameObject _go, string _method)
		{
			foreach (Component c in new List<Component>(_go.m_components))
				if (c is MonoBehaviour && !c.m_destroyed)
					SendMessage(c, _method);
		}

		static void Report(Exception _e)
		{
			Console.Error.WriteLine(_e.ToString());
			Exceptions.Add(_e);
		}

		// ---- coroutines ----

		internal static void StartCoroutine(Coroutine _co)
		{
			Step(_co);
			if (!_co.m_done)
				s_coroutines.Add(_co);
		}

		// one step; whatever was yielded (null, a WWW that is already done, ...) waits one frame
		static void Step(Coroutine _co)
		{
			// The yielded value is never read, so a WaitForSeconds yield also resumes in the next
			// frame, unlike Unity, which waits the given time.
			try
			{
				if (!_co.m_routine.MoveNext())
					_co.m_done = true;
			}
			catch (Exception e)
			{
				_co.m_done = true;
				Report(e);
			}
		}

		// ---- object life ----

		internal static void Created(GameObject _go)
		{
			if (s_templateBuild > 0)
				_go.m_template = true;
			else
				s_objects.Add(_go);
		}

		internal static void ComponentAdded(Component _c)
		{
			if (_c.gameObject.m_template)
				return;
			if (!(_c is MonoBehaviour))
				_c.m_awoken = true;
			if (s_building)
			{
				s_pending.Add(_c);
				return;
			}
			Fill(_c);
			Awaken(_c);
		}

		static void Awaken(Component _c)
		{
			if (_c.m_awoken || _c.m_destroyed || _c.gameObject.m_template || !_c.gameObject.activeInHierarchy)
				return;
			_c.m_awoken = true;
			SendMessage(_c, "Awake");
			if (((Behaviour)_c).m_enabled && !_c.m_destroyed)
				SendMessage(_c, "OnEnable");
		}

		internal static void Activated(GameObject _go)
		{
			if (_go.m_template || s_building)
				return;
			foreach (GameObject g in Tree(_go))
			{
				if (!g.activeInHierarchy)
					continue;
				foreach (Component c in new List<Component>(g.m_components))
				{
					if (!(c is MonoBehaviour))
						continue;
					if (!c.m_awoken)
						Awaken(c);
					else if (((Behaviour)c).m_enabled)
						SendMessage(c, "OnEnable");
				}
			}
		}

		static List<GameObject> Tree(GameObject _root)
		{
			List<GameObject> list = new List<GameObject>();
			list.Add(_root);
			for (int i = 0; i < list.Count; i++)
				foreach (Transform t in list[i].transform.m_children)
					list.Add(t.gameObject);
			return list;
		}

		internal static void DestroyLater(Object _obj)
		{
			if (ReferenceEquals(_obj, null) || _obj.m_destroyed)
				return;
			// like Unity, assets loaded by Resources and prefab templates aren't destroyed
			if (Resources.IsLoadedAsset(_obj) || (_obj is GameObject && ((GameObject)_obj).m_template))
				return;
			if (!s_destroyQueue.Exists(o => ReferenceEquals(o, _obj)))
				s_destroyQueue.Add(_obj);
		}

		static void DestroyNow(Object _obj)
		{
			if (_obj.m_destroyed)
				return;
			GameObject go = _obj as GameObject;
			Component comp = _obj as Component;
			if (go != null)
			{
				// OnDestroy is sent with no OnDisable before it, unlike Unity, which disables
				// enabled scripts before destroying them.
				List<GameObject> tree = Tree(go);
				foreach (GameObject g in tree)
					foreach (Component c in new List<Component>(g.m_components))
						if (c is MonoBehaviour && c.m_awoken && !c.m_destroyed)
							SendMessage(c, "OnDestroy");
				foreach (GameObject g in tree)
				{
					g.m_destroyed = true;
					foreach (Component c in g.m_components)
						c.m_destroyed = true;
					RemoveRef(s_objects, g);
				}
				go.transform.SetParentOnly(null);
			}
			else if (comp != null)
			{
				// Destroying a Transform is ignored silently here, while Unity refuses it and logs
				// an error.
				if (comp is Transform)
					return;
				if (comp is MonoBehaviour && comp.m_awoken)
					SendMessage(comp, "OnDestroy");
				comp.m_destroyed = true;
				RemoveRef(comp.gameObject.m_components, comp);
			}
			else
				_obj.m_destroyed = true;
			s_coroutines.RemoveAll(co => co.m_owner.m_destroyed);
		}

		// ---- Instantiate ----

		internal static Object InstantiateObject(Object _original)
		{
			if (ReferenceEquals(_original, null))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = _original as GameObject;
			if (_original is Component)
				src = ((Component)_original).gameObject;
			if (src == null)
				return _original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject copy = CopyObject(src, null, map, pairs);
			copy.name = src.name + "(Clone)";
			List<Component> added = new List<Component>();
			foreach (Component[] p in pairs)
			{
				if (p[0].GetType().Assembly == typeof(Object).Assembly)
					p[1].CopyFrom(p[0]);
				else
					foreach (FieldInfo f in SerializedFields(p[0].GetType()))
						CopyField(f, p[0], p[1], map);
				added.Add(p[1]);
			}
			foreach (Component c in added)
				if (!c.gameObject.m_template)
				{
					if (!(c is MonoBehaviour))
						c.m_awoken = true;
					s_pending.Add(c);
				}
			if (!s_building)
				FlushPending();
			return map[_original];
		}

		static GameObject CopyObject(GameObject _src, Transform _parent, Dictionary<Object, Object> _map, List<Component[]> _pairs)
		{
			GameObject g = new GameObject(_src.name);
			g.m_active = _src.m_active;
			g.m_blank = _src.m_blank;
			g.layer = _src.layer;
			_map[_src] = g;
			_map[_src.transform] = g.transform;
			g.transform.SetParentOnly(_parent);
			g.transform.localPosition = _src.transform.localPosition;
			g.transform.localRotation = _src.transform.localRotation;
			g.transform.localScale = _src.transform.localScale;
			foreach (Component c in _src.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = g;
				n.m_blank = c.m_blank;
				n.m_fieldBlank = c.m_fieldBlank;
				n.m_keepNull = c.m_keepNull;
				g.m_components.Add(n);
				_map[c] = n;
				_pairs.Add(new Component[] { c, n });
			}
			foreach (Transform t in _src.transform.m_children)
				CopyObject(t.gameObject, g.transform, _map, _pairs);
			return g;
		}

		static readonly object SKIP = new object();

		static void CopyField(FieldInfo _f, object _src, object _dst, Dictionary<Object, Object> _map)
		{
			object v = CloneValue(_f.GetValue(_src), _map, 0);
			if (v != SKIP)
				_f.SetValue(_dst, v);
		}

		// a serialized value copied as Unity does: objects inside the copied tree remapped, containers copied
		static object CloneValue(object _v, Dictionary<Object, Object> _map, int _depth)
		{
			if (_v == null || _v is string || _v.GetType().IsValueType)
				return _v;
			if (_v is Object)
			{
				Object mapped;
				return _map.TryGetValue((Object)_v, out mapped) ? mapped : _v;
			}
			if (_depth > 8)
				return SKIP;
			Type t = _v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)_v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CloneValue(a.GetValue(i), _map, _depth + 1);
					n.SetValue(e == SKIP ? null : e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)_v)
				{
					object c = CloneValue(e, _map, _depth + 1);
					n.Add(c == SKIP ? null : c);
				}
				return n;
			}
			if (IsSerializableClass(t))
			{
				object n = NewPlain(t);
				foreach (FieldInfo f in SerializedFields(t))
				{
					object c = CloneValue(f.GetValue(_v), _map, _depth + 1);
					if (c != SKIP)
						f.SetValue(n, c);
				}
				return n;
			}
			return SKIP;
		}

		static bool IsSerializableClass(Type _t)
		{
			return _t.IsClass && !_t.IsAbstract && !typeof(Object).IsAssignableFrom(_t) && !typeof(Delegate).IsAssignableFrom(_t)
				&& _t.IsDefined(typeof(SerializableAttribute), false) && _t.Assembly != typeof(object).Assembly;
		}

		static object NewPlain(Type _t)
		{
			return _t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(_t, true)
				: RuntimeHelpers.GetUninitializedObject(_t);
		}

		// ---- serialized fields and blank placeholders ----

		static Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

		//! fields Unity would serialize ([SerializeField] or public, not static), declared in the project's classes
		static List<FieldInfo> SerializedFields(Type _type)
		{
			List<FieldInfo> list;
			if (s_fields.TryGetValue(_type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = _type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(ALL))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral)
						list.Add(f);
			s_fields[_type] = list;
			return list;
		}

		/// <summary>
		/// Unassigned component, GameObject and asset references get blank placeholders here, where
		/// Unity leaves them null. Only names given to KeepNull stay null.
		/// </summary>
		static void Fill(Component _c)
		{
			if (_c.m_destroyed || _c.GetType().Assembly == typeof(Object).Assembly)
				return;
			FillFields(_c, _c.gameObject, _c.m_keepNull);
		}

		static void FillFields(object _owner, GameObject _go, string[] _keepNull)
		{
			if (s_fillDepth > 4)
				return;
			s_fillDepth++;
			try
			{
				foreach (FieldInfo f in SerializedFields(_owner.GetType()))
				{
					object v = f.GetValue(_owner);
					if (v != null || (_keepNull != null && Array.IndexOf(_keepNull, f.Name) >= 0))
						continue;
					v = MakeValue(f.FieldType, f.Name.TrimStart('_'), _go);
					if (v != null)
						f.SetValue(_owner, v);
				}
			}
			finally
			{
				s_fillDepth--;
			}
		}

		static readonly Type[] s_assetTypes = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Texture2D), typeof(Texture), typeof(TextAsset), typeof(AnimationClip), typeof(RuntimeAnimatorController) };

		static object MakeValue(Type _type, string _name, GameObject _go)
		{
			if (typeof(Component).IsAssignableFrom(_type))
			{
				Type ct = Concrete(_type);
				if (ct == null)
					return null;
				if (ct == typeof(Transform))
					return NamedOrBlankChild(_go, _name).transform;
				Component existing = FindExisting(ct, _name, _go);
				if (existing != null)
					return existing;
				Component c = BlankChild(_go, _name).AddComponent(ct);
				c.m_fieldBlank = true;
				BlankContent(c);
				return c;
			}
			if (_type == typeof(GameObject))
				return NamedOrBlankChild(_go, _name);
			if (Array.IndexOf(s_assetTypes, _type) >= 0)
				return Resources.BlankOf(_type, _name);
			if (_type.IsArray)
				return Array.CreateInstance(_type.GetElementType(), 0);
			if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(_type);
			if (IsSerializableClass(_type) && s_fillDepth <= 4)
			{
				object n = NewPlain(_type);
				FillFields(n, _go, null);
				return n;
			}
			return null;
		}

		static Type Concrete(Type _type)
		{
			if (_type == typeof(Renderer))
				return typeof(SpriteRenderer);
			if (_type == typeof(Collider2D))
				return typeof(BoxCollider2D);
			if (_type == typeof(Collider))
				return typeof(BoxCollider);
			if (_type == typeof(Component) || _type == typeof(Behaviour) || _type == typeof(MonoBehaviour))
				return null;
			if (_type.IsAbstract || _type.IsInterface || _type.ContainsGenericParameters || !typeof(Component).IsAssignableFrom(_type))
				return null;
			return _type;
		}

		// objects named like the field: under the owner, then under the owner's root (the designer's wiring)
		static List<GameObject> FindNamed(string _name, GameObject _owner)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject top in new GameObject[] { _owner, _owner.transform.root.gameObject })
				foreach (GameObject go in Tree(top))
					if (string.Equals(go.name, _name, StringComparison.OrdinalIgnoreCase) && !go.m_destroyed && !list.Exists(o => ReferenceEquals(o, go)))
						list.Add(go);
			return list;
		}

		// a component of exactly that type already there: on an object named like the field, else, for
		// scripts, any in the scene that wasn't made blank for another field (the scene's own wiring)
		static Component FindExisting(Type _type, string _name, GameObject _owner)
		{
			foreach (GameObject go in FindNamed(_name, _owner))
				foreach (Component c in go.m_components)
					if (c.GetType() == _type && !c.m_destroyed)
						return c;
			if (!typeof(MonoBehaviour).IsAssignableFrom(_type))
				return null;
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed)
					foreach (Component c in go.m_components)
						if (c.GetType() == _type && !c.m_fieldBlank && !c.m_destroyed)
							return c;
			return null;
		}

		static GameObject NamedOrBlankChild(GameObject _owner, string _name)
		{
			List<GameObject> named = FindNamed(_name, _owner);
			return named.Count > 0 ? named[0] : BlankChild(_owner, _name);
		}

		internal static GameObject BlankChild(GameObject _parent, string _name)
		{
			GameObject g = new GameObject(_name);
			g.m_blank = true;
			g.layer = _parent.layer;
			if (_parent.m_template && !g.m_template)
			{
				RemoveRef(s_objects, g);
				g.m_template = true;
			}
			g.transform.SetParentOnly(_parent.transform);
			return g;
		}

		//! GetComponent<T> on a blank object: T is added blank, unless an instance of a script asks for its
		//! own type (a search for its peers, e.g. FadeManager looking over all objects; static factories still get T)
		internal static Component AddBlankComponent(GameObject _go, Type _type)
		{
			// Unity's GetComponent returns null when the component is missing; here a blank one is
			// added and returned instead, apart from the case checked just below.
			Type ct = Concrete(_type);
			if (ct == null)
				return null;
			StackTrace st = new StackTrace(1, false);
			for (int i = 0; i < st.FrameCount; i++)
			{
				MethodBase m = st.GetFrame(i).GetMethod();
				if (m == null || m.DeclaringType == null || m.DeclaringType.Assembly == typeof(Object).Assembly)
					continue;
				if (!m.IsStatic && _type.IsAssignableFrom(m.DeclaringType))
					return null;
				break;
			}
			Component c = _go.AddComponent(ct);
			c.m_blank = true;
			BlankContent(c);
			return c;
		}

		// a blank sprite renderer shows a blank sprite named after its object
		static void BlankContent(Component _c)
		{
			SpriteRenderer sr = _c as SpriteRenderer;
			if (sr != null && sr.sprite == null)
				sr.sprite = (Sprite)Resources.BlankOf(typeof(Sprite), _c.gameObject.name);
		}

		// ---- input ----

		public static void Press(Vector3 _screenPos)
		{
			Input.s_pendingPosition = _screenPos;
			Input.s_held = true;
			Input.s_downPending = true;
		}

		public static void Move(Vector3 _screenPos) { Input.s_pendingPosition = _screenPos; }

		public static void Release()
		{
			Input.s_held = false;
			Input.s_upPending = true;
		}

		public static void Tap(Vector3 _screenPos)
		{
			Press(_screenPos);
			Frame(1f / 30f);
			Release();
			Frame(1f / 30f);
		}

		public static void PressKey(KeyCode _key) { Input.s_keysPending.Add(_key); }

		public static Vector3 ScreenPointOf(GameObject _obj, Camera _camera)
		{
			Vector3 p = _obj.transform.position;
			BoxCollider2D box = _obj.FindComponent(typeof(BoxCollider2D)) as BoxCollider2D;
			if (box != null)
				p = p + Vector3.Scale(_obj.transform.lossyScale, box.offset);
			return _camera.WorldToScreenPoint(p);
		}

		// ---- GUI ----

		public static void ClickGui(string _label) { GUILayout.s_clicks.Add(_label); }
		public static void TypeGui(int _index, string _text) { GUILayout.s_typed[_index] = _text; }
		public static void SlideGui(int _index, float _value) { GUILayout.s_slid[_index] = _value; }	// the _index-th HorizontalSlider (0-based, in OnGUI call order) returns _value in the next OnGUI
		public static List<string> GuiTexts() { return new List<string>(GUILayout.s_lastTexts); }

		// ---- what is seen ----

		public static List<string> ScreenTexts()
		{
			List<string> texts = new List<string>();
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is TextMesh && !c.m_destroyed)
							texts.Add(((TextMesh)c).text);
			return texts;
		}
	}
}
