// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: UnityEngine.Object (name, null semantics of destroyed objects, Instantiate, Destroy,
// DontDestroyOnLoad, FindObjectsOfType) and the attributes SerializeField and RequireComponent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;	// destroyed objects compare equal to null
		internal bool m_blank;		// a placeholder for content that isn't written

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object _o) { return ReferenceEquals(_o, null) || _o.m_destroyed; }

		public static bool operator ==(Object _a, Object _b)
		{
			bool an = IsNull(_a), bn = IsNull(_b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(_a, _b);
		}
		public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
		public static implicit operator bool(Object _o) { return !IsNull(_o); }
		public override bool Equals(object _o) { return (_o == null || _o is Object) && this == (_o as Object); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// a copy of an asset (sprite, texture, ...)
		internal Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.m_destroyed = false;
			o.m_name = m_name + "(Clone)";
			return o;
		}

		public static Object Instantiate(Object _original) { return EngineHost.InstantiateObject(_original); }
		public static void Destroy(Object _obj) { EngineHost.DestroyLater(_obj); }

		public static void DontDestroyOnLoad(Object _target)
		{
			GameObject go = _target as GameObject;
			if (_target is Component)
				go = ((Component)_target).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type _type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (_type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_components)
					if (_type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type _t) { m_Type0 = _t; }
	}
}
