// Stands in for the Spine runtime (Spine, Spine.Unity): the classes part 004 names; skeletons are not drawn.
// Spine's interfaces and enums are declared by garderel/src/Util/UIUtil.cs; no class here implements them.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop) { }
    }

    public class Skeleton { }
    public class Skin { }
    public class Event { }
    public class AtlasPage { }
    public class ExposedList<T> { }
    public class RegionAttachment { }
    public class MeshAttachment { }
    public class BoundingBoxAttachment { }
    public class PathAttachment { }
    public class PointAttachment { }
    public class ClippingAttachment { }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset { }
    public class MeshGenerator { }
    public class SkeletonRenderer : MonoBehaviour { }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state = new AnimationState();
    }
}
