/*
 * Shows an item's selected state: its "select" child is active while selected, its "norm" child
 * otherwise. The lists refresh the selectors of their items whenever the selection or the bound
 * indexes change.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiListItemSelector : MonoBehaviour, IItemSelectDisplayer
{
    public static void Refresh<TItem>(List<TItem> items, LinkedList<int> selected) where TItem : Component, IListItem
    {
        for (int i = 0; i < items.Count; ++i)
        {
            var disp = items[i].GetComponent<GuiListItemSelector>();
            if (disp != null)
                disp.Select(selected.Contains(items[i].index));
        }
    }

    public void OnInitialize(IListItem it)
    {
        Select(false);
    }

    public void OnUnInitialize()
    {
    }

    public void Select(bool flag)
    {
        var select = transform.Find("select");
        if (select != null)
            select.gameObject.SetActive(flag);
        var norm = transform.Find("norm");
        if (norm != null)
            norm.gameObject.SetActive(!flag);
    }
}
