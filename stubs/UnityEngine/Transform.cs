// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: Transform — parent and children, Find by name and by "a/b/c" path, foreach over children,
// local/world position, scale and rotation composed plainly (world position = parent position +
// parent scale * local position; rotation does not turn positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition;
		Vector3 m_localScale = Vector3.one;
		Quaternion m_localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				// like Unity, the world position, rotation and scale stay
				Vector3 pos = position;
				Vector3 scale = lossyScale;
				Quaternion rot = rotation;
				SetParentOnly(value);
				Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				position = pos;
				rotation = rot;
			}
		}

		internal void SetParentOnly(Transform _parent)
		{
			if (m_parent != null)
				EngineHost.RemoveRef(m_parent.m_children, this);
			m_parent = _parent;
			if (_parent != null)
				_parent.m_children.Add(this);
		}

		static float Div(float _a, float _b) { return _b == 0 ? 0 : _a / _b; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

		internal Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
			set
			{
				if (m_parent == null)
				{
					m_localPosition = value;
					return;
				}
				Vector3 d = value - m_parent.position;
				Vector3 s = m_parent.lossyScale;
				m_localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		//! a child by name, or by "a/b/c" path; under blank content a missing child is made blank when first asked
		public Transform Find(string _name)
		{
			Transform t = this;
			foreach (string part in _name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_children)
					if (c.name == part && !c.m_gameObject.m_destroyed)
					{
						found = c;
						break;
					}
				if (found == null && t.InBlank())
					found = EngineHost.BlankChild(t.m_gameObject, part).transform;
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		internal bool InBlank()
		{
			for (Transform t = this; t != null; t = t.m_parent)
				if (t.m_gameObject.m_blank)
					return true;
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}
	}
}
