/*
 * Base for list controllers. It holds the content and clip RectTransforms, the value list and the
 * live item components, and hands all geometry to the ISuperDisplayImpl in impl. A display
 * strategy's Attach sets impl, so that must happen before SetValues, KeepValues, Goto, row or
 * column are used. Subclasses call _Init, supply the cell size and rebuild the visible items in
 * UpdateDisplayItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Util;
using UnityEngine;

public abstract class ISuperLogic<TItem, TValue> where TItem : Component, IListItemBase<TValue>
{
	internal ISuperDisplayImpl<TItem, TValue> impl;

	public RectTransform lister { get; protected set; }

	public RectTransform cliper { get; protected set; }

	public float sizeAdd { get; set; } 

	public abstract Vector2 size { get;  }

	public IList<TValue> values { get; protected set; }

	public List<TItem> listItems { get { return m_listItems; } }

	public int column { get { return impl.column; } }

	public int row { get { return impl.row; } }

	protected void _Init(RectTransform lister, RectTransform cliper, float sizeAdd = 0)
	{
		this.lister = lister;
		this.cliper   = cliper;
		this.sizeAdd = sizeAdd;
	}

	public void OnUnInitialize()
	{
		for (var i = 0; i < m_listItems.Count; ++i)
		{
			m_listItems[i].CallUnInitialize();
		}
	}

	public void OnShow()
	{
		for (var i = 0; i < m_listItems.Count; ++i)
		{
			m_listItems[i].CallOnShow();
		}
	}

	public void OnHide()
	{
		for (var i = 0; i < m_listItems.Count; ++i)
		{
			m_listItems[i].CallOnHide();
		}
	}

	internal void SetValues(IList<TValue> values, int column)
	{
		this.values = values;
		impl.SetValues(column);
		UpdateDisplayItem();
	}
	/// <summary>
	/// Unlike SetValues, this resizes the content only when impl.isCustom is true, then redraws.
	/// </summary>
	internal void KeepValues(IList<TValue> values, int column)
	{
		this.values = values;
		if(impl.isCustom) impl.SetValues(column);
		UpdateDisplayItem();
	}
	/// <summary>
	/// Replaces the first value that the comparer reports as equal and pushes it to the on-screen
	/// item with that index, if any. It stops after one match and does nothing while values is
	/// unset.
	/// </summary>
	public void UpdateValue(Comparison<TValue> comparer, TValue value)
	{
		if (values == null) return;
		for (int i = 0; i < values.Count; ++i)
		{
			if (comparer(values[i], value) == 0)
			{
				values[i] = value;
				var item = m_listItems.Find(it => it.index == i);
				if (item != null)
				{
					item.AttachValue = value;
				}
				break;
			}
		}
	}

	public abstract void UpdateDisplayItem(bool transformChanged = false);

	protected List<TItem> m_listItems = new List<TItem>();

	public void Goto(int index, bool center)
	{
		impl.Goto(index, center);
	}
}
