// Stands in for the Unity engine (UnityEngine.EventSystems): one touch pointer that the host presses, drags and releases
// at a screen point (hit by the GraphicRaycasters) or on an object given by its path, dispatched to the handlers as Unity's touch input does.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's EventSystem is a component driven each frame by an input module; here a plain class
    /// is driven by static calls, with one pointer kept in s_ev.
    /// </summary>
    public class EventSystem
    {
        /// <summary>
        /// This threshold is fixed here; Unity reads it from the pixelDragThreshold property, whose
        /// default is also 10.
        /// </summary>
        const float DragThreshold = 10f;
        static PointerEventData s_ev;

        public static GameObject Press(Vector2 screenPoint) { return Down(Raycast(screenPoint), screenPoint); }
        public static GameObject Press(GameObject go) { return go ? Down(go, Center(go)) : null; }

        public static GameObject Drag(Vector2 screenPoint) { return Move(Raycast(screenPoint), screenPoint); }

        public static GameObject Release(Vector2 screenPoint) { return Up(Raycast(screenPoint), screenPoint); }
        public static GameObject Release(GameObject go) { return go ? Up(go, Center(go)) : null; }

        public static GameObject Click(Vector2 screenPoint) { Press(screenPoint); return Release(screenPoint); }
        public static GameObject Click(string path) { return Click(Find(path)); }
        public static GameObject Click(GameObject go) { Press(go); return Release(go); }

        // "a/b/c": the first active object named a (anywhere in the scene) that holds b/c, active.
        public static GameObject Find(string path)
        {
            path = path.Trim('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in GameObject.all.ToArray())
            {
                if (!go || go.name != first || !go.activeInHierarchy) continue;
                var t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        static GameObject Raycast(Vector2 screenPoint)
        {
            var raycasters = new List<GraphicRaycaster>();
            foreach (var go in GameObject.all.ToArray())
                if (go && go.transform.parent == null) TopRaycasters(go.transform, raycasters);
            var ev = new PointerEventData(null) { position = screenPoint };
            var hits = new List<RaycastResult>();
            // The search stops at the first raycaster that hits anything and takes its first hit,
            // where Unity gathers the hits of all raycasters and sorts them.
            for (int i = raycasters.Count - 1; i >= 0 && hits.Count == 0; i--)
                raycasters[i].Raycast(ev, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        // The raycasters not inside another one, in drawing order: a later one covers the ones before it.
        static void TopRaycasters(Transform t, List<GraphicRaycaster> list)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var r = t.GetComponent<GraphicRaycaster>();
            if (r != null && r.IsActive()) { list.Add(r); return; }
            for (int i = 0; i < t.childCount; i++) TopRaycasters(t.GetChild(i), list);
        }

        static Camera EventCamera(GameObject go)
        {
            var r = go ? go.GetComponentInParent<GraphicRaycaster>() : null;
            return r != null ? r.eventCamera : null;
        }

        static Vector2 Center(GameObject go)
        {
            var rt = go.transform as RectTransform;
            var world = rt != null ? rt.localToWorldMatrix.MultiplyPoint3x4(rt.rect.center) : go.transform.position;
            return RectTransformUtility.WorldToScreenPoint(EventCamera(go), world);
        }

        static GameObject Down(GameObject over, Vector2 pos)
        {
            var ev = s_ev = new PointerEventData(null) { position = pos, eligibleForClick = true, pressEventCamera = EventCamera(over) };
            ev.pressPosition = pos;
            ev.hovered = over;
            ev.pointerPress = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(ev)) ?? Handler<IPointerClickHandler>(over);
            ev.pointerDrag = Handler<IDragHandler>(over);
            return over;
        }

        static GameObject Move(GameObject over, Vector2 pos)
        {
            var ev = s_ev;
            if (ev == null) return over;
            Point(ev, over, pos);
            if (ev.pointerDrag == null) return over;
            if (!ev.dragging && (pos - ev.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Execute<IBeginDragHandler>(ev.pointerDrag, h => h.OnBeginDrag(ev));
                ev.dragging = true;
            }
            if (ev.dragging)
            {
                if (ev.pointerPress != ev.pointerDrag)
                {
                    Execute<IPointerUpHandler>(ev.pointerPress, h => h.OnPointerUp(ev));
                    ev.eligibleForClick = false;
                    ev.pointerPress = null;
                }
                Execute<IDragHandler>(ev.pointerDrag, h => h.OnDrag(ev));
            }
            return over;
        }

        static GameObject Up(GameObject over, Vector2 pos)
        {
            var ev = s_ev;
            if (ev == null) return over;
            s_ev = null;
            Point(ev, over, pos);
            Execute<IPointerUpHandler>(ev.pointerPress, h => h.OnPointerUp(ev));
            if (ev.pointerPress == Handler<IPointerClickHandler>(over) && ev.eligibleForClick)
                Execute<IPointerClickHandler>(ev.pointerPress, h => h.OnPointerClick(ev));
            ev.eligibleForClick = false;
            ev.pointerPress = null;
            // No OnDrop is sent on release, unlike Unity, which sends it to the drop handler under
            // the pointer while dragging.
            if (ev.pointerDrag != null && ev.dragging)
                Execute<IEndDragHandler>(ev.pointerDrag, h => h.OnEndDrag(ev));
            ev.dragging = false;
            ev.pointerDrag = null;
            Exit(ev, ev.hovered, null);
            return over;
        }

        static void Point(PointerEventData ev, GameObject over, Vector2 pos)
        {
            ev.delta = pos - ev.position;
            ev.position = pos;
            // Only OnPointerExit is sent here; Unity also sends OnPointerEnter to the object newly
            // under the pointer and its parents.
            if (over != ev.hovered) { Exit(ev, ev.hovered, over); ev.hovered = over; }
        }

        // OnPointerExit to the object left and its parents, up to the first one that also holds the new object.
        static void Exit(PointerEventData ev, GameObject left, GameObject entered)
        {
            for (var t = left ? left.transform : null; t != null; t = t.parent)
            {
                if (entered && Holds(t, entered.transform)) break;
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(ev));
            }
        }

        static bool Holds(Transform parent, Transform t)
        {
            for (; t != null; t = t.parent) if (t == parent) return true;
            return false;
        }

        static bool Receives(object h) { return !(h is Behaviour b) || b.enabled; }

        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && Array.Exists(t.GetComponents<T>(), h => Receives(h))) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f)
        {
            var target = Handler<T>(go);
            Execute(target, f);
            return target;
        }

        static void Execute<T>(GameObject go, Action<T> f)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var h in go.GetComponents<T>())
            {
                if (!Receives(h)) continue;
                try { f(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
