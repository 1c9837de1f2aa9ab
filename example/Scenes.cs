// The example host's scenes: it builds each scene's objects as the scene would, with blank
// placeholder sprites and clips, and wires each button to the method the scene names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Build(string name)
    {
        if (name == "Path2D") Path2D();
        else if (IsLevel(name)) Level(name);
        else if (name == "HomeHN") HomeHN();
        else if (name == "Home") Home();
        else if (name == "Lvls") Lvls();
        else Console.WriteLine("no scene named " + name);
    }

    public static GameObject Obj(string name, Vector3 position, Transform parent = null, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.parent = parent;
        g.transform.position = position;
        return g;
    }

    public static BoxCollider Box(GameObject g, Vector3 size, string tag = null)
    {
        if (tag != null) g.tag = tag;
        var c = g.AddComponent<BoxCollider>();
        c.size = size;
        return c;
    }

    /// <summary>
    /// A board node at hex position (x, y): the node with its collider, its hex tile (child 0, the
    /// parent of a target, a counter or a double sign) and its base tile (child 1).
    /// </summary>
    public static WaypointNode Node(int id, Vector3 position, GameManager manager)
    {
        var g = Obj("Node" + id, position);
        Box(g, new Vector3(0.8f, 0.8f, 4), "Waypoint");
        Obj("Hex" + id, position, g.transform).AddComponent<SpriteRenderer>();
        Obj("Base" + id, position, g.transform).AddComponent<SpriteRenderer>();
        var n = g.AddComponent<WaypointNode>();
        n.ID = id;
        n.position = position;
        n.manager = manager;
        n.neighbors = new List<WaypointNode>();
        return n;
    }

    /// <summary>Joins nodes one unit apart as neighbours.</summary>
    public static void Link(IList<WaypointNode> nodes)
    {
        foreach (WaypointNode a in nodes)
            foreach (WaypointNode b in nodes)
                if (a != b && Vector3.Distance(a.position, b.position) < 1.01f) a.neighbors.Add(b);
    }

    public static WaypointPathfinder Finder(bool swichTar)
    {
        var g = Obj("WaypointPathfinder", Vector3.zero);
        g.AddComponent<AudioSource>();
        var f = g.AddComponent<WaypointPathfinder>();
        f.swichTar = swichTar;
        f.nodeSprts = new[] { new Sprite("highlighted"), new Sprite("plain") };
        f.nonCounter = Engine.Prefab(Obj("NonCounter", Vector3.zero));
        f.nonCounter.AddComponent<SpriteRenderer>();
        return f;
    }

    /// <summary>The 2D path finder's scene: a 10 by 10 grid, a mover at (0, 0) and a wall of obstacles.</summary>
    static void Path2D()
    {
        var finder = Obj("Pathfinder", Vector3.zero).AddComponent<Pathfinder2D>();
        finder.MapStartPosition = new Vector2(0, 0);
        finder.MapEndPosition = new Vector2(9, 9);
        finder.Tilesize = 1;
        finder.DisallowedTags.Add("Obstacle");
        for (int y = 0; y < 8; y++) Box(Obj("Obstacle" + y, new Vector3(4, y, 0)), new Vector3(1, 1, 1), "Obstacle");
        Obj("Mover", Vector3.zero).AddComponent<Pathfinding2D>();
        var js = Obj("JSMover", new Vector3(0, 9, 0));
        js.AddComponent<Pathfinding2D>().JS = true;
        js.AddComponent<PathOwner>();
    }
}

/// <summary>The host's stand-in for the script that owns a JS path: it keeps and prints the path it is sent.</summary>
public class PathOwner : MonoBehaviour
{
    public Vector3[] jsPath;

    void GetJSPath(Vector3[] path)
    {
        jsPath = path;
        Debug.Log("js path: " + string.Join(" ", path.Select(p => p.ToString())));
    }
}
