// Stand-in for Unity's Animator (parameters by hash; host-defined states with length, tag, loop and animation events that
// are sent to the GameObject by name) and the legacy Animation component (named clips with a length).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
	public enum AnimatorCondition { None, Trigger, If, IfNot, Equals, NotEqual, Greater, Less }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}

	// One state of a controller, as the host defines it: the layer it plays on, the parameter that starts it, its clip
	// length, tag, loop, the state it goes to when it ends (default: the layer's first state), and its events.
	public class AnimatorState
	{
		public string name, tag, parameter, next, speedParameter;
		public int layer;
		public float length = 1, threshold;
		public bool loop, hold;
		public AnimatorCondition condition;
		public readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public AnimatorState When(string param, AnimatorCondition cond, float value = 0)
		{
			parameter = param; condition = cond; threshold = value;
			return this;
		}
		public AnimatorState Event(float time, string function, int intParameter = 0)
		{
			events.Add(new AnimationEvent { time = time, functionName = function, intParameter = intParameter });
			return this;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public readonly List<AnimatorState> states = new List<AnimatorState>();
		public AnimatorState AddState(string name, int layer, float length, bool loop = false, string tag = null)
		{
			AnimatorState s = new AnimatorState { name = name, layer = layer, length = length, loop = loop, tag = tag };
			states.Add(s);
			return s;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Tag;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsTag(string tag) { return m_Tag != null && m_Tag == tag; }
	}

	public class Animator : Behaviour
	{
		[SerializeField] internal RuntimeAnimatorController m_Controller;
		[SerializeField] internal float m_Speed = 1;
		readonly Dictionary<int, float> values = new Dictionary<int, float>();
		readonly HashSet<int> triggers = new HashSet<int>();
		AnimatorState[] current;
		float[] times;
		bool[] fresh;

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; current = null; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public int layerCount { get { return m_Controller == null || m_Controller.states.Count == 0 ? 0 : m_Controller.states.Max(s => s.layer) + 1; } }

		/// <summary>
		/// FNV-1a over the string's chars, so the ids need not match Unity's hashes and only ids
		/// made here agree.
		/// </summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void SetTrigger(int id) { triggers.Add(id); }
		public void SetBool(int id, bool value) { values[id] = value ? 1 : 0; }
		public void SetFloat(int id, float value) { values[id] = value; }
		public void SetInteger(int id, int value) { values[id] = value; }
		public float GetFloat(int id) { float v; return values.TryGetValue(id, out v) ? v : 0; }
		/// <summary>
		/// The IK setters do nothing here, whereas Unity applies them in its IK pass.
		/// </summary>
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }

		public void Rebind() { current = null; triggers.Clear(); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Ready();
			if (current == null || layerIndex < 0 || layerIndex >= current.Length || current[layerIndex] == null) return new AnimatorStateInfo();
			AnimatorState s = current[layerIndex];
			// Looping states wrap their time, so normalizedTime stays below 1 here, whereas in
			// Unity its integer part counts the loops.
			return new AnimatorStateInfo { m_Tag = s.tag, length = s.length, normalizedTime = s.length > 0 ? times[layerIndex] / s.length : 1 };
		}
		/// <summary>
		/// Always empty, as states switch at once here with no transition during which Unity
		/// reports a next state.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		void Ready()
		{
			if (current != null || m_Controller == null) return;
			int n = layerCount;
			current = new AnimatorState[n];
			times = new float[n];
			fresh = new bool[n];
			for (int l = 0; l < n; l++) Enter(l, Default(l));
		}

		AnimatorState Default(int layer)
		{
			return m_Controller.states.FirstOrDefault(s => s.layer == layer && s.condition == AnimatorCondition.None)
				?? m_Controller.states.FirstOrDefault(s => s.layer == layer);
		}

		void Enter(int layer, AnimatorState s)
		{
			current[layer] = s;
			times[layer] = 0;
			fresh[layer] = true;
		}

		bool Holds(AnimatorState s)
		{
			float v = s.parameter == null ? 0 : GetFloat(StringToHash(s.parameter));
			switch (s.condition)
			{
				case AnimatorCondition.If: return v != 0;
				case AnimatorCondition.IfNot: return v == 0;
				case AnimatorCondition.Equals: return v == s.threshold;
				case AnimatorCondition.NotEqual: return v != s.threshold;
				case AnimatorCondition.Greater: return v > s.threshold;
				case AnimatorCondition.Less: return v < s.threshold;
				default: return false;
			}
		}

		internal override void Tick()
		{
			Ready();
			if (current == null) return;
			float dt = Time.deltaTime * m_Speed;
			for (int l = 0; l < current.Length; l++)
			{
				if (current == null) return;
				List<AnimatorState> states = m_Controller.states.Where(s => s.layer == l).ToList();
				AnimatorState trig = states.FirstOrDefault(s => s.condition == AnimatorCondition.Trigger && triggers.Contains(StringToHash(s.parameter)));
				AnimatorState cur = current[l];
				bool conditional = cur != null && cur.condition != AnimatorCondition.None && cur.condition != AnimatorCondition.Trigger;
				// Unlike Unity's blended transitions, states switch at once: a set trigger wins;
				// otherwise, from no state, the default or a conditional state, the first other
				// conditional state that holds is entered, and a conditional state whose own
				// condition fails returns to the default.
				if (trig != null)
				{
					triggers.Remove(StringToHash(trig.parameter));
					Enter(l, trig);
				}
				else if (cur == null || cur == Default(l) || conditional)
				{
					AnimatorState next = states.FirstOrDefault(s => s != cur && s.condition != AnimatorCondition.Trigger && s.condition != AnimatorCondition.None && Holds(s));
					if (next != null) Enter(l, next);
					else if (conditional && !Holds(cur)) Enter(l, Default(l));
				}
				Play(l, dt);
			}
		}

		void Play(int l, float dt)
		{
			AnimatorState s = current[l];
			if (s == null) return;
			float rate = s.speedParameter == null ? 1 : GetFloat(StringToHash(s.speedParameter));
			float from = times[l], to = from + dt * rate;
			bool first = fresh[l];
			fresh[l] = false;
			times[l] = to;
			foreach (AnimationEvent e in s.events.ToArray())
			{
				float t = e.time;
				bool hit = (first ? t >= from : t > from) && t <= to;
				if (s.loop && s.length > 0 && to >= s.length) hit |= t <= to - s.length;
				if (hit && current != null && current[l] == s) gameObject.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
			}
			if (current == null || current[l] != s || to < s.length) return;
			if (s.loop) times[l] = s.length > 0 ? to % s.length : 0;
			else if (s.hold) times[l] = s.length;
			else Enter(l, (s.next == null ? null : m_Controller.states.FirstOrDefault(x => x.name == s.next)) ?? Default(l));
		}
	}

	[Serializable]
	public class AnimationState
	{
		[SerializeField] internal string m_Name;
		[SerializeField] internal float m_Length;
		[SerializeField] internal bool m_Loop;
		internal bool playing;
		public float time;
		public float speed = 1;
		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_Length > 0 ? time / m_Length : 1; } set { time = value * m_Length; } }
	}

	public class Animation : Behaviour
	{
		[SerializeField] internal List<AnimationState> m_States = new List<AnimationState>();

		// Host-facing: defines a named clip of the given length.
		public AnimationState AddClip(string name, float length, bool loop = false)
		{
			AnimationState s = new AnimationState { m_Name = name, m_Length = length, m_Loop = loop };
			m_States.Add(s);
			return s;
		}
		public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.m_Name == name); } }
		public bool isPlaying { get { return m_States.Any(s => s.playing); } }
		public bool Play() { return m_States.Count > 0 && Play(m_States[0].m_Name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in m_States) if (o != s) o.playing = false;
			if (!s.playing) s.time = 0;
			s.playing = true;
			return true;
		}
		/// <summary>
		/// Does nothing here; Unity applies the current pose of the playing states.
		/// </summary>
		public void Sample() { }

		internal override void Tick()
		{
			foreach (AnimationState s in m_States)
			{
				if (!s.playing) continue;
				s.time += Time.deltaTime * s.speed;
				if (!s.m_Loop && (s.speed >= 0 ? s.time >= s.m_Length : s.time <= 0)) s.playing = false;
			}
		}
	}
}
