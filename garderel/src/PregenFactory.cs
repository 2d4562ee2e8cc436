/*
 * The FactoryType.Pregen factory: the items are the children already placed under the list. They
 * are initialised and added to the list's items when the factory is made; a deleted item is hidden
 * and handed out again, in child order, before any clone of the template is made.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class PregenFactory<TItem, TDef, TValue> : IPrefabFactory<TItem, TDef>
    where TItem : Component, IListItemBase<TValue>
    where TDef : Component
{
    private IGuiList<TValue> m_list;
    private NewFactory<TItem, TDef, TValue> m_new;
    private List<TItem> m_free = new List<TItem>();

    public PregenFactory(IGuiList<TValue> list, List<TItem> items)
    {
        m_list = list;
        m_new = new NewFactory<TItem, TDef, TValue>(list);
        var parent = ((Component)list).transform;
        for (int i = 0; i < parent.childCount; ++i)
        {
            var item = parent.GetChild(i).GetComponent<TItem>();
            if (item == null)
                continue;
            item.index = items.Count;
            item.ListComponent = m_list;
            UnityHelper.CallInitialize(item);
            items.Add(item);
        }
    }

    public void OnUnInitialize()
    {
    }

    public void DeleteItem(TItem item)
    {
        UnityHelper.Hide(item, true);
        UnityHelper.CallUnInitialize(item);
        m_free.Add(item);
    }

    public TItem NewItem(TDef listItem)
    {
        if (m_free.Count == 0)
            return m_new.NewItem(listItem);
        var item = m_free[m_free.Count - 1];
        m_free.RemoveAt(m_free.Count - 1);
        item.ListComponent = m_list;
        UnityHelper.CallInitialize(item);
        UnityHelper.Show(item, true);
        return item;
    }
}
