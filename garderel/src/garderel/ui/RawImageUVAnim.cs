/*
 * Scrolls a RawImage's texture by driving the uvRect offset from time-based curves each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace garderel.ui
{
    [RequireComponent(typeof(RawImage))]
    public class RawImageUVAnim : MonoBehaviour
    {
        public RawImage background;
        public AnimationCurve curveX;
        public AnimationCurve curveY;

        void Awake()
        {
            if (background == null)
            {
                background = GetComponent<RawImage>();
            }
        }

        void Update()
        {
            // uvRect is a struct, so it is edited as a copy and written back below.
            var uvRect = background.uvRect;
            if (curveX != null)
            {
                // Time.time is the input, so a looping curve gives endless scrolling.
                uvRect.x = curveX.Evaluate(Time.time);
            }
            if (curveY != null)
            {
                uvRect.y = curveY.Evaluate(Time.time);
            }
            background.uvRect = uvRect;
        }
    }
}
