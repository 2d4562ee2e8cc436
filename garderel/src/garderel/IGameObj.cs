/*
 * Base class for scene objects. It keeps a holder transform that lasts across model swaps and a
 * pooled model instance under it, built from the item table by id and level. Initialize creates
 * the holder once and parents it, and CreateObj replaces the model and calls OnInitGo. Detach
 * stops coroutines, calls OnUnInitGo, destroys effects and returns the model to the pool before a
 * new one is made.
 */
using garderel.cfg;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace garderel
{
    public abstract class IGameObj : IClickableObj
    {

        // references
        protected GameObject m_obj;
        protected Transform m_transform;
        protected item m_objRes;
        protected Obj3DType m_type;
        protected int m_mId;
        protected int m_stepIdx; // -1: delete
        protected CoroutineHelper m_corMgr = new CoroutineHelper();
        protected SortScript m_sortScript;

        public abstract int tagLayer { get; }

        public abstract void OnClick();

        // properties
        public Transform transform { get { return m_transform; } }
        public Obj3DType type { get { return m_type; } }
        public int mId { get { return m_mId; } }
        public int stepIdx { get { return m_stepIdx; } }
        public GameObject obj { get { return m_obj; } }

        protected virtual void OnInitGo(GameObject obj)
        {

        }

        protected virtual void OnUnInitGo()
        {

        }

        public void SetOrder(int order)
        {
            // Drop objects sort from base 3000 and all others from 1000, so the two kinds use
            // separate ranges for the same order.
            int baseOrder = 0;
            switch (type)
            {
                case Obj3DType.Drop:
                    baseOrder = 3000;
                    break;
                default:
                    baseOrder = 1000;
                    break;
            }
            m_sortScript.RelocateLayer(order, baseOrder);
        }

        public virtual void Initialize(Transform parent, Obj3DType type, int mId, int stepIdx)
        {
            // create the top holder
            if (!m_transform)
            {
                m_transform = new GameObject("object").transform;
            }
            // Without a parent, the holder goes under the scene's shared objects root.
            UnityHelper.Show(m_transform, parent ? parent : Singleton<HomeSceneManager>.Inst().objsRoot, false, false);
            m_type = type;
            CreateObj(mId, stepIdx);
        }

        public virtual void UnInitialize()
        {
            Detach();

            if (m_transform)
            {
                UnityHelper.DestroyGameObjectNoUnInit(m_transform.gameObject);
                m_transform = null;
            }

            m_corMgr.StopAll();
        }
        static protected List<AnimationClip> clips = new List<AnimationClip>();
        static protected List<FXControl> tmpfxes = new List<FXControl>();

        protected void CreateObj(int mId, int stepIdx)
        {
            // destroy the previous object
            Detach();

            m_mId = mId;
            m_stepIdx = stepIdx;
            m_objRes = CSingleton<tab.item>.Instance.Find(m_mId);

            // create the object
            m_obj = GameObjPool.Instance.CreateObjSync(m_stepIdx < 0 ? CodeStr.StrValue(ClientErrorCode.Manage_StartLockTablePrefab) : m_objRes.levels[m_stepIdx].model); 
            UnityHelper.Show(m_obj.transform, transform, true, false);
            // The layer comes from the subclass's tagLayer and is set on the whole holder
            // hierarchy.
            UnityHelper.SetLayerRecursively(m_transform, tagLayer);

            m_obj.transform.localPosition = Vector3.zero;
            m_obj.transform.localScale = Vector3.one;

            // Set the order
            m_sortScript = m_obj.GetComponent<SortScript>();
            if (!m_sortScript) m_sortScript = m_obj.AddComponent<SortScript>();

            OnInitGo(m_obj);
        }

        public void Detach()
        {
            // Coroutines stop and OnUnInitGo runs before the model goes back to the pool, so
            // subclass cleanup can still reach it.
            m_corMgr.StopAll();

            OnUnInitGo();

            if (transform)
            {
                // The static list is reused as a buffer for collecting effects, inactive ones
                // included.
                tmpfxes.Clear();
                transform.GetComponentsInChildren<FXControl>(true, tmpfxes);
                for (int i = 0; i < tmpfxes.Count; ++i) FXControl.Destroy(tmpfxes[i]);
            }

            if (m_obj)
            {
                GameObjPool.Instance.DestroyObj(m_obj);
                m_obj = null;
            }
            m_objRes = null;
        }

    }
}
