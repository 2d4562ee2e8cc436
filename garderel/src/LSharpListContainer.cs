/*
 * Script-driven item list that sets no layout and pregenerated items before the base list
 * initialises.
 */
using UnityEngine;

public class LSharpListContainer: GuiListBasic<LSharpItemPanel, LSharpItemPanel, object>
{
    public override void OnInitialize()
    {
        this.layoutType = LayoutType.None;
        this.factoryType = FactoryType.Pregen;
        base.OnInitialize();
    }
}
