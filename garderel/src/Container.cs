/// <summary>
/// 子项一字排列的容器
/// </summary>
/// <typeparam name="TItem"></typeparam>
/// <typeparam name="TItemDef"></typeparam>
/// <typeparam name="TValue"></typeparam>
public class ListContainer<TItem, TItemDef, TValue>
    : GuiListBasic<TItem, TItemDef, TValue> where TItem : BehaviorWrapper, IListItemBase<TValue> where TItemDef : UnityEngine.Component
{
    /// <summary>
    /// Sets the layout and factory choices before the base initializer runs, so they are already in
    /// place when it does; items get no automatic arrangement and come from the pregenerated
    /// factory.
    /// </summary>
    public override void OnInitialize()
    {
        this.layoutType = global::LayoutType.None;
        this.factoryType = global::FactoryType.Pregen;
        base.OnInitialize();
    }
}

public class ListRandom<TItem, TItemDef, TValue>
    : GuiListBasic<TItem, TItemDef, TValue> where TItem : BehaviorWrapper, IListItemBase<TValue> where TItemDef : UnityEngine.Component
{
    /// <summary>
    /// Same as ListContainer, except that items come from the pool factory.
    /// </summary>
    public override void OnInitialize()
    {
        this.layoutType = global::LayoutType.None;
        this.factoryType = global::FactoryType.Pool;
        base.OnInitialize();
    }
}
