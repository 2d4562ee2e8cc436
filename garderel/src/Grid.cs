/*
 * Divides a rectangular area into square cells and finds four-way shortest paths across it.
 * CreateMap allocates one Node per cell up front. InitMap marks the cells covered by BoxCollider2D
 * children as blocked. The public SearchPath converts positions to cells with Query, runs an A*
 * search over unblocked neighbours, then maps the cells back to positions. Block flags persist
 * until the next InitMap, while per-search data is reset lazily through a search id stamped on
 * each node.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

/// <summary>
/// 格子
/// </summary>
public struct Grid
{
    /// <summary>
    /// 横坐标
    /// </summary>
    public int x;

    /// <summary>
    /// 纵坐标
    /// </summary>
    public int y;

    public Grid(int _x, int _y)
    {
        x = _x;
        y = _y;
    }

    public Grid(Grid other)
    {
        x = other.x;
        y = other.y;
    }

    public override bool Equals(object obj)
    {
        return (obj is Grid) && (this == (Grid) obj);
    }

    public override int GetHashCode()
    {
        return x & y;
    }

    public static bool operator ==(Grid a, Grid b)
    {
        return (a.x == b.x) && (a.y == b.y);
    }

    public static bool operator !=(Grid a, Grid b)
    {
        return !(a == b);
    }

    public static Grid operator +(Grid a, Grid b)
    {
        return new Grid(a.x + b.x, a.y + b.y);
    }

    public static Grid operator -(Grid a, Grid b)
    {
        return new Grid(a.x - b.x, a.y - b.y);
    }

    /// <summary>
    /// Returns the Manhattan distance, the number of four-way steps between two cells ignoring
    /// obstacles; for example, (2,3) to (5,1) gives 3 + 2 = 5. Search uses it as the heuristic.
    /// </summary>
    public int EularDist(Grid other)
    {
        return Mathf.Abs(other.x - x) + Mathf.Abs(other.y - y);
    }
}

/// <summary>
/// 地图网格化
/// </summary>
public class CreateMap
{
    private enum VisitState
    {
        UNVISIT,
        OPEN,
        CLOSED,
    }

    /// <summary>
    /// Per-cell search record: curr is fixed at construction, while prev, state and costs mean
    /// something only while searchId equals the current search.
    /// </summary>
    private class Node
    {
        public Grid curr;
        public Node prev;
        public int searchId;
        public VisitState state;
        public bool block;
        public float costSoFar;
        public float estimatedCostToEnd;

        public float totalCost
        {
            get { return costSoFar + estimatedCostToEnd; }
        }

        public Node(int x, int y)
        {
            curr.x = x;
            curr.y = y;
        }

        public void Clear()
        {
            state = VisitState.UNVISIT;
            prev = null;
        }
    }

    /// <summary>
    /// Query maps position (0,0) to the cell OFFSET, and SIZE is the cell count on each axis. GRID
    /// is the cell edge length in world units.
    /// </summary>
    private Grid SIZE;
    private Grid OFFSET;
    private float GRID;
    private Node[] m_nodes;
    private BinaryStack<Node> m_opens;
    private int m_searchId;

    // 不跨对角的寻路
    private Grid[] dirs = new Grid[]
    {
        new Grid(0, 1), new Grid(0, -1),
        new Grid(1, 0), new Grid(-1, 0),
    };

    /// <summary>
    /// With the defaults, OFFSET = (ceil(24/0.25/2), ceil(48/0.25/2)) = (48, 96) and SIZE = (96,
    /// 192), so 18432 nodes are created, stored row by row at y * SIZE.x + x.
    /// </summary>
    public CreateMap(float w = 24f, float h = 48f, float grid = 0.25f)
    {
        m_opens = new BinaryStack<Node>((x, y) => x.totalCost.CompareTo(y.totalCost));
        GRID = grid;
        OFFSET = new Grid(Mathf.CeilToInt(w / GRID / 2), Mathf.CeilToInt(h / GRID / 2));
        SIZE = new Grid(OFFSET.x * 2, OFFSET.y * 2);
        m_nodes = new Node[SIZE.x * SIZE.y];
        for (int i = 0; i < m_nodes.Length; i++)
        {
            m_nodes[i] = new Node(i % SIZE.x, i / SIZE.x);
        }
    }

    /// <summary>
    /// 用构成碰撞盒的boxcollider反推出区域，标记为障碍
    /// </summary>
    /// <param name="go"></param>
    /// <param name="radius"></param>
    public void InitMap(Transform go, float radius)
    {
        // Every flag is cleared first, so each call rebuilds the obstacles from scratch.
        for (int i = 0; i < m_nodes.Length; i++)
        {
            m_nodes[i].block = false;
        }

        foreach (var col in go.GetComponentsInChildren<BoxCollider2D>())
        {
            Vector3 pos = col.transform.localToWorldMatrix.MultiplyPoint3x4(col.offset);
            // The collider size is scaled by the transform and grown by radius on each axis, so
            // half the radius is added on every side.
            Vector2 size = col.size * (Vector2) col.transform.lossyScale + Vector2.one * radius;
            // Edges are divided by GRID and rounded to cell indices. The loops below clamp the
            // range to the map and extend it by one cell on the high side of each axis.
            int minX = Mathf.RoundToInt((pos.x - size.x * 0.5f) / GRID) + OFFSET.x;
            int maxX = Mathf.RoundToInt((pos.x + size.x * 0.5f) / GRID) + OFFSET.x;

            int minY = Mathf.RoundToInt((pos.y - size.y * 0.5f) / GRID) + OFFSET.y;
            int maxY = Mathf.RoundToInt((pos.y + size.y * 0.5f) / GRID) + OFFSET.y;

            for (int x = Mathf.Max(minX, 0); x <= Mathf.Min(maxX + 1, SIZE.x - 1); x++)
            {
                for (int y = Mathf.Max(minY, 0); y <= Mathf.Min(maxY + 1, SIZE.y - 1); y++)
                {
                    m_nodes[y * SIZE.x + x].block = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Appends positions to path, which is not cleared, starting exactly at from and ending exactly
    /// at to. The end cells are replaced by the exact endpoints, so when both fall in the same cell
    /// the result is just [from, to]. Nothing is added when no path exists.
    /// </summary>
    public bool SearchPath(Vector2 from, Vector2 to, List<Vector2> path)
    {
        LinkedList<Grid> grids = new LinkedList<Grid>();

        if(SearchPath(from, to, grids))
        {
            grids.RemoveFirst();
            if (grids.Count > 0)
            {
                grids.RemoveLast();
            }

            path.Add(from);
            for (LinkedListNode<Grid> grid = grids.First; grid != null; grid = grid.Next)
            {
                Grid v = grid.Value - OFFSET;
                path.Add(new Vector2(v.x, v.y) * GRID);
            }
            path.Add(to);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 将格子转换为坐标
    /// </summary>
    public Vector2 Query(Grid grid)
    {
        // Cell (50, 96) with the defaults gives ((50-48)*0.25, 0) = (0.5, 0).
        Grid result = grid - OFFSET;
        return new Vector2(result.x, result.y) * GRID;
    }

    /// <summary>
    /// 查询坐标对应的格子
    /// </summary>
    public Grid Query(Vector2 pos)
    {
        // Rounds to the nearest cell. With GRID 0.25 and OFFSET (48, 96), position (1.1, -0.3)
        // becomes (4.4, -1.2), rounds to (4, -1) and shifts to (52, 95). Off-map cells are
        // returned as they are, and GetNode rejects them.
        Vector2 grid = pos / GRID;
        return new Grid(Mathf.RoundToInt(grid.x), Mathf.RoundToInt(grid.y)) + OFFSET;
    }

    /// <summary>
    /// 寻路
    /// </summary>
    private bool SearchPath(Vector2 from, Vector2 to, LinkedList<Grid> path)
    {
        Grid fromGrid = Query(from);
        Grid toGrid = Query(to);

        Node fromNode = GetNode(fromGrid);
        Node toNode = GetNode(toGrid);
        // An off-map endpoint or a blocked target fails at once, rather than letting Search
        // explore every reachable cell before giving up.
        if (fromNode == null || toNode == null || toNode.block)
        {
            return false;
        }

        Node endNode = Search(fromGrid, toGrid);
        if (endNode != null)
        {
            do
            {
                // Inserting at the front while following prev leaves the list ordered from the
                // start cell to the target cell, both included.
                path.AddFirst(endNode.curr);
                endNode = endNode.prev;
            } while (endNode != null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null outside the map. A node with a stale searchId is reset on first access, so a
    /// search pays only for the cells it touches instead of clearing every node.
    /// </summary>
    private Node GetNode(Grid node)
    {
        if ((node.x >= 0 && node.x < SIZE.x) && (node.y >= 0 && node.y < SIZE.y))
        {
            Node item = m_nodes[node.y * SIZE.x + node.x];
            if (item.searchId != m_searchId)
            {
                item.Clear();
                item.searchId = m_searchId;
            }
            return item;
        }
        return null;
    }

    private Node Search(Grid from, Grid to)
    {
        // A new id invalidates every node's search data at once. On overflow the id skips zero and
        // negatives, because fresh nodes start at searchId 0 and must still be reset.
        if (++m_searchId <= 0)
        {
            m_searchId = 1;
        }

        m_opens.Clear();
        var fromNode = GetNode(from);
        fromNode.state = VisitState.OPEN;
        fromNode.prev = null;
        fromNode.costSoFar = 0;
        fromNode.estimatedCostToEnd = from.EularDist(to);
        m_opens.Add(fromNode);

        while (m_opens.count > 0)
        {
            var curr = m_opens.Pop();
            curr.state = VisitState.CLOSED;
            if (curr.curr == to)
            {
                return curr;
            }

            for (int i = 0; i < dirs.Length; i++)
            {
                Grid next = curr.curr + dirs[i];

                Node nextNode = GetNode(next);
                if (nextNode != null)
                {
                    if (nextNode.block)
                    {
                        continue;
                    }

                    // Every step costs 1, the same unit as the heuristic. With these costs a
                    // closed node already holds its best cost, which is why CLOSED neighbours are
                    // skipped.
                    var newCost = curr.costSoFar + 1;
                    switch (nextNode.state)
                    {
                        case VisitState.CLOSED:
                            break;
                        case VisitState.UNVISIT:
                            {
                                nextNode.state = VisitState.OPEN;
                                nextNode.costSoFar = newCost;
                                nextNode.estimatedCostToEnd = next.EularDist(to);
                                nextNode.prev = curr;
                                m_opens.Add(nextNode);
                                break;
                            }
                        case VisitState.OPEN:
                            {
                                if (newCost < nextNode.costSoFar)
                                {
                                    // A cheaper route changes the node's key, so the node is taken
                                    // out of the heap and re-added to restore the ordering. Its
                                    // estimate to the end stays the same.
                                    int index = m_opens.Find(it => it.curr == next);
                                    m_opens.Remove(index);
                                    nextNode.costSoFar = newCost;
                                    nextNode.prev = curr;
                                    m_opens.Add(nextNode);
                                }
                                break;
                            }
                    }
                }
            }
        }
        return null;
    }
}
