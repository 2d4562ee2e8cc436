/*
 * Lets a prefab's renderers be restacked as one unit. DoInitialize, called from Awake, groups
 * every child SpriteRenderer and every Spine SkeletonAnimation's MeshRenderer by sorting layer.
 * For each renderer it keeps the starting order, and for each group the lowest order.
 * RelocateLayer then rewrites every order relative to that lowest value, shifted by baseOrder and
 * rank.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

namespace garderel
{
    public class SortScript : MonoBehaviour
    {
        class SP
        {
            public Renderer sp;
            public int order;

            public SP(Renderer sp, int order)
            {
                this.sp = sp;
                this.order = order;
            }
        }

        class Sort
        {
            public int ID;
            public int min;
            public List<SP> sps = new List<SP>();
        }

        List<Sort> sorts = new List<Sort>();

        public float w;
        public float h;


        void Awake()
        {
            DoInitialize();
        }

        public void DoInitialize()
        {
            // The true argument includes inactive children.
            var spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                Record(spriteRenderers[i]);
            }
            var skeletons = gameObject.GetComponentsInChildren<SkeletonAnimation>(true);
            for (int i = 0; i < skeletons.Length; i++)
            {
                Record(skeletons[i].GetComponent<MeshRenderer>());
            }
        }

        void Record(Renderer sp)
        {
            // Renderers that share a sortingLayerID share one group.
            Sort s = sorts.Find(it => it.ID == sp.sortingLayerID);
            if (s == null)
            {
                s = new Sort()
                {
                    ID = sp.sortingLayerID
                };
                sorts.Add(s);
            }
            s.sps.Add(new SP(sp, sp.sortingOrder));
            // min starts at 0, so only negative orders lower it.
            if (sp.sortingOrder < s.min)
                s.min = sp.sortingOrder;
        }

        /// <summary>
        /// Each rank step adds 20: order 3 in a group with min 0, baseOrder 100 and rank 2 becomes
        /// 100 + 3 + 40 = 143.
        /// </summary>
        public void RelocateLayer(int rank, int baseOrder)
        {
            for (int i = 0; i < sorts.Count; i++)
            {
                Sort thisSort = sorts[i];
                for (int m = 0; m < thisSort.sps.Count; ++m)
                {
                    SP v = thisSort.sps[m];
                    // Destroyed renderers compare false under Unity's object check and are
                    // skipped.
                    if (v.sp)
                        v.sp.sortingOrder = baseOrder + (v.order - thisSort.min) + rank * 20;
                }
            }
        }

    }
}
