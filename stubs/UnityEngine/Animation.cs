// Stand-in for the Unity engine: Animation, AnimationState, AnimationClip, AnimationEvent (nothing animates).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// No animation asset exists here: a clip name asked for gets a blank clip of length 0, the way a
	// placeholder model gives blank parts. Playing records which state plays; as the engine does when
	// a clip plays through, the clip's AnimationEvents go by SendMessage to this object, in time
	// order, at the next frame (Host.Frame). A clip started at once (not queued) before then replaces
	// the earlier one's events, as it would cut that clip short. Instantiate copies the states (the
	// clips, assets, are shared) so events set on a prefab's clips reach its copies.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> _states = new List<AnimationState>();
		AnimationState _playing;
		List<AnimationEvent> _due;
		static readonly List<Animation> withDue = new List<Animation>();

		public bool playAutomatically { get; set; } = true;
		public AnimationCullingType cullingType { get; set; }
		public bool isPlaying => _playing != null;
		public AnimationClip clip => _states.Count > 0 ? _states[0].clip : null;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in _states)
					if (s.name == name) return s;
				var st = new AnimationState(new AnimationClip { name = name });
				_states.Add(st);
				return st;
			}
		}

		public AnimationClip GetClip(string name) => this[name].clip;
		public int GetClipCount() => _states.Count;

		public bool Play(string animation) { Begin(animation, true); return true; }
		public bool Play(string animation, PlayMode mode) => Play(animation);
		public void CrossFade(string animation) { Play(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Begin(animation, queue == QueueMode.PlayNow); return _playing; }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
		public void Stop() { _playing = null; _due = null; }

		void Begin(string animation, bool now)
		{
			_playing = this[animation];
			if (now) _due = null;
			if (gameObject.isAsset) return;
			var events = new List<AnimationEvent>(_playing.clip.events);
			events.Sort((a, b) => a.time.CompareTo(b.time));
			(_due ??= new List<AnimationEvent>()).AddRange(events);
			if (!withDue.Contains(this)) withDue.Add(this);
		}

		// Host.Frame: the events of the clips played since the last frame.
		internal static void DeliverEvents()
		{
			foreach (var a in withDue.ToArray())
			{
				withDue.Remove(a);
				var due = a._due;
				a._due = null;
				if (due == null || a.destroyed) continue;
				foreach (var e in due) a.gameObject.SendMessage(e.functionName, e.messageOptions);
			}
		}

		public IEnumerator GetEnumerator() => _states.ToArray().GetEnumerator();
	}

	[System.Serializable]
	public class AnimationState
	{
		internal AnimationState(AnimationClip clip) { this.clip = clip; }

		internal AnimationClip clip;
		public string name => clip.name;
		public float length => clip.length;
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime => length > 0f ? time / length : 0f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> _events = new List<AnimationEvent>();

		public float length { get; }
		public void AddEvent(AnimationEvent evt) { _events.Add(evt); }
		internal List<AnimationEvent> events => _events;
	}

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
}
