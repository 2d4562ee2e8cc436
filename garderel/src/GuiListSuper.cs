/*
 * The virtualised list that scrolls freely; Goto scrolls the content so that the item at index
 * starts the window.
 */
using UnityEngine;

public class GuiListSuper<TItem, TItemDef, TValue> : GuiBasicListSuper<TItem, TItemDef, TValue>
    where TItem : BehaviorWrapper, IListItemBase<TValue>
    where TItemDef : Component
{
    public void Goto(int index)
    {
        logic.Goto(index, false);
    }
}
