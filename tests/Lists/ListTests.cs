/*
 * Exercises the list components on bare GameObjects: a container that binds panels already placed
 * under it, a pooled list, the line and table layouts, virtual lists that build only the cells in
 * view and follow Goto, a paging scroll list that settles on an item after a drag or a slide, and
 * a scroll parent that passes each gesture to one scroll. Each test builds objects with Make and
 * Child, runs Initialize then OnShow through Show, and fills the list with Money(n). It then
 * checks the text each cell shows, positions, selection and callbacks, and calls Run after each
 * Goto, slide or drag before reading positions.
 */
using System.Collections.Generic;
using System.Linq;
using garderel.cfg;
using Tests.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;
using Util.ILSharp;
using Xunit;

namespace Tests.Lists
{
    // Lists of GetMoneyItemPanel script panels (views/GetMoneyItemPanel.txt, a 100x100 cell) bound to wxdakuan values.
    [Collection("Core")]
    public class ListTests : EngineTest
    {
        public ListTests()
        {
            // xUnit makes a new instance for each test, so the view scripts are loaded before
            // every test, ahead of any panel that runs them.
            Scripts(ViewsDir());
        }

        /// <summary>
        /// Item i gets renminbi 10 * i, so Money(3) yields 0, 10 and 20, which the panels show as
        /// "0:0", "1:10" and "2:20".
        /// </summary>
        static object[] Money(int n) => Enumerable.Range(0, n).Select(i => (object)new wxdakuan { renminbi = 10 * i }).ToArray();
        static LSharpItemPanel Cell() => Resources.Load<GameObject>("GetMoneyItemPanel").GetComponent<LSharpItemPanel>();
        static RectTransform Rt(Component c) => (RectTransform)c.transform;
        /// <summary>
        /// Throws if the panel has no "select" child, because Find then returns null.
        /// </summary>
        static bool Selected(Component item) => item.transform.Find("select").gameObject.activeSelf;
        // "index:text of @Text1" of each item.
        static string[] Shown(IEnumerable<LSharpItemPanel> items) =>
            items.Select(it => it.index + ":" + it.transform.Find("@Text1").GetComponent<Text>().text).ToArray();

        /// <summary>
        /// Initialize must run before OnShow; the list is returned so a call such as
        /// Show(list).SetValues(...) can chain.
        /// </summary>
        static T Show<T>(T list) where T : Component
        {
            UnityHelper.CallInitialize(list);
            UnityHelper.CallOnShow(list);
            return list;
        }

        /// <summary>
        /// The lambda reads the head of the selected list when the listener fires, so each entry is
        /// the index picked at that moment.
        /// </summary>
        static List<int> Picks(ParamActions listener, LinkedList<int> selected)
        {
            var picks = new List<int>();
            listener.Add(() => picks.Add(selected.First.Value));
            return picks;
        }

        [Fact]
        public void ContainerBindsPregenPanelsThroughTheScriptAndSelects()
        {
            var list = Make("@getMoney", typeof(RectTransform)).AddComponent<LSharpListContainer>();
            // The template is a child of the list itself, so the list starts with one panel under
            // it.
            var item = Object.Instantiate(Cell().gameObject, list.transform);
            item.name = "item";
            list.listItem = item.GetComponent<LSharpItemPanel>();
            Show(list);
            var picks = Picks(list.selectListener, list.itemSelected);

            list.SetValues(Money(3));
            Assert.Equal(new[] { "0:0", "1:10", "2:20" }, Shown(list.listItems));
            list.listItems[1].Select();
            Assert.Equal(new[] { 1 }, picks);
            Assert.Equal(new[] { false, true, false }, list.listItems.Select(Selected));

            list.SetValues(Money(1));
            // Shrinking to one value only hides the third child and does not destroy it.
            Assert.False(list.transform.GetChild(2).gameObject.activeSelf);
            list.SetValues(Money(3));
            // Growing back to three makes no new objects, and the selection of item 1 made before
            // the shrink is still shown afterwards.
            Assert.Equal(3, list.transform.childCount);
            Assert.Equal(new[] { "0:0", "1:10", "2:20" }, Shown(list.listItems));
            Assert.True(Selected(list.listItems[1]));
        }

