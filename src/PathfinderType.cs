/// <summary>
/// Names the two pathfinding modes; GridBased is the default value 0.
/// </summary>
public enum PathfinderType { GridBased, WaypointBased }
