/*
 * A list of one item per value. Items come from the factory that factoryType names (None clones
 * listItem, Pool reuses hidden clones, Pregen adopts the children already under the list) and are
 * arranged by the layout that layoutType names. The list's lifecycle is passed on to its items.
 * Selecting an index keeps it alone in itemSelected and fires selectListener.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class GuiListBasic<TItem, TItemDef, TValue> : BehaviorWrapper, IGuiList<TValue>
    where TItem : BehaviorWrapper, IListItemBase<TValue>
    where TItemDef : Component
{
    public LayoutType layoutType;
    public FactoryType factoryType;
    public TItemDef listItem;
    public LinkedList<int> itemSelected = new LinkedList<int>();
    public ParamActions selectListener = new ParamActions();

    private IPrefabFactory<TItem, TItemDef> m_factory;
    private ILayout m_layout;
    private List<TItem> m_listItems = new List<TItem>();

    public IList<TValue> values { get; private set; }

    public List<TItem> listItems { get { return m_listItems; } }

    public int count { get { return m_listItems.Count; } }

    public override void OnInitialize()
    {
        base.OnInitialize();
        // A layoutType outside these five cases leaves m_layout null, and SetValues then leaves
        // the items where they are.
        switch (layoutType)
        {
            case LayoutType.Vert: m_layout = new VerticalLayout(true); break;
            case LayoutType.VertBottom2Top: m_layout = new VerticalLayout(false); break;
            case LayoutType.Hori: m_layout = new HorizontalLayout(true); break;
            case LayoutType.HoriRight2Left: m_layout = new HorizontalLayout(false); break;
            case LayoutType.Grid: m_layout = new TableLayout(); break;
        }
        switch (factoryType)
        {
            case FactoryType.Pool: m_factory = new PoolFactory<TItem, TItemDef, TValue>(this); break;
            // Pregen is the only factory handed m_listItems itself rather than just the list.
            case FactoryType.Pregen: m_factory = new PregenFactory<TItem, TItemDef, TValue>(this, m_listItems); break;
            default: m_factory = new NewFactory<TItem, TItemDef, TValue>(this); break;
        }
    }

    public override void OnUnInitialize()
    {
        // Items are uninitialised first, then the factory, then the base, which stops the list's
        // coroutines.
        for (int i = 0; i < m_listItems.Count; ++i)
            m_listItems[i].CallUnInitialize();
        m_factory.OnUnInitialize();
        base.OnUnInitialize();
    }

    public override void OnShow()
    {
        base.OnShow();
        for (int i = 0; i < m_listItems.Count; ++i)
            m_listItems[i].CallOnShow();
    }

    public override void OnHide()
    {
        for (int i = 0; i < m_listItems.Count; ++i)
            m_listItems[i].CallOnHide();
        base.OnHide();
    }

    /// <summary>
    /// values must not be null, since its Count is read at once. Items are matched to values by
    /// position: with 5 items and 3 values the last two go back to the factory, and items 0..2 get
    /// index 0..2 and values 0..2.
    /// </summary>
    public void SetValues(IList<TValue> values)
    {
        this.values = values;
        // Removing from the end keeps the remaining items in their order.
        while (m_listItems.Count > values.Count)
        {
            m_factory.DeleteItem(m_listItems[m_listItems.Count - 1]);
            m_listItems.RemoveAt(m_listItems.Count - 1);
        }
        while (m_listItems.Count < values.Count)
            m_listItems.Add(m_factory.NewItem(listItem));
        // Every item is rebound, not only new ones, because the value at a position may have
        // changed.
        for (int i = 0; i < m_listItems.Count; ++i)
        {
            m_listItems[i].index = i;
            m_listItems[i].AttachValue = values[i];
        }
        // The layout gets a new IListItem list built from the items on each call.
        if (m_layout != null)
            m_layout.OnLayout(transform as RectTransform, m_listItems.ConvertAll<IListItem>(it => it));
        // itemSelected is kept across SetValues, so a selected index past the new count simply
        // matches no item.
        GuiListItemSelector.Refresh(m_listItems, itemSelected);
    }

    public void SelectIndex(int index)
    {
        // Clearing first keeps at most one index selected.
        itemSelected.Clear();
        itemSelected.AddLast(index);
        GuiListItemSelector.Refresh(m_listItems, itemSelected);
        selectListener.Fire();
    }

    public void ClearAllSelect()
    {
        itemSelected.Clear();
        GuiListItemSelector.Refresh(m_listItems, itemSelected);
        selectListener.Fire();
    }
}
