/*
 * Three layout strategies place item rect transforms inside a container and resize the container
 * to fit. The vertical and horizontal layouts stack items end to end using a running offset. The
 * table layout fills rows of cells left to right, then top to bottom, with the row width taken
 * from the first item.
 */
using System.Collections.Generic;
using UnityEngine;

//垂直布局列表
public class VerticalLayout : ILayout
{
    private bool m_top2Bottom;//是否从上往下
    public VerticalLayout(bool top2Bottom) { m_top2Bottom = top2Bottom; }

    public void OnLayout(RectTransform container, List<IListItem> elements)
    {
        // The running offset is the sum of the earlier heights: heights 40, 60 and 30 give insets
        // 0, 40 and 100 and a container height of 130, while an empty list sets the height to 0.
        float size = 0f;
        for (int i = 0; i < elements.Count; ++i)
        {
            // Each element must be a MonoBehaviour with a RectTransform, otherwise this line
            // throws.
            RectTransform elementRectTransform = (elements[i] as MonoBehaviour).GetComponent<RectTransform>();
            if (m_top2Bottom)
            {                
                elementRectTransform.anchorMin = new Vector2(0.5f, 1);
                elementRectTransform.anchorMax = new Vector2(0.5f, 1);
                elementRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, size, elementRectTransform.rect.height);
            }
            else
            {
                elementRectTransform.anchorMin = new Vector2(0.5f, 0);
                elementRectTransform.anchorMax = new Vector2(0.5f, 0);
                elementRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, size, elementRectTransform.rect.height);
            }            
            size += elementRectTransform.rect.height;
        }
        container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(size));
    }
}

//水平布局列表
public class HorizontalLayout : ILayout
{
    bool m_leftRight; //左右 or 右左
    public HorizontalLayout(bool left2Right) { m_leftRight = left2Right; }

    public void OnLayout(RectTransform container, List<IListItem> elements)
    {
        float size = 0f;
        for (int i = 0; i < elements.Count; ++i)
        {
            RectTransform elementRectTransform = (elements[i] as MonoBehaviour).GetComponent<RectTransform>();

            if (m_leftRight)
            {
                elementRectTransform.anchorMin = new Vector2(0f, 0.5f);
                elementRectTransform.anchorMax = new Vector2(0f, 0.5f);
                elementRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, size, elementRectTransform.rect.width);
            }
            else
            {
                elementRectTransform.anchorMin = new Vector2(1f, 0.5f);
                elementRectTransform.anchorMax = new Vector2(1f, 0.5f);
                // Insets are measured from the right edge, so the first item sits rightmost.
                elementRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, size, elementRectTransform.rect.width);
            }
            size += elementRectTransform.rect.width;
        }
        container.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
    }
}

//表格布局列表
public class TableLayout : ILayout
{
    public void OnLayout(RectTransform container, List<IListItem> elements)
    {
        // With no items the height is set to zero and the size reads below are skipped.
        if (elements.Count <= 0)
        {
            container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            return;
        }

        int maxRow = 0;
        for (int i = 0; i < elements.Count; ++i)
        {
            RectTransform elementRectTransform = (elements[i] as MonoBehaviour).GetComponent<RectTransform>();

            if (i == 0)
            {
                // Holds the number of cells per row: a container 500 wide with cells 120 wide
                // gives 4, and a cell wider than the container still gets 1.
                maxRow = (int)(container.sizeDelta.x / elementRectTransform.sizeDelta.x);
                if (maxRow <= 0) maxRow = 1;
                // The height is the rounded-up row count times the cell height: 10 items at 4 per
                // row make 3 rows, so 300 for cells 100 high.
                container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (elements.Count + maxRow - 1) / maxRow * elementRectTransform.sizeDelta.y);
            }
            elementRectTransform.anchorMin = new Vector2(0f, 1f);
            elementRectTransform.anchorMax = new Vector2(0f, 1f);

            // The column is i modulo the cells per row and the row is i divided by it, each scaled
            // by this item's size: with 4 per row and 120 by 100 cells, item 5 lands at column 1,
            // row 1, with insets 120 and 100.
            float x = i % maxRow * elementRectTransform.sizeDelta.x;
            float y = i / maxRow * elementRectTransform.sizeDelta.y;
            elementRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, x, elementRectTransform.rect.width);
            elementRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, y, elementRectTransform.rect.height);
        }
    }
}
