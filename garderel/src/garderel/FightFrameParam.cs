/*
 * Inspector-set values for a fight frame: a curve, fly time, zoom and drag speeds, and y and x
 * drag limits.
 */
using UnityEngine;

namespace garderel
{
    public class FightFrameParam : FrameParam
    {
        public AnimationCurve curve;
        public float flyTime = 1;
        public float zoomSpeed = 1;
        public float dragSpeed = 0.05f;
        public float yMin = 1;
        public float yMax = 5;
        public float xDragMin = -24;
        public float xDragMax = 24;
    }
}
