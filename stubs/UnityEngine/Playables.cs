// Stand-in for the Unity engine: the Playables and Timeline types the scripts name (data holders, nothing is played).
using System;

namespace UnityEngine.Playables
{
	public struct PlayableGraph { }

	public struct Playable
	{
		internal PlayableBehaviour behaviour;
	}

	public class PlayableBehaviour { }

	public abstract class PlayableAsset : Object
	{
		public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
	}

	public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
	{
		T behaviour;
		public static ScriptPlayable<T> Create(PlayableGraph graph, T template) => new ScriptPlayable<T> { behaviour = template };
		public static implicit operator Playable(ScriptPlayable<T> p) => new Playable { behaviour = p.behaviour };
	}
}

namespace UnityEngine.Timeline
{
	[Flags]
	public enum ClipCaps { None = 0 }

	public interface ITimelineClipAsset
	{
		ClipCaps clipCaps { get; }
	}
}

// Namespaces that the scripts import without using a member; a type each so that they exist.
namespace UnityEngine.SceneManagement
{
	public struct Scene { }
}

namespace UnityEngine.Sprites
{
	public static class DataUtility { }
}
