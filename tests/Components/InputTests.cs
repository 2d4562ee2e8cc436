/*
 * Tests of input components driven through EventSystem's Click, Press, Drag and Release at screen
 * points: DragCell, GuiToggle within a GuiToggleGroup, TouchMessageFrame, GuiClip, and the
 * Drag3DObj carousel driver. UI is placed under a canvas whose centre sits at (w/2, h/2), so in a
 * 400 by 400 canvas a child's anchored position plus (200, 200) is its screen point. Long-press
 * tests first call PastFirstSecond and step frames with Run so hold time builds up. Drag3DObj is
 * not a component, so its test steps the player loop and calls Update itself.
 */
using System.Collections.Generic;
using garderel.LSharpScript;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Components
{
    [Collection("Core")]
    public class InputTests : EngineTest
    {
        // What a script receives: touch messages and the drags a clip passes on.
        class Log : ITouchMessage, IBeginDragHandler, IDragHandler, IEndDragHandler
        {
            /// <summary>
            /// Each callback appends its name and a space, so the order of events reads as one
            /// string.
            /// </summary>
            public string text = "";
            void Add(string s) { text += s + " "; }
            public void OnPointerClick(PointerEventData e) { Add("click"); }
            public void OnPointerDown(PointerEventData e) { Add("down"); }
            public void OnPointerUp(PointerEventData e) { Add("up"); }
            public void OnPointerExit(PointerEventData e) { Add("exit"); }
            public void OnBeginDrag(PointerEventData e) { Add("begin"); }
            public void OnDrag(PointerEventData e) { Add("drag"); }
            public void OnEndDrag(PointerEventData e) { Add("end"); }
            public void OnStationary(PointerEventData e) { Add("hold"); }
        }

        class Carousel : I3DDragListener
        {
            public float offset;
            /// <summary>
            /// Stays −1 until a focus is reported.
            /// </summary>
            public int focus = -1;
            public void OnSlipping(float offset) { this.offset = offset; }
            public void OnFocus(int index) { focus = index; }
            public void OnLoseFocus(int index) { }
        }

        // A screen-space UI root covering the screen from (0,0) to (w,h).
        GameObject Canvas(float w, float h)
        {
            var root = Make("canvas", typeof(RectTransform), typeof(GraphicRaycaster));
            var rt = (RectTransform)root.transform;
            rt.sizeDelta = new Vector2(w, h);
            // Anchored at half its size, so screen point (x, y) is canvas-local (x − w/2, y −
            // h/2).
            rt.anchoredPosition = new Vector2(w / 2, h / 2);
            return root;
        }

        static GameObject Ui(GameObject parent, string name, Vector2 at, params System.Type[] components)
        {
            var go = Child(parent, name, components);
            ((RectTransform)go.transform).anchoredPosition = at;
            return go;
        }

        // A long press is only seen once a second has passed since the start.
        static void PastFirstSecond()
        {
            if (Time.realtimeSinceStartup < 1.5f) Run(1.5f);
        }

        [Fact]
        public void DragCellClicksHoldsAndSwapsByDrag()
        {
            var root = Canvas(400, 400);
            // a at local (−100, 0) is screen (100, 200); b at (100, 0) is screen (300, 200).
            var a = Ui(root, "a", new Vector2(-100, 0), typeof(RectTransform), typeof(Image)).AddComponent<DragCell>();
            var b = Ui(root, "b", new Vector2(100, 0), typeof(RectTransform), typeof(Image)).AddComponent<DragCell>();
            a.draggle = a.swapable = true;
            int clicks = 0, holds = 0;
            DragCell swapped = null;
            a.onClick.Add(e => clicks++);
            a.onStationary.Add(e => holds++);
            a.onSwapable.Add((e, hit) => swapped = hit);
            PastFirstSecond();

            EventSystem.Click(new Vector2(100, 200));
            Assert.Equal(1, clicks);
            EventSystem.Press(new Vector2(100, 200));
            // Holding half a second is expected to fire onStationary at least once; after the
            // release, more frames add none.
            Run(0.5f);
            Assert.True(holds > 0);
            EventSystem.Release(new Vector2(100, 200));
            int held = holds;
            Run(0.2f);
            Assert.Equal(held, holds);

            EventSystem.Press(new Vector2(100, 200));
            EventSystem.Drag(new Vector2(150, 220));
            // The drag moved 50 right and 20 up from the press, so a goes from (−100, 0) to (−50,
            // 20).
            Assert.Equal(new Vector3(-50, 20, 0), a.transform.localPosition);
            EventSystem.Drag(new Vector2(300, 200));
            // Released over b, onSwapable reports b and a goes back to (−100, 0).
            EventSystem.Release(new Vector2(300, 200));
            Assert.Same(b, swapped);
            Assert.Equal(new Vector3(-100, 0, 0), a.transform.localPosition);
            // Three presses were made on a, and two clicks are expected by now.
            Assert.Equal(2, clicks);
        }

        [Fact]
        public void TogglesOfAGroupTurnEachOtherOff()
        {
            var group = Make("group").AddComponent<GuiToggleGroup>();
            var changes = new List<bool>();
            GuiToggle Toggle(string name)
            {
                var t = Child(group.gameObject, name).AddComponent<GuiToggle>();
                t.active = Child(t.gameObject, "on");
                t.disactive = Child(t.gameObject, "off");
                t.group = group;
                return t;
            }
            var t1 = Toggle("t1");
            var t2 = Toggle("t2");
            // Records every change of t1's value, to check it changed exactly twice.
            t1.onValueChanged.Add(changes.Add);

            EventSystem.Click(t1.gameObject);
            Assert.True(t1.isOn);
            Assert.True(t1.active.activeSelf);
            Assert.False(t1.disactive.activeSelf);
            EventSystem.Click(t2.gameObject);
            Assert.True(t2.isOn);
            Assert.False(t1.isOn);
            Assert.True(t1.disactive.activeSelf);
            // Clicking the toggle that is on leaves it on while forceToggle is off.
            EventSystem.Click(t2.gameObject);
            Assert.True(t2.isOn);
            group.forceToggle = true;
            // With forceToggle, clicking the toggle that is on turns it off, leaving none of the
            // group on.
            EventSystem.Click(t2.gameObject);
            Assert.False(t2.isOn);
            Assert.False(t1.isOn);
            Assert.Equal(new[] { true, false }, changes);
        }

        [Fact]
        public void TouchMessageFramePassesTouchesAndHoldsOn()
        {
            var root = Canvas(400, 400);
            // The frame sits at the canvas centre, screen (200, 200).
            var frame = Ui(root, "touch", Vector2.zero, typeof(RectTransform), typeof(Image)).AddComponent<TouchMessageFrame>();
            var log = new Log();
            frame.message = log;
            PastFirstSecond();

            EventSystem.Press(new Vector2(200, 200));
            frame.OnUpdate();
            Run(0.4f);
            frame.OnUpdate();
            // A 30 px move after the hold starts the drag.
            EventSystem.Drag(new Vector2(230, 200));
            Run(0.4f);
            frame.OnUpdate();
            EventSystem.Release(new Vector2(230, 200));
            // A click is still reported after the drag, between up and end.
            Assert.Equal("down hold begin drag up click end exit ", log.text);
        }

        [Fact]
        public void GuiClipScrollsAndPassesTheDragOn()
        {
            var root = Canvas(400, 400);
            var clip = Ui(root, "clip", Vector2.zero, typeof(RectTransform)).AddComponent<GuiClip>();
            // The content is a child of the clip, and moving it is what scrolls.
            clip.content = (RectTransform)Child(clip.gameObject, "content", typeof(RectTransform)).transform;
            var log = new Log();
            clip.onBeginDrag = log;
            clip.onDrag = log;
            clip.onEndDrag = log;

            EventSystem.Press(clip.gameObject);
            // The content is expected to move by the 60 px between the two Drag points, while both
            // drags are passed on to the log.
            EventSystem.Drag(new Vector2(200, 185));
            EventSystem.Drag(new Vector2(200, 125));
            EventSystem.Release(new Vector2(200, 125));
            Assert.Equal(new Vector2(0, -60), clip.content.anchoredPosition);
            Assert.Equal("begin drag drag end ", log.text);
        }

        [Fact]
        public void Drag3DObjFlingsAndSlidesOntoItems()
        {
            var drag = new Drag3DObj();
            var carousel = new Carousel();
            drag.listener = carousel;
            // The assertions show five items 100 apart: item i is focused at offset 100 × i, and
            // 400 is the last.
            drag.Initialize(5, 100, 0);
            // Like Run, but calls the driver's Update in each 50 ms frame.
            void Frames(float seconds)
            {
                for (int i = Mathf.RoundToInt(seconds / 0.05f); i > 0; i--)
                {
                    PlayerLoop.RunFrame(0.05f);
                    drag.Update();
                }
            }
            // One frame is enough to focus item 0.
            Frames(0.05f);
            Assert.Equal(0, carousel.focus);

            drag.OnBeginDrag(Vector2.zero);
            Frames(0.2f);
            // A 130 px drag over 0.2 s, released at once, is expected to fling all the way to the
            // last item at 400.
            drag.OnDrag(Vector2.zero, new Vector2(130, 0));
            drag.OnEndDrag(Vector2.zero);
            Frames(2);
            Assert.Equal(400, carousel.offset);
            Assert.Equal(4, carousel.focus);

            drag.SlidePrev();
            Frames(1);
            Assert.Equal(300, carousel.offset);
            Assert.Equal(3, carousel.focus);
            drag.SlideNext();
            Frames(1);
            Assert.Equal(400, carousel.offset);
            // SlideTo reaches item 1 at offset 100 within a second when given 0.5.
            drag.SlideTo(1, 0.5f);
            Frames(1);
            Assert.Equal(100, carousel.offset);
            Assert.Equal(1, carousel.focus);

            // A slow release short of the midpoint glides back onto the item it left.
            drag.OnBeginDrag(Vector2.zero);
            // Two seconds held make the release slow, and 20 px is short of half the 100 spacing.
            Frames(2);
            drag.OnDrag(Vector2.zero, new Vector2(20, 0));
            drag.OnEndDrag(Vector2.zero);
            Frames(1);
            Assert.Equal(100, carousel.offset);
        }
    }
}
