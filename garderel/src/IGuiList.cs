/*
 * The list contract given to items: the values they are bound to and the selection calls.
 */
using System.Collections.Generic;

public interface IGuiList<TValue> : IListBase
{
    IList<TValue> values { get; }
    void SelectIndex(int index);
    void ClearAllSelect();
}
