/*
 * A virtualised list: the list's own rect is the content of a scroll clip whose rect (the list's
 * parent) is the window. The logic creates items only for the values in view and refreshes them
 * whenever the content moves. displayRow is the number of rows of a Hori list (0 fits them to the
 * window). Selection works as in GuiListBasic.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class GuiBasicListSuper<TItem, TItemDef, TValue> : BehaviorWrapper, IGuiList<TValue>
    where TItem : BehaviorWrapper, IListItemBase<TValue>
    where TItemDef : Component
{
    public TItemDef listItem;
    public LayoutType layout;
    public AlignSuper autoInterval;
    public int displayRow;
    public int displayColumn;
    public ParamActions transformChanged = new ParamActions();
    public LinkedList<int> itemSelected = new LinkedList<int>();
    public ParamActions selectListener = new ParamActions();

    protected RectTransform m_cachedRc;

    public RectTransform clipWindow { get; private set; }

    public ISuperLogic<TItem, TValue> logic { get; private set; }

    public IList<TValue> values { get { return logic.values; } }

    public List<TItem> listItems { get { return logic.listItems; } }

    public int count { get { return logic.listItems.Count; } }

    public override void OnInitialize()
    {
        base.OnInitialize();
        m_cachedRc = transform as RectTransform;
        clipWindow = transform.parent as RectTransform;
        logic = new SuperLogic<TItem, TItemDef, TValue>(this);
    }

    public override void OnUnInitialize()
    {
        logic.OnUnInitialize();
        base.OnUnInitialize();
    }

    public override void OnShow()
    {
        base.OnShow();
        logic.OnShow();
    }

    public override void OnHide()
    {
        logic.OnHide();
        base.OnHide();
    }

    public virtual void SetValues(IList<TValue> values)
    {
        logic.SetValues(values, layout == LayoutType.Hori ? displayRow : displayColumn);
    }

    void LateUpdate()
    {
        if (logic != null && transform.hasChanged)
        {
            transform.hasChanged = false;
            logic.UpdateDisplayItem(true);
            transformChanged.Fire();
        }
    }

    public void SelectIndex(int index)
    {
        itemSelected.Clear();
        itemSelected.AddLast(index);
        GuiListItemSelector.Refresh(listItems, itemSelected);
        selectListener.Fire();
    }

    public void ClearAllSelect()
    {
        itemSelected.Clear();
        GuiListItemSelector.Refresh(listItems, itemSelected);
        selectListener.Fire();
    }
}
