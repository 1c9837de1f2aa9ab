/*
 * Tests the waypoint path finder on a five-node row and the 2D grid finder on the Path2D scene.
 * Row resets the shared Engine, creates the finder, links the nodes and runs a frame. Search
 * queues a request whose callback stores the path in result, then runs one frame so the queue is
 * served. Parallel runs are disabled because every test drives the same static Engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PathTests
{
    /// <summary>
    /// Written by the Search callback; a failed search leaves it null.
    /// </summary>
    List<Vector3> result;
    readonly List<WaypointNode> nodes = new List<WaypointNode>();

    /// <summary>A row of five nodes 0..4, one unit apart, with the path finder.</summary>
    WaypointPathfinder Row()
    {
        Engine.Reset();
        WaypointPathfinder finder = Scenes.Finder(false);
        for (int i = 0; i < 5; i++) nodes.Add(Scenes.Node(i, new Vector3(i, 0, 0), null));
        Scenes.Link(nodes);
        Engine.Frame();
        return finder;
    }

    List<Vector3> Search(WaypointPathfinder finder, int from, int to)
    {
        // The end point is 0.1 past the target node, so the final x (3.1 for node 3) tells the end
        // position apart from the node itself.
        finder.InsertInQueue(nodes[from].position, nodes[to].position + new Vector3(0.1f, 0, 0), p => result = p);
        Engine.Frame();
        return result;
    }

    [Fact]
    public void WaypointSearchListsTheNodesAfterTheStartThenTheEndPosition()
    {
        WaypointPathfinder finder = Row();
        // From node 0 to node 3 the path is nodes 1, 2 and 3 and then the end position; the start
        // node is left out.
        Assert.Equal(new[] { 1f, 2f, 3f, 3.1f }, Search(finder, 0, 3).Select(p => p.x));
    }

    [Fact]
    public void OccupiedOrBlockedNodesStopTheSearchButTheEndNodeIsAccepted()
    {
        WaypointPathfinder finder = Row();
        // An enemy on node 3 still allows ending there but blocks passing through to node 4, and
        // an unwalkable node blocks the same way.
        nodes[3].onEnem = true;
        Assert.NotNull(Search(finder, 0, 3));
        Assert.Null(Search(finder, 0, 4));
        nodes[3].onEnem = false;
        nodes[2].walkable = false;
        Assert.Null(Search(finder, 0, 4));
    }

    [Fact]
    public void PortalLeadsToItsSwitchNode()
    {
        WaypointPathfinder finder = Row();
        nodes[2].walkable = false;
        nodes[1].tpPortal = true;
        nodes[1].swchNode = nodes[4];
        // With node 2 blocked, the portal on node 1 jumps to node 4, and the path walks back to
        // node 3: x = 1, 4, 3, 3.1.
        Assert.Equal(new[] { 1f, 4f, 3f, 3.1f }, Search(finder, 0, 3).Select(p => p.x));
    }

    [Fact]
    public void StepsCostOnePlusTheNodeCostAndThePathCostIsReported()
    {
        WaypointPathfinder finder = Row();
        WaypointNode side = Scenes.Node(5, new Vector3(1, 0.5f, 0), null);
        side.neighbors.AddRange(new[] { nodes[0], nodes[2] });
        nodes[0].neighbors.Add(side);
        nodes[2].neighbors.Add(side);
        Engine.Frame();
        nodes[1].cost = 0.5f;
        side.cost = 0.2f;
        // Through node 1 the steps cost 1.5 and through the side node 1.2, so the side route (y
        // 0.5) wins and currentCost reports 0.2; at side cost 0.6 node 1 wins (1.5 against 1.6)
        // and reports 0.5.
        Assert.Equal(0.5f, Search(finder, 0, 2)[0].y);
        Assert.Equal(0.2f, finder.currentCost, 3);
        side.cost = 0.6f;
        Assert.Equal(0f, Search(finder, 0, 2)[0].y);
        Assert.Equal(0.5f, finder.currentCost, 3);
    }

    [Fact]
    public void QueuedRequestsAreServedOneAFrameInOrder()
    {
        WaypointPathfinder finder = Row();
        var served = new List<int>();
        // Only one queued request is served per frame, and serving it clears LastPathFind.
        finder.LastPathFind = true;
        finder.InsertInQueue(nodes[0].position, nodes[1].position, p => served.Add(1));
        finder.InsertInQueue(nodes[0].position, nodes[2].position, p => served.Add(2));
        Engine.Frame();
        Assert.Equal(new[] { 1 }, served);
        Assert.False(finder.LastPathFind);
        Engine.Frame();
        Assert.Equal(new[] { 1, 2 }, served);
    }

    [Fact]
    public void MoverWalksAroundTheWallOfThe2DScene()
    {
        Host.Start("Path2D");
        Host.Command(new[] { "goto", "Mover", "8", "0" });
        GameObject mover = Engine.Find("Mover");
        Assert.Equal(new Vector3(8, 0, 0), mover.transform.position);
        Host.Command(new[] { "goto", "JSMover", "9", "9" });
        // The goto command runs the mover's path, and the script-side path to (9, 9) holds 10
        // points.
        Assert.Equal(10, Engine.Find("JSMover").GetComponent<PathOwner>().jsPath.Length);
    }

    [Fact]
    public void GridSearchAvoidsBlockedCellsAndFailsWhenWalledIn()
    {
        Host.Start("Path2D");
        List<Vector3> path = null;
        Pathfinder2D.Instance.InsertInQueue(Vector3.zero, new Vector3(8, 0, 0), p => path = p);
        Engine.Frame();
        // The wall at x = 4 stops below y = 8, so the path goes round it: three legs of 8 plus one
        // point.
        Assert.DoesNotContain(path, p => p.x == 4 && p.y < 8);
        Assert.Equal(8 + 8 + 8 + 1, path.Count);
        // Capping cells (4, 8) and (4, 9) closes the gap, so the callback receives null.
        Scenes.Box(Scenes.Obj("Cap", new Vector3(4, 8, 0)), Vector3.one, "Obstacle");
        Scenes.Box(Scenes.Obj("Cap2", new Vector3(4, 9, 0)), Vector3.one, "Obstacle");
        path = new List<Vector3>();
        Pathfinder2D.Instance.InsertInQueue(Vector3.zero, new Vector3(8, 0, 0), p => path = p);
        Engine.Frame();
        Assert.Null(path);
    }
}
