using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Searches the queued path requests over the scene's WaypointNodes; a request served clears
/// LastPathFind. A node is passed through when it is walkable and nothing stands on it; the end
/// node is always accepted. A portal's switch node counts as one of its neighbours, and a step onto
/// a node costs 1 plus the node's cost. The path lists the nodes after the start node up to the end
/// node, then the exact end position; null when there is none. With portals no distance bounds the
/// cost left, so the search orders its open nodes by the cost so far alone.
/// </summary>
public class WaypointPathfinder : PathQueue
{
    public static WaypointPathfinder Instance;

    public bool swichTar;
    public bool deleteTar;
    public bool LastPathFind;
    public float currentCost;
    public Sprite[] nodeSprts;
    public GameObject nonCounter;

    WaypointNode lastStart;

    void Awake()
    {
        Instance = this;
    }

    protected override List<Vector3> FindPath(Vector3 startPos, Vector3 endPos)
    {
        LastPathFind = false;
        WaypointNode[] nodes = FindObjectsOfType<WaypointNode>();
        WaypointNode start = Nearest(nodes, startPos);
        WaypointNode end = Nearest(nodes, endPos);
        lastStart = start;
        if (start == null || end == null) return null;

        var open = new List<WaypointListNode>();
        var seen = new Dictionary<WaypointNode, WaypointListNode>();
        var first = new WaypointListNode(start.position, start.ID, null, Neighbours(start)) { active = true };
        seen[start] = first;
        open.Add(first);
        var nodeOf = new Dictionary<WaypointListNode, WaypointNode> { { first, start } };

        while (open.Count > 0)
        {
            WaypointListNode current = open[0];
            foreach (WaypointListNode n in open) if (n.F < current.F) current = n;
            open.Remove(current);
            current.active = false;
            WaypointNode node = nodeOf[current];
            if (node == end) return Route(current, nodeOf, endPos);

            foreach (WaypointNode next in current.neighbors)
            {
                if (next == null || (next != end && (!next.walkable || next.onEnem))) continue;
                float g = current.G + 1 + next.cost;
                WaypointListNode known;
                if (seen.TryGetValue(next, out known))
                {
                    if (!known.active || g >= known.G) continue;
                    known.G = g; known.F = g; known.parent = current;
                    continue;
                }
                known = new WaypointListNode(next.position, next.ID, current, Neighbours(next), g, g) { active = true };
                seen[next] = known;
                nodeOf[known] = next;
                open.Add(known);
            }
        }
        return null;
    }

    static List<WaypointNode> Neighbours(WaypointNode node)
    {
        var list = new List<WaypointNode>(node.neighbors);
        if (node.tpPortal && node.swchNode != null) list.Add(node.swchNode);
        return list;
    }

    static WaypointNode Nearest(WaypointNode[] nodes, Vector3 pos)
    {
        WaypointNode best = null;
        foreach (WaypointNode n in nodes)
            if (best == null || Vector3.Distance(n.position, pos) < Vector3.Distance(best.position, pos)) best = n;
        return best;
    }

    List<Vector3> Route(WaypointListNode last, Dictionary<WaypointListNode, WaypointNode> nodeOf, Vector3 endPos)
    {
        var path = new List<Vector3> { endPos };
        currentCost = 0;
        for (WaypointListNode n = last; n.parent != null; n = n.parent)
        {
            path.Insert(0, n.position);
            currentCost += nodeOf[n].cost;
        }
        return path;
    }

    public void FlipS()
    {
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Passes the turn at the node the last served request started from, then shows its moves.
    /// </summary>
    public void NodePass()
    {
        lastStart.NodeBlockPass();
        lastStart.TriaMoveablesIn(true);
    }
}
