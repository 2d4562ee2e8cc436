/*
 * A list item whose behaviour lives in a script: its value is stored in the owning list's values
 * at index, and selection calls go back to that list. The list must be assigned before the value
 * is read or written.
 */
using UnityEngine;
using Util.ILSharp;
using System;

public class LSharpItemPanel : ILSharpWrapper, IListItemBase<object>, IListItem
{
    public object AttachValue
    {
        get
        {
            return ListComponent.values[index];
        }
        // Writes the list's slot first, then notifies the script through SetValue; a failure in
        // the script is logged, not thrown.
        set
        {
            ListComponent.values[index] = value;
            CarefullyInvoke("SetValue", value);
        }
    }
    public int index { get; set; }
    IListBase IListItem.ListComponent
    {
        get {
            return ListComponent;
        }
        set {
            // The as cast leaves ListComponent null when the list given is not an
            // IGuiList<object>.
            ListComponent = value as IGuiList<object>;
        }
    }
    public IGuiList<object> ListComponent {get;set;}

    private IItemSelectDisplayer disp = null;
    public override void OnInitialize()
    {
        // Items of an LSharpListContainer take their script name from the container, so a
        // RegularType result of Bag becomes garderel.LSharpScript.BagItemPanel; other items use
        // their own GameObject name unchanged.
        if ((UnityEngine.Object)ListComponent && ListComponent.GetType() == typeof(LSharpListContainer))
        {
            string tn = LSharpAPIImpl.RegularType(((UnityEngine.Object)ListComponent).name);
            if(!tn.EndsWith("ItemPanel"))
            {
                tn += "ItemPanel";
            }
            OnInitialize("garderel.LSharpScript." + tn);
        }
        else
        {
            OnInitialize("garderel.LSharpScript." + this.name);
        }
    }

    public override void OnInitialize(string name)
    {
        base.OnInitialize(name);
        // An optional GuiListItemSelector on the same GameObject is initialised with this item and
        // uninitialised along with it.
        disp = GetComponent<GuiListItemSelector>();
        if (disp != null)
        {
            disp.OnInitialize(this);
        }
    }

    public override void OnUnInitialize()
    {
        if (disp != null)
        {
            disp.OnUnInitialize();
        }
        base.OnUnInitialize();
    }

    public void Select()
    {
        ListComponent.SelectIndex(index);
    }

    public void Clear()
    {
        ListComponent.ClearAllSelect();
    }

}
