/*
 * Lays out the items of a virtualized scroll list, with one strategy for each axis.
 * HoriontalSuperDisplayImpl places fixed-size cells in columns of `row` items running left to
 * right. CVerticalSuperDisplayImpl stacks single-column rows whose heights come from an attached
 * IListRectable. Attach binds a strategy to an ISuperLogic and writes itself into logic.impl.
 * After that, SetValues sizes the content rect (lister), DisplayCount picks the index range that
 * overlaps the clip rect (cliper), Layout places one item and Goto scrolls the content. The
 * vertical strategy also needs Attach(IListRectable) before any sizing call, because every height
 * is read from rectable.
 */
using UnityEngine;

internal class HoriontalSuperDisplayImpl<TItem, TValue> : ISuperDisplayImpl<TItem, TValue> where TItem : Component, IListItemBase<TValue>
{
	private ISuperLogic<TItem, TValue> logic;

	private AlignSuper autoInterval;

	public bool isCustom { get { return false; } }

	public int row { get; private set; }

	/// <summary>
	/// Ceiling of count divided by row: 10 values in 3 rows give (10 + 2) / 3 = 4 columns.
	/// </summary>
	public int column { get { return (logic.values.Count + row - 1) / row; } }

	public ISuperDisplayImpl<TItem, TValue> Attach(ISuperLogic<TItem, TValue> displayer, AlignSuper autoInterval)
	{
		this.logic = displayer;
		this.autoInterval = autoInterval;
		logic.impl = this;
		return this;
	}

	public void SetValues(int row = 1)
	{
		// A row of 0 or less means fitting as many rows as the clip height holds, e.g. a height of
		// 300 with size.y 100 gives 3. The next line keeps at least one row when a cell is taller
		// than the viewport.
		if(row <= 0) row = Mathf.FloorToInt(logic.cliper.rect.height / logic.size.y);
		if(row <= 0) row = 1;
		this.row = row;
		logic.lister.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, column * logic.size.x + logic.sizeAdd);
		if(autoInterval == AlignSuper.AutoSize) logic.lister.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, row * logic.size.y);
	}

	public void Goto(int index, bool center = false)
	{
		index = Mathf.Clamp(index, 0, logic.values.Count - 1);
		int col = index / row;
		// col is the column that holds the item, and the negative offset slides the content left.
		// Centering adds half the spare width: with width 500, size.x 100, row 2 and index 7, col
		// is 3 and xoff is 200 - 300 = -100.
		float xoff = (center ? (logic.cliper.rect.width - logic.size.x) * 0.5f : 0) - col * logic.size.x;
		logic.lister.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, xoff, logic.lister.rect.width);
	}

	public RangeValue DisplayCount()
	{
		// Whole visible columns plus two for partly shown columns at either edge, times the rows
		// per column.
		int displayCount = ((int)(logic.cliper.rect.width / logic.size.x) + 2) * row;
		// Content scrolled right has a negative anchoredPosition.x, so this gives the first partly
		// visible column times row. Max keeps the start at 0 when overscrolled to the left.
		int index = Mathf.Max(0, (int)(-logic.lister.anchoredPosition.x / logic.size.x)) * row;
		int count = Mathf.Max(Mathf.Min(logic.values.Count - index, displayCount),0);
		// The range holds a start index and an end index, with the count clamped to the remaining
		// values and never negative.
		return new RangeValue(index, index + count);
	}

	public void Layout(RectTransform rc, int index)
	{
		// Multi-row grids and point-anchored items get both axes placed. A single-row item
		// stretched vertically keeps its vertical anchors and only has its x pinned to the left
		// edge.
		if(row > 1 || rc.anchorMin == rc.anchorMax)
		{
			rc.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, index / row * logic.size.x, logic.size.x);
			// AutoInterval splits the clip height evenly among the rows instead of using size.y.
			var height = autoInterval == AlignSuper.AutoInterval ? logic.cliper.rect.height / row : logic.size.y;
			rc.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, index % row * height, height);
		}
		else
		{
			var vec2 = rc.anchorMin;
			vec2.x = 0;
			rc.anchorMin = vec2;
			vec2 = rc.anchorMax;
			vec2.x = 0;
			rc.anchorMax = vec2;
			rc.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, index / row * logic.size.x, logic.size.x);
		}
	}
}

