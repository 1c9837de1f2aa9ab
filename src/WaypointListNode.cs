/*
 * Node record for a waypoint path search: position, ID, a parent link, neighbours and the cost
 * fields F, G and H. C is not set by either constructor, and sortedIndex starts at -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointListNode {
    public UnityEngine.Vector3 position;
    public int ID;
    public bool active;
    public WaypointListNode parent;
    public float F;
    public float H;
    public float G;
    public float C;
    public List<WaypointNode> neighbors;
    public int sortedIndex = -1;

    public WaypointListNode() {
    }

    /// <summary>
    /// Parent and neighbours default to null, and the costs to 0.
    /// </summary>
    public WaypointListNode(Vector3 p, int id, WaypointListNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0) {
        this.position = p;
        this.ID = id;
        this.parent = wpParent;
        this.neighbors = n;
        this.F = f;
        this.G = g;
        this.H = h;
    }

    void Start () {
		
	}
}
