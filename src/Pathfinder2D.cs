/// <summary>
/// The grid path finder that Pathfinding2D asks; the search is Pathfinder's.
/// </summary>
public class Pathfinder2D : Pathfinder
{
    public new static Pathfinder2D Instance;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