internal class CVerticalSuperDisplayImpl<TItem, TValue>
	: ISuperDisplayImpl<TItem, TValue>, IListRectableAttach where TItem : Component, IListItemBase<TValue>
{
	private ISuperLogic<TItem, TValue> logic;
	private IListRectable rectable;

	private AlignSuper autoInterval;

	/// <summary>
	/// Returning true makes ISuperLogic.KeepValues recompute the content height, since the rows
	/// vary in size.
	/// </summary>
	public bool isCustom { get { return true; } }

	public int column { get { return 1; } }

	public int row { get { return (logic.values.Count + column - 1) / column; } }

	public ISuperDisplayImpl<TItem, TValue> Attach(ISuperLogic<TItem, TValue> displayer, AlignSuper autoInterval)
	{
		this.logic = displayer;
		this.autoInterval = autoInterval;
		logic.impl = this;
		return this;
	}

	public void Attach(IListRectable rectable)
	{
		this.rectable = rectable;
	}

	/// <summary>
	/// The argument is ignored. The content height is the sum of every item's height plus sizeAdd,
	/// summed over all values on each call.
	/// </summary>
	public void SetValues(int column)
	{
		float y = 0;
		for (var i = 0; i < logic.values.Count; ++i)
		{
			y += rectable.Size(i).y;
		}
		logic.lister.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y + logic.sizeAdd);
	}

	public void Goto(int index, bool center = false)
	{
		index = Mathf.Clamp(index, 0, logic.values.Count - 1);
		// GetY(index) is the top edge of the item. With rows 50 high and index 4, yoff is 200
		// before centering subtracts half the clip height.
		float yoff = -(center ? logic.cliper.rect.height*0.5f : 0) + GetY(index);
		// When the content below the offset is shorter than the viewport, the offset is clamped so
		// the content's bottom meets the viewport's bottom. The later check against 0 stops
		// scrolling above the top, including for content shorter than the viewport.
		if(logic.lister.rect.height - yoff < logic.cliper.rect.height)
		{
			yoff = logic.lister.rect.height - logic.cliper.rect.height;
		}
		if(yoff < 0) yoff = 0;

		Vector2 pos = logic.lister.anchoredPosition;
		pos.y = yoff;
		logic.lister.anchoredPosition = pos;
	}

	/// <summary>
	/// Sum of the heights before the index, which is that item's top offset. This makes each call
	/// cost time in proportion to the index.
	/// </summary>
	private float GetY(int index)
	{
		float yoff = 0;
		for(var i = 0; i < index; ++i)
		{
			yoff += rectable.Size(i).y;
		}
		return yoff;
	}

	/// <summary>
	/// Walks the running bottom edges. The start is the first item whose bottom passes the scroll
	/// offset, and the end is one past the first item whose bottom lies below the viewport. With
	/// rows 100 high, a scroll of 150 and a viewport of 200, the start is 1 and the end is 4.
	/// </summary>
	public RangeValue DisplayCount()
	{
		float y = 0;
		int index = -1;
		int count = -1;
		for(var i = 0; i < logic.values.Count; ++i)
		{
			y += rectable.Size(i).y;
			if(index < 0 && logic.lister.anchoredPosition.y < y)
			{
				index = i;
			}
			if(index >= 0)
			{
				if(logic.lister.anchoredPosition.y + logic.cliper.rect.height < y)
				{
					count = i + 1;
					break;
				}
			}
		}
		// Falls back to the whole list when no item reaches the scroll offset or the viewport
		// bottom is never passed.
		if(index < 0) index = 0;
		if(count < 0) count = logic.values.Count;
		
		return new RangeValue(index, count);
	}

	public void Layout(RectTransform rc, int index)
	{
		// Pins the vertical anchors to the top so that the top inset from GetY places the item.
		var vec2 = rc.anchorMin;
		vec2.y = 1;
		rc.anchorMin = vec2;
		vec2 = rc.anchorMax;
		vec2.y = 1;
		rc.anchorMax = vec2;

		var y = GetY(index);
		rc.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, y, rectable.Size(index).y);
	}
}
