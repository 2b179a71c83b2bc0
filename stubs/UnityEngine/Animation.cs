// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: legacy Animation and AnimationState (Play/Stop, time, speed, length, events that call the
// object's scripts), AnimationClip, RuntimeAnimatorController, and the clip table
// (Resources/clip_table.txt: "clipName,length[,time:Method]...") that gives clips their length and events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
	}

	public sealed class RuntimeAnimatorController : Object
	{
	}

	public sealed class AnimationState
	{
		internal string m_name;
		internal bool m_playing;
		internal bool m_justStarted;
		internal ClipTable.Clip m_clip;

		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return m_clip.length; } }

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

		public AnimationState this[string _name]
		{
			get
			{
				AnimationState s;
				if (!m_states.TryGetValue(_name, out s))
				{
					s = new AnimationState();
					s.m_name = _name;
					s.m_clip = ClipTable.Get(_name);
					m_states[_name] = s;
				}
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states.Values)
					if (s.m_playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string _name)
		{
			AnimationState s;
			return m_states.TryGetValue(_name, out s) && s.m_playing;
		}

		//! plays the state from time 0 (or from its time as set when the speed is negative); other states stop
		public bool Play(string _animation)
		{
			AnimationState state = this[_animation];
			foreach (AnimationState s in m_states.Values)
				if (s != state)
					s.m_playing = false;
			// Unity plays from the state's current time; a clip that ran to its end has been rewound
			if (state.speed >= 0 && state.time >= state.length)
				state.time = 0;
			state.m_playing = true;
			state.m_justStarted = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states.Values)
			{
				s.m_playing = false;
				s.time = 0;
			}
		}

		public void Stop(string _name)
		{
			AnimationState s;
			if (m_states.TryGetValue(_name, out s))
			{
				s.m_playing = false;
				s.time = 0;
			}
		}

		public void AddClip(AnimationClip _clip, string _newName)
		{
			AnimationState s = this[_newName];
			if (!ClipTable.Has(_newName) && _clip != null)
				s.m_clip = ClipTable.Get(_clip.name);
		}

		// one animation step: time += deltaTime * speed; events passed are sent to the object's scripts
		internal void Advance(float _deltaTime)
		{
			foreach (AnimationState s in new List<AnimationState>(m_states.Values))
			{
				if (!s.m_playing)
					continue;
				bool first = s.m_justStarted;
				s.m_justStarted = false;
				float from = s.time;
				float to = from + _deltaTime * s.speed;
				bool ended = false;
				if (s.speed >= 0 && to >= s.length)
				{
					to = s.length;
					ended = s.speed > 0 || s.length <= 0;
				}
				else if (s.speed < 0 && to <= 0)
				{
					to = 0;
					ended = true;
				}
				List<string> fire = new List<string>();
				foreach (ClipTable.Event e in s.m_clip.events)
				{
					// "@child/path": the clip's curve on that child's active flag, on from its time on ("@!child/path": off from its time on)
					if (e.method.StartsWith("@"))
					{
						bool off = e.method.StartsWith("@!");
						Transform child = transform.Find(e.method.Substring(off ? 2 : 1));
						if (child != null)
							child.gameObject.SetActive((to >= e.time) != off);
						continue;
					}
					bool passed = s.speed >= 0
						? (e.time > from || (first && e.time == from)) && e.time <= to
						: (e.time < from || (first && e.time == from)) && e.time >= to;
					if (passed)
						fire.Add(e.method);
				}
				if (s.speed < 0)
					fire.Reverse();
				s.time = to;
				if (ended)
					s.m_playing = false;
				foreach (string method in fire)
					EngineHost.SendMessageToObject(gameObject, method);
			}
		}

		internal override void CopyFrom(Component _src)
		{
			base.CopyFrom(_src);
			foreach (KeyValuePair<string, AnimationState> kv in ((Animation)_src).m_states)
				m_states[kv.Key] = kv.Value.Copy();
		}
	}

	// the clip table, read lazily from Resources/clip_table.txt
	internal static class ClipTable
	{
		internal struct Event
		{
			public float time;
			public string method;
		}

		internal sealed class Clip
		{
			public float length;
			public List<Event> events = new List<Event>();
		}

		static Dictionary<string, Clip> s_clips;
		static string s_path;

		static Dictionary<string, Clip> Clips()
		{
			string path = Path.Combine(EngineHost.ResourcesPath, "clip_table.txt");
			if (s_clips != null && s_path == path)
				return s_clips;
			s_path = path;
			s_clips = new Dictionary<string, Clip>();
			if (!File.Exists(path))
				return s_clips;
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				string[] parts = line.Split(',');
				Clip clip = new Clip();
				if (parts.Length > 1)
					float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out clip.length);
				for (int i = 2; i < parts.Length; i++)
				{
					string[] ev = parts[i].Split(':');
					if (ev.Length < 2)
						continue;
					Event e = new Event();
					float.TryParse(ev[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out e.time);
					e.method = ev[1].Trim();
					clip.events.Add(e);
				}
				s_clips[parts[0].Trim()] = clip;
			}
			return s_clips;
		}

		internal static bool Has(string _name) { return Clips().ContainsKey(_name); }

		internal static Clip Get(string _name)
		{
			Clip c;
			return Clips().TryGetValue(_name, out c) ? c : new Clip();
		}
	}
}