        [Fact]
        public void PooledListReusesItemsAndStacksThemTopDown()
        {
            var list = Make("list", typeof(RectTransform)).AddComponent<GuiListBasic<LSharpItemPanel, LSharpItemPanel, object>>();
            list.factoryType = FactoryType.Pool;
            list.layoutType = LayoutType.Vert;
            list.listItem = Cell();
            Show(list);

            list.SetValues(Money(3));
            var made = list.listItems.ToArray();
            // Three 100-high cells give a 300-high content, and each cell sits at its centre going
            // down: -50, -150, -250.
            Assert.Equal(300, Rt(list).rect.height);
            Assert.Equal(new[] { -50f, -150f, -250f }, made.Select(it => Rt(it).anchoredPosition.y));
            list.SetValues(Money(1));
            Assert.False(made[2].gameObject.activeSelf);
            list.SetValues(Money(3));
            // The pool hands back the same three instances after the shrink and the regrow.
            Assert.Equal(made, list.listItems);
            Assert.Equal(new[] { "0:0", "1:10", "2:20" }, Shown(list.listItems));
        }

        [Fact]
        public void LayoutsLineUpFromEitherEndAndTile()
        {
            // Makes n children of box, sizing child i with size(i), each with a panel component so
            // the layouts can place them.
            List<IListItem> Items(RectTransform box, int n, System.Func<int, Vector2> size)
            {
                var items = new List<IListItem>();
                for (int i = 0; i < n; i++)
                {
                    var go = Child(box.gameObject, "it", typeof(RectTransform));
                    Rt(go.transform).sizeDelta = size(i);
                    items.Add(go.AddComponent<LSharpItemPanel>());
                }
                return items;
            }
            var line = Rt(Make("line", typeof(RectTransform)).transform);
            var items3 = Items(line, 3, i => Vector2.one * new[] { 40, 60, 30 }[i]);
            Vector2[] At(List<IListItem> items) => items.Select(it => Rt((Component)it).anchoredPosition).ToArray();

            // Cells of 40, 60 and 30 are centred at 20, 40 + 30 = 70 and 100 + 15 = 115, and the
            // line grows to 130.
            new HorizontalLayout(true).OnLayout(line, items3);
            Assert.Equal(new[] { 20f, 70f, 115f }, At(items3).Select(p => p.x));
            Assert.Equal(130, line.rect.width);
            // With false the same offsets run the other way, from the right end.
            new HorizontalLayout(false).OnLayout(line, items3);
            Assert.Equal(new[] { -20f, -70f, -115f }, At(items3).Select(p => p.x));
            new VerticalLayout(false).OnLayout(line, items3);
            Assert.Equal(new[] { 20f, 70f, 115f }, At(items3).Select(p => p.y));
            Assert.Equal(130, line.rect.height);

            var table = Rt(Make("table", typeof(RectTransform)).transform);
            table.sizeDelta = new Vector2(500, 0);
            var cells = Items(table, 10, i => new Vector2(120, 100));
            // Four 120-wide cells fit in 500, so 10 cells take three rows (300 high); cell 5 is
            // row 1, column 1, centred at (120 + 60, -(100 + 50)) = (180, -150), and cell 9 is row
            // 2, column 1.
            new TableLayout().OnLayout(table, cells);
            Assert.Equal(300, table.rect.height);
            Assert.Equal(new Vector2(180, -150), At(cells)[5]);
            Assert.Equal(new Vector2(180, -250), At(cells)[9]);
        }

        // A virtual list under a window: vertical content runs down from the top, horizontal from the left.
        T Super<T>(Vector2 window, LayoutType layout) where T : GuiBasicListSuper<LSharpItemPanel, LSharpItemPanel, object>
        {
            var clip = Make("clip", typeof(RectTransform));
            Rt(clip.transform).sizeDelta = window;
            var rt = Rt(Child(clip, "list", typeof(RectTransform)).transform);
            bool hori = layout == LayoutType.Hori;
            // Vertical lists stretch across the top with a top-centre pivot; horizontal ones
            // stretch down the left side with a left-middle pivot, and a zero sizeDelta makes the
            // cross axis match the clip.
            rt.anchorMin = hori ? Vector2.zero : Vector2.up;
            rt.anchorMax = hori ? Vector2.up : Vector2.one;
            rt.pivot = hori ? new Vector2(0, 0.5f) : new Vector2(0.5f, 1);
            rt.sizeDelta = Vector2.zero;
            var list = rt.gameObject.AddComponent<T>();
            list.layout = layout;
            list.listItem = Cell();
            return list;
        }

