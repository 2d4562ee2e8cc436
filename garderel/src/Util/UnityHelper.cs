/*
 * Extension helpers that toggle objects and drive a BehaviorWrapper's lifecycle. Each Call method
 * finds the wrapper on the component or its GameObject and flips the initialized or shown flag
 * before calling the handler, so repeated calls run the handler once per state change. Show
 * activates before OnShow, and Hide calls OnHide before deactivating, so both handlers run while
 * the object is active.
 */
using UnityEngine;

namespace Util
{
    // The bool after the target(s) says whether the BehaviorWrapper's OnShow/OnHide runs too.
    public static class UnityHelper
    {
        public static void Show(this Component c, bool call = false)
        {
            c.gameObject.SetActive(true);
            if (call) c.CallOnShow();
        }

        public static void Hide(this Component c, bool call = false)
        {
            if (call) c.CallOnHide();
            c.gameObject.SetActive(false);
        }

        public static void ShowHide(this Component c, bool show, bool call = false)
        {
            if (show) Show(c, call);
            else Hide(c, call);
        }

        public static void Show(this Component c, Transform parent, bool call = false, bool worldPositionStays = false)
        {
            // worldPositionStays defaults to false, so the local transform is kept under the new
            // parent instead of the world pose.
            c.transform.SetParent(parent, worldPositionStays);
            Show(c, call);
        }

        public static void SetLayerRecursively(Transform t, int layer)
        {
            t.gameObject.layer = layer;
            foreach (Transform child in t) SetLayerRecursively(child, layer);
        }

        public static Transform FindChild(Transform root, string name)
        {
            // Depth-first: a child's whole subtree is searched before its next sibling, and the
            // root's own name is never compared.
            foreach (Transform child in root)
            {
                if (child.name == name) return child;
                var found = FindChild(child, name);
                if (found) return found;
            }
            return null;
        }

        // The clone keeps the given name and comes out initialised.
        public static GameObject CloneGameObject(GameObject src, string name)
        {
            var go = Object.Instantiate(src);
            go.name = name;
            go.transform.CallInitialize();
            return go;
        }

        /// <summary>
        /// Only destroys the object; CallUnInitialize is not made, so the wrapper's OnUnInitialize
        /// doesn't run.
        /// </summary>
        public static void DestroyGameObjectNoUnInit(GameObject go)
        {
            Object.Destroy(go);
        }

        static BehaviorWrapper Wrapper(Component c)
        {
            // The implicit bool checks in the Call methods treat a missing or destroyed wrapper as
            // false, so those methods do nothing without one.
            return c as BehaviorWrapper ?? c.GetComponent<BehaviorWrapper>();
        }

        public static void CallInitialize(this Component c)
        {
            var w = Wrapper(c);
            if (w && !w.initialized)
            {
                w.initialized = true;
                w.OnInitialize();
            }
        }

        public static void CallUnInitialize(this Component c)
        {
            var w = Wrapper(c);
            if (w && w.initialized)
            {
                w.initialized = false;
                w.OnUnInitialize();
            }
        }

        public static void CallOnShow(this Component c)
        {
            var w = Wrapper(c);
            if (w && !w.shown)
            {
                w.shown = true;
                w.OnShow();
            }
        }

        public static void CallOnHide(this Component c)
        {
            var w = Wrapper(c);
            if (w && w.shown)
            {
                w.shown = false;
                w.OnHide();
            }
        }
    }
}
