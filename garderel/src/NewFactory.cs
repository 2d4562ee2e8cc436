/*
 * Builds list item views by cloning a template object, activating the clone and making sure it has
 * the item component. Each new item is linked to the owning list, then initialized and shown under
 * the list's transform. DeleteItem reverses this by hiding the item, uninitializing it and
 * destroying it.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

public class NewFactory<TItem, TDef, TValue> : IPrefabFactory<TItem, TDef>
    where TItem : UnityEngine.Component, IListItemBase<TValue>
    where TDef : UnityEngine.Component
{
    private IGuiList<TValue> m_list;

    public NewFactory(IGuiList<TValue> list)
    {
        m_list = list;
    }

    public void OnUnInitialize()
    {
    }

    // 删除该条目
    public void DeleteItem(TItem item)
    {
        UnityHelper.Hide(item, true);
        UnityHelper.CallUnInitialize(item);
        UnityHelper.DestroyGameObjectNoUnInit(item.gameObject);
    }

    public TItem NewItem(TDef listItem)
    {
        GameObject obj = GameObject.Instantiate(listItem.gameObject);
        // Keeps the template's name instead of the clone suffix that Unity appends.
        obj.name = listItem.name;

        if (!obj.gameObject.activeSelf)
            obj.gameObject.SetActive(true);

        TItem control = obj.GetComponent<TItem>();
        if (control == null)
            control = obj.AddComponent<TItem>();

        // Set before initialization, so the item already knows its list when it initializes.
        control.ListComponent = m_list;

        UnityHelper.CallInitialize(control);
        UnityHelper.Show(control, ((Component)m_list).transform, true, true);
        return control;
    }
}
