/*
 * Plays a click sound and runs a press tween while the pointer is held, then snaps back on
 * release.
 */
using garderel;
using UnityEngine;
using UnityEngine.EventSystems;

namespace garderel.ui
{
    public class ButtonClick : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public AudioClip clip;
        public UITweener tweener;

        void Awake()
        {
            // Replaces any tweener set in the inspector. It is null if this object has none.
            tweener = GetComponent<UITweener>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            MusicManager.Inst().PlaySound(clip);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (tweener)
            {
                tweener.Play(true);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (tweener)
            {
                // Sampling at 0 returns the tween to its start pose.
                tweener.SampleAt(0, true);
            }
        }
    }
}
