/*
 * Timeline clip asset: CreatePlayable builds a ScriptPlayable of SpineSkeletonFlipBehaviour from
 * template, and clipCaps None gives the clip no blending, looping, extrapolation or speed options.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class SpineSkeletonFlipClip : PlayableAsset, ITimelineClipAsset
{
	public SpineSkeletonFlipBehaviour template = new SpineSkeletonFlipBehaviour ();
	
	public ClipCaps clipCaps
	{
		get { return ClipCaps.None; }
	}

	public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
	{
		return ScriptPlayable<SpineSkeletonFlipBehaviour>.Create (graph, template);
	}
}