        [Fact]
        public void SuperListMakesOnlyTheItemsInViewAndFollowsGoto()
        {
            // A 300-high window over 10 cells: the content is 1000 high, but only four panels
            // exist for the three rows in view.
            var list = Show(Super<LSharpListSuper>(new Vector2(100, 300), LayoutType.Vert));
            var picks = Picks(list.selectListener, list.itemSelected);
            list.SetValues(Money(10));
            Assert.Equal(1000, Rt(list).rect.height);
            Assert.Equal(new[] { "0:0", "1:10", "2:20", "3:30" }, Shown(list.listItems));
            list.listItems[1].Select();
            Assert.Equal(new[] { 1 }, picks);
            Assert.True(Selected(list.listItems[1]));

            // Goto(5) moves the content to 500, and the first panel now shows item 5 at -(500 +
            // 50) = -550; none of the reused panels is shown as selected.
            list.Goto(5);
            Run(0.05f);
            Assert.Equal(500, Rt(list).anchoredPosition.y);
            Assert.Equal(new[] { "5:50", "6:60", "7:70", "8:80" }, Shown(list.listItems));
            Assert.Equal(-550, Rt(list.listItems[0]).anchoredPosition.y);
            Assert.DoesNotContain(true, list.listItems.Select(Selected));

            // Goto(9) stops at 700 = 1000 - 300, so the last window shows items 7 to 9.
            list.Goto(9);
            Run(0.05f);
            Assert.Equal(700, Rt(list).anchoredPosition.y);
            Assert.Equal(new[] { "7:70", "8:80", "9:90" }, Shown(list.listItems));
        }

        [Fact]
        public void HorizontalSuperListFitsRowsToTheWindow()
        {
            var list = Show(Super<LSharpListSuper>(new Vector2(250, 200), LayoutType.Hori));
            // Two 100-high rows fit in 200, so ten items make five columns (500 wide) and eight
            // panels; items fill each column top-down, so item 3 is column 1, row 1, at (150,
            // -150).
            list.SetValues(Money(10));
            Assert.Equal(new Vector2(500, 200), Rt(list).rect.size);
            Assert.Equal(8, list.count);
            Assert.Equal(new Vector2(150, -150), Rt(list.listItems[3]).anchoredPosition);

            // Item 7 is in column 3, so the content moves to -300 and shows columns 3 and 4.
            list.Goto(7);
            Run(0.05f);
            Assert.Equal(-300, Rt(list).anchoredPosition.x);
            Assert.Equal(new[] { "6:60", "7:70", "8:80", "9:90" }, Shown(list.listItems));

            var auto = Super<LSharpListSuper>(new Vector2(250, 300), LayoutType.Hori);
            // With AutoSize and displayRow 2 the content is still two rows (200) high, not fitted
            // to the 300-high window.
            auto.autoInterval = AlignSuper.AutoSize;
            auto.displayRow = 2;
            Show(auto).SetValues(Money(10));
            Assert.Equal(new Vector2(500, 200), Rt(auto).rect.size);
        }

        // Cells 100 wide in a 300 wide GuiClip: item k rests at the centre when the content is at 100 - 100k
        // (vertical: 100 high in a 300 high clip, at y -100 + 100k).
        LSharpScrollSuper Pager(LayoutType layout = LayoutType.Hori)
        {
            var list = Super<LSharpScrollSuper>(layout == LayoutType.Hori ? new Vector2(300, 100) : new Vector2(100, 300), layout);
            // The GuiClip on the window drives the list's content, which is what the drag and
            // slide calls move.
            list.transform.parent.gameObject.AddComponent<GuiClip>().content = Rt(list);
            list.displayRow = 1;
            Show(list).SetValues(Money(10));
            // Starts each pager resting on item 0, at x 100.
            list.Goto(0);
            Run(0.05f);
            return list;
        }

        [Fact]
        public void ScrollListComesToRestOnAnItemAfterADrag()
        {
            var list = Pager();
            int arrived = 0;
            var focus = new List<int>();
            list.onArrive.Add(() => arrived++);
            list.onFocus.Add(focus.Add);

            // A fast drag of 150 ends on item 3 (100 - 300 = -200), firing onArrive once and
            // reporting 3 to onFocus last.
            EventSystem.Press(list.transform.parent.gameObject);
            EventSystem.Drag(new Vector2(-20, 0));
            Run(0.1f);
            EventSystem.Drag(new Vector2(-150, 0));
            Run(0.1f);
            EventSystem.Release(new Vector2(-150, 0));
            Run(2);
            Assert.Equal(1, arrived);
            Assert.Equal(-200, Rt(list).anchoredPosition.x);
            Assert.Equal(3, focus.Last());
            Assert.Contains("3:30", Shown(list.listItems));

            // A slow release short of half an item goes back to it.
            EventSystem.Press(list.transform.parent.gameObject);
            EventSystem.Drag(new Vector2(-20, 0));
            Run(1);
            EventSystem.Drag(new Vector2(-60, 0));
            Run(1);
            EventSystem.Release(new Vector2(-60, 0));
            Run(2);
            // The slow drag of 60 also ends back on item 3, with a second arrival.
            Assert.Equal(2, arrived);
            Assert.Equal(-200, Rt(list).anchoredPosition.x);

            // Dragged past the last item, the content stops there.
            list.Goto(9);
            EventSystem.Press(list.transform.parent.gameObject);
            EventSystem.Drag(new Vector2(-20, 0));
            Run(0.05f);
            EventSystem.Drag(new Vector2(-120, 0));
            Run(0.05f);
            // Item 9 rests at 100 - 900 = -800, and a further left drag keeps the content there
            // while the finger is down.
            Assert.Equal(-800, Rt(list).anchoredPosition.x);
            EventSystem.Release(new Vector2(-120, 0));
            Run(1);
        }

