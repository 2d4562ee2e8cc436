/*
 * Base class for fixed estate objects. The item's configured root name picks a child of the given
 * transform to serve as parent, and EstateUpdate rebuilds the model when the estate item's id or
 * level changes.
 */
using garderel.cfg;
using garderel.pps;
using UnityEngine;

namespace garderel
{
    public abstract class IStaticObj : IGameObj
    {
        protected Transform m_parent;
        protected EstateNotify.Item m_value;
        public EstateNotify.Item value { get { return m_value; } }

        public override int tagLayer { get { return 9; } }

        public virtual void Initialize(Transform trans, Obj3DType type, EstateNotify.Item value)
        {
            m_value = value;

            item it = CSingleton<tab.item>.Inst().Find(value.mId);
            m_parent = trans.Find(it.root);
            
            base.Initialize(m_parent, type, value.mId, value.stepIdx);
            // AttackScript on the parent points back to this object.
            AttackScript script = m_parent.GetComponent<AttackScript>();
            if (!script) script = m_parent.gameObject.AddComponent<AttackScript>();
            script.o = this;
        }

        public virtual void EstateUpdate(EstateNotify.Item value)
        {
            m_value = value;
            CreateObj(m_value.mId, m_value.stepIdx);
        }

        public virtual void OnFrameUpdate(long timeSec, int deltaSec)
        {

        }
    }
}
