/*
 * Holds the flipX and flipY flags that a flip clip carries; it overrides no playback callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class SpineSkeletonFlipBehaviour : PlayableBehaviour
{
	public bool flipX, flipY;
}
