/*
 * The FactoryType.Pool factory: deleted items are hidden and kept, and handed out again before any
 * new clone of the template is made.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class PoolFactory<TItem, TDef, TValue> : IPrefabFactory<TItem, TDef>
    where TItem : Component, IListItemBase<TValue>
    where TDef : Component
{
    private NewFactory<TItem, TDef, TValue> m_new;
    private Stack<TItem> m_pool = new Stack<TItem>();

    public PoolFactory(IGuiList<TValue> list)
    {
        m_new = new NewFactory<TItem, TDef, TValue>(list);
    }

    public void OnUnInitialize()
    {
        while (m_pool.Count > 0)
        {
            var item = m_pool.Pop();
            UnityHelper.CallUnInitialize(item);
            UnityHelper.DestroyGameObjectNoUnInit(item.gameObject);
        }
    }

    public void DeleteItem(TItem item)
    {
        UnityHelper.Hide(item, true);
        m_pool.Push(item);
    }

    public TItem NewItem(TDef listItem)
    {
        if (m_pool.Count == 0)
            return m_new.NewItem(listItem);
        var item = m_pool.Pop();
        UnityHelper.Show(item, true);
        return item;
    }
}
