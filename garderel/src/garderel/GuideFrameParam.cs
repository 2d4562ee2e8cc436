/*
 * Inspector-set rectangle and circle sprites for a guide frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace garderel
{
    public class GuideFrameParam : FrameParam {

        public Sprite rect;
        public Sprite circle;
    }
}
