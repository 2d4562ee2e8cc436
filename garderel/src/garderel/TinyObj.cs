/*
 * Small spawned scene object that keeps a uId next to the mId and stepIdx passed to its base,
 * reports tag layer 8, and ignores clicks.
 */
using garderel.pps;
using UnityEngine;

namespace garderel
{
    public class TinyObj : IGameObj
    {
        private long m_uId;
        public long uId { get { return m_uId; } }
        public virtual void Initialize(Transform parent, Obj3DType type, EstateNotify.Item it, long uId)
        {
            base.Initialize(parent, type, it.mId, it.stepIdx);
            // The uId is stored only after base initialization has run.
            m_uId = uId;
        }

        public override int tagLayer
        {
            get
            {
                return 8;
            }
        }

        public override void OnClick()
        {
        }
    }
}
