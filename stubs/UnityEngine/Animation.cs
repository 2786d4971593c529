// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: named clips with a length, played over game time.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	// A clip is data here: a name and a length in seconds (m_length, or length).
	public class AnimationClip : Object
	{
		[SerializeField] float m_length;
		public WrapMode wrapMode;

		public float length { get { return m_length; } set { m_length = value; } }
	}

	public class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
			wrapMode = clip.wrapMode;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		// Advances a playing state; a clip that does not loop stops (and rewinds) once its length has run out.
		internal void Advance(float deltaTime, WrapMode fallback)
		{
			if (!enabled)
			{
				return;
			}
			time += deltaTime * speed;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : fallback;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
			{
				return;
			}
			if ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f))
			{
				enabled = false;
				weight = 0f;
				time = 0f;
			}
		}
	}

	public class Animation : Behaviour
	{
		// Playing states live outside the fields, so a cloned object never shares them with its original.
		static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> s_states = new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();
		static HashSet<Animation> s_lastLive = new HashSet<Animation>(ReferenceEqualityComparer.Instance);

		[SerializeField] AnimationClip m_clip;
		[SerializeField] AnimationClip[] clips = new AnimationClip[0];
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;
		public WrapMode wrapMode;

		public AnimationClip clip { get { return m_clip; } set { m_clip = value; } }

		Dictionary<string, AnimationState> States
		{
			get
			{
				Dictionary<string, AnimationState> states;
				if (!s_states.TryGetValue(this, out states))
				{
					states = new Dictionary<string, AnimationState>();
					if (clips != null)
					{
						foreach (AnimationClip c in clips)
						{
							if (c != null && !states.ContainsKey(c.name))
							{
								states[c.name] = new AnimationState(c.name, c);
							}
						}
					}
					if (m_clip != null && !states.ContainsKey(m_clip.name))
					{
						states[m_clip.name] = new AnimationState(m_clip.name, m_clip);
					}
					s_states.AddOrUpdate(this, states);
				}
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return name != null && States.TryGetValue(name, out state) ? state : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States.Values)
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool Play()
		{
			return m_clip != null && Play(m_clip.name);
		}

		// Plays the named clip from where it is and stops the others; a missing clip, or an inactive object, plays nothing.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null || !gameObject.activeInHierarchy)
			{
				return false;
			}
			foreach (AnimationState other in States.Values)
			{
				if (other != state)
				{
					other.enabled = false;
					other.weight = 0f;
					other.time = 0f;
				}
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in States.Values)
			{
				state.enabled = false;
				state.weight = 0f;
				state.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.enabled = false;
				state.weight = 0f;
				state.time = 0f;
			}
		}

		// Posing objects is not done here: the states' times already say where each clip is.
		public void Sample()
		{
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationClip> list = new List<AnimationClip>(clips ?? new AnimationClip[0]);
			list.Add(clip);
			clips = list.ToArray();
			States[newName] = new AnimationState(newName, clip);
		}

		// Once a frame after LateUpdate: an animation that has just become active plays its default clip if it plays
		// automatically and nothing else was started, then playing states advance.
		internal static void AdvanceAll()
		{
			HashSet<Animation> live = new HashSet<Animation>(ReferenceEqualityComparer.Instance);
			foreach (GameObject go in new List<GameObject>(EngineHost.AllGameObjects))
			{
				if (go != null && go.activeInHierarchy)
				{
					foreach (Animation anim in go.GetComponents<Animation>())
					{
						if (anim.enabled)
						{
							live.Add(anim);
						}
					}
				}
			}
			foreach (Animation anim in live)
			{
				if (anim.playAutomatically && !s_lastLive.Contains(anim) && !anim.isPlaying)
				{
					anim.Play();
				}
				foreach (AnimationState state in anim.States.Values)
				{
					state.Advance(Time.deltaTime, anim.wrapMode);
				}
			}
			s_lastLive = live;
		}

		internal static void Clear()
		{
			s_lastLive = new HashSet<Animation>(ReferenceEqualityComparer.Instance);
		}
	}
}
