/*
 * Builds one horizontal row of drawn items. Initialize places the row at a y position, and
 * DrawText and DrawImage ask the device to draw each item at the current row width, then append it
 * and grow the row. Once every item is added, Relay shifts the row and each item by the alignment
 * offset, and OnEvent hit-tests the row and then its items. UnInitialize hands every item back to
 * the device, so the device must stay set until then.
 */
using System.Collections.Generic;

namespace html
{
    // 横向流逝的行元组
    public class Chunk : Util.AutoRelease, IBoxer
    {
        public HTVec2D pos; // 位置
        public float w;     // 宽
        /// <summary>
        /// Resets the row to x 0 with no width, so items start at the left edge. The device is kept
        /// for drawing, measuring and freeing.
        /// </summary>
        public void Initialize(IDevice dev, float y, HTHoriAlign halign)
        {
            m_dev = dev;
            pos.x = 0;
            pos.y = y;
            w = 0;
            m_halign = halign;
        }

        public override void UnInitialize()
        {
            for (int i = 0; i < objs.Count; ++i)
            {
                m_dev.Free(objs[i]);
            }
            objs.Clear();
        }

        // 绘制文字
        public void DrawText(string txt, TextContent def)
        {
            var draw = m_dev.Draw(new HTVec2D(w, pos.y), txt, def);
            Resize(draw);
        }

        // 绘制图片
        public void DrawImage(string name, ImagContent def)
        {
            var draw = m_dev.Draw(new HTVec2D(w, pos.y), name, def);
            Resize(draw);
        }

        // 动态调整区域大小
        void Resize(IDraw draw)
        {
            // Each item is placed at the old width and the row grows by its width. The device's
            // content width only ever grows, so it ends at the widest row seen.
            objs.Add(draw);
            var size = draw.size;
            w += size.x;
            if (w > m_dev.contentSize.x)
            {
                m_dev.contentSize = new HTVec2D(w, m_dev.contentSize.y);
            }
        }

        // 中继坐标
        public void Relay(HTVec2D window, HTVec2D offset)
        {
            HTVec2D pivot = new HTVec2D();
            switch (m_halign)
            {
                case HTHoriAlign.Left: 
                    pivot.x = 0; break;
                case HTHoriAlign.Center:
                    pivot.x = 0.5f; break;
                case HTHoriAlign.Right:
                    pivot.x = 1f; break;
            }
            HTVertAlign vAlign = (HTVertAlign)(int)((m_dev.align & 0xFFFF0000u) >> 16);
            switch (vAlign)
            {
                case HTVertAlign.VTop: pivot.y = 0f; break;
                case HTVertAlign.VCenter: pivot.y = -0.5f; break;
                case HTVertAlign.VBottom: pivot.y = -1f; break;
            }
            // The free space times the pivot gives the shift. For example, a window width of 200,
            // a row width of 120 and center alignment give (200-120)*0.5 = 40, less the given x
            // offset. Vertical alignment uses the whole content height, so every row moves by the
            // same amount.
            offset.x = (window.x - w) * pivot.x - offset.x;
            offset.y = (window.y - m_dev.contentSize.y) * pivot.y + offset.y;

            pos.x += offset.x;
            pos.y += offset.y;
            for (int i = 0; i < objs.Count; ++i)
            {
                objs[i].Relay(offset);
            }
        }

        // 绘制区域
        public HTRect Box(IDevice dev)
        {
            return new HTRect(pos.x, pos.y, w, dev.metricSize.y);
        }

        // 事件落在区域内
        public bool OnEvent(HTVec2D p, System.Action<IDraw> action)
        {
            // A point inside the row returns true even when no item is hit. Only the first item
            // containing the point gets the action.
            var box = Box(m_dev);
            if (box.ContainPoint(p))
            {
                for (int i = 0; i < objs.Count; ++i)
                {
                    var draw = objs[i];
                    var obox = draw.Box(m_dev);
                    if (obox.ContainPoint(p))
                    {
                        action(draw);
                        break;
                    }
                }
                return true;
            }
            return false;
        }
        public List<IDraw> objs = new List<IDraw>(); // 子元素
        IDevice m_dev; // 设备
        HTHoriAlign m_halign; // 对齐
    }
}
