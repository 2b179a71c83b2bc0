// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: GameObject — name, active state, layer, components (AddComponent honouring
// [RequireComponent], GetComponent finding subclasses and interfaces), Find among active objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_template;		// a prefab template or an asset: kept out of the scene
		internal bool m_dontDestroy;	// root marked by DontDestroyOnLoad
		Transform m_transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string _name)
		{
			name = _name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineHost.Created(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_active)
						return false;
				return true;
			}
		}

		public void SetActive(bool _value)
		{
			if (m_active == _value)
				return;
			bool was = activeInHierarchy;
			m_active = _value;
			if (!was && activeInHierarchy)
				EngineHost.Activated(this);
		}

		//! the Animation of the object; one is added if there is none (Unity 4's shortcut never throws here)
		public Animation animation
		{
			get
			{
				Animation a = FindComponent(typeof(Animation)) as Animation;
				if (a == null)
				{
					a = (Animation)AddComponent(typeof(Animation));
					a.m_blank = true;
				}
				return a;
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type _type)
		{
			foreach (RequireComponent req in _type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && FindComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(_type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		internal Component FindComponent(Type _type)
		{
			foreach (Component c in m_components)
				if (_type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		//! on a blank object a missing component is added (blank) when first asked
		public T GetComponent<T>()
		{
			Component c = FindComponent(typeof(T));
			if (c == null && m_blank)
				c = EngineHost.AddBlankComponent(this, typeof(T));
			return c is T ? (T)(object)c : default(T);
		}

		public static GameObject Find(string _name)
		{
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.name == _name && go.activeInHierarchy && !go.m_destroyed)
					return go;
			return null;
		}
	}
}