        [Fact]
        public void ScrollListSlidesPageByPage()
        {
            var list = Pager();
            int arrived = 0;
            list.onArrive.Add(() => arrived++);
            // SlideNext from item 0 lands on item 1 at 0, and SlideTo(4) lands at -300.
            list.SlideNext();
            Run(1);
            Assert.Equal(0, Rt(list).anchoredPosition.x);
            list.SlideTo(4);
            Run(1);
            Assert.Equal(-300, Rt(list).anchoredPosition.x);
            list.SlidePrev();
            Run(0.1f);
            // After 0.1 s both this slide and the SlideTo(1) below have moved about 50, though one
            // goes 100 and the other 200.
            Near(-250, Rt(list).anchoredPosition.x);
            Run(1);
            Assert.Equal(-200, Rt(list).anchoredPosition.x);
            list.SlideTo(1);
            Run(0.1f);
            Near(-150, Rt(list).anchoredPosition.x);
            Run(1);
            Assert.Equal(0, Rt(list).anchoredPosition.x);
            // An index past the end stops at item 9 (-800); the five slides give five arrivals.
            list.SlideTo(20);
            Run(2);
            Assert.Equal(-800, Rt(list).anchoredPosition.x);
            Assert.Equal(5, arrived);

            var vert = Pager(LayoutType.Vert);
            vert.Goto(3);
            Run(0.05f);
            // Vertically, item k rests at -100 + 100k, so the move from item 3 to item 4 ends at
            // 300.
            vert.SlideNext();
            Run(1);
            Assert.Equal(300, Rt(vert).anchoredPosition.y);
        }

        [Fact]
        public void ScrollParentHandsEachGestureToOneScroll()
        {
            RectTransform Content(GuiScroll s, float w, float h)
            {
                var rt = Rt(Child(s.gameObject, "content", typeof(RectTransform)).transform);
                rt.sizeDelta = new Vector2(w, h);
                return rt;
            }
            void Gesture(Component on, Vector2 a, Vector2 b)
            {
                EventSystem.Press(on.gameObject);
                EventSystem.Drag(a);
                Run(0.05f);
                EventSystem.Drag(b);
                Run(0.05f);
                EventSystem.Release(b);
            }
            var outer = Make("outer", typeof(RectTransform)).AddComponent<GuiScrollParent>();
            outer.viewRect.sizeDelta = new Vector2(300, 300);
            outer.moveType = GuiScroll.MoveType.Vert;
            outer.content = Content(outer, 300, 600);
            var inner = Child(outer.content.gameObject, "inner", typeof(RectTransform)).AddComponent<GuiScroll>();
            inner.viewRect.sizeDelta = new Vector2(300, 100);
            inner.content = Content(inner, 600, 100);
            // Gives the gesture to inner only when its direction matches inner's moveType.
            outer.checkInner = (ev, dir) => dir == inner.moveType ? inner : null;

            Gesture(outer, new Vector2(-30, 2), new Vector2(-80, 2));
            // Inner moved by the 50 between the two drag points while the outer content stayed
            // still.
            Assert.Equal(new Vector2(-50, 0), inner.content.anchoredPosition);
            Assert.Equal(Vector2.zero, outer.content.anchoredPosition);
            Gesture(outer, new Vector2(2, 30), new Vector2(2, 80));
            Run(1);
            // In the end the outer content is at its limit of 600 - 300 = 300 and the inner at 300
            // - 600 = -300.
            Assert.Equal(new Vector2(0, 300), outer.content.anchoredPosition);
            Assert.Equal(new Vector2(-300, 0), inner.content.anchoredPosition);
        }
    }
}
