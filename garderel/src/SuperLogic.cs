/*
 * The logic of a virtualised list: the cell size is the template's, the display strategy is picked
 * by the list's layout (Hori lays out columns, any other layout a vertical stack with every row the
 * cell's height), and only the items of the visible range exist. Item k of listItems shows value
 * first + k; an item is placed and bound again when its index changes, or on every refresh that is
 * not only a move of the content.
 */
using UnityEngine;

public class SuperLogic<TItem, TItemDef, TValue> : ISuperLogic<TItem, TValue>, IListRectable
    where TItem : BehaviorWrapper, IListItemBase<TValue>
    where TItemDef : Component
{
    private GuiBasicListSuper<TItem, TItemDef, TValue> m_list;
    private NewFactory<TItem, TItemDef, TValue> m_factory;

    public SuperLogic(GuiBasicListSuper<TItem, TItemDef, TValue> list)
    {
        m_list = list;
        m_factory = new NewFactory<TItem, TItemDef, TValue>(list);
        _Init(list.transform as RectTransform, list.clipWindow);
        values = new TValue[0];
        if (list.layout == LayoutType.Hori)
        {
            new HoriontalSuperDisplayImpl<TItem, TValue>().Attach(this, list.autoInterval);
        }
        else
        {
            var vert = new CVerticalSuperDisplayImpl<TItem, TValue>();
            vert.Attach(this, list.autoInterval);
            vert.Attach(this);
        }
    }

    public override Vector2 size
    {
        get { return ((RectTransform)m_list.listItem.transform).rect.size; }
    }

    public Vector2 Size(int index)
    {
        return size;
    }

    public override void UpdateDisplayItem(bool transformChanged = false)
    {
        var range = impl.DisplayCount();
        int n = range.max - range.current;
        while (m_listItems.Count > n)
        {
            m_factory.DeleteItem(m_listItems[m_listItems.Count - 1]);
            m_listItems.RemoveAt(m_listItems.Count - 1);
        }
        while (m_listItems.Count < n)
        {
            var item = m_factory.NewItem(m_list.listItem);
            item.index = -1;
            m_listItems.Add(item);
        }
        for (int k = 0; k < n; ++k)
        {
            var item = m_listItems[k];
            if (transformChanged && item.index == range.current + k)
                continue;
            item.index = range.current + k;
            impl.Layout((RectTransform)item.transform, item.index);
            item.AttachValue = values[item.index];
        }
        GuiListItemSelector.Refresh(m_listItems, m_list.itemSelected);
    }
}
