// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip, Animator as data holders.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers }
	public enum AnimationCullingType { AlwaysAnimate }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
		public float length;
		public WrapMode wrapMode;
		public static implicit operator bool(AnimationState s) => s != null;
	}

	// Holds its clips' states; Play marks a clip as playing until Stop (nothing is animated).
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public AnimationCullingType cullingType;
		List<AnimationState> states;
		string playing;

		List<AnimationState> States => states ?? (states = new List<AnimationState>(System.Array.ConvertAll(clips, c => new AnimationState { name = c.name, length = c.length, wrapMode = c.wrapMode })));

		public AnimationState this[string name] => States.Find(s => s.name == name);
		public bool isPlaying => playing != null;
		public bool IsPlaying(string name) => playing == name;
		public bool Play(string name) { if (this[name] == null) return false; playing = name; return true; }
		public AnimationState PlayQueued(string name, QueueMode queue) => this[name];
		public void CrossFade(string name, float fadeLength) => Play(name);
		public void Stop() => playing = null;
		public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();
	}

	public class Animator : Behaviour { }
}
