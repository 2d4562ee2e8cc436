/*
 * Tree node holding a value, expanded and selected flags, and its children.
 */
using System.Collections.Generic;
public class NodeData<TValue>
{
    public TValue value;
    public bool expand;
    public bool select;
    public List<NodeData<TValue>> children = new List<NodeData<TValue>>();
}
