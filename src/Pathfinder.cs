using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid path finder in the X-Y plane between the map corners, one cell a Tilesize. A cell is
/// blocked where a collider of an object with one of the disallowed tags lies. The path is the cell
/// centres after the start's cell up to the end's, then the exact end position, as the waypoint
/// path finder gives it; null when there is none.
/// </summary>
public class Pathfinder : PathQueue
{
    public static Pathfinder Instance;

    public Vector2 MapStartPosition;
    public Vector2 MapEndPosition;
    public float Tilesize = 1;
    public List<string> DisallowedTags = new List<string>();

    protected virtual void Awake()
    {
        Instance = this;
    }

    int Columns { get { return Mathf.FloorToInt((MapEndPosition.x - MapStartPosition.x) / Tilesize) + 1; } }
    int Rows { get { return Mathf.FloorToInt((MapEndPosition.y - MapStartPosition.y) / Tilesize) + 1; } }

    Vector3 Centre(int x, int y)
    {
        return new Vector3(MapStartPosition.x + x * Tilesize, MapStartPosition.y + y * Tilesize, 0);
    }

    bool Blocked(int x, int y)
    {
        Vector3 c = Centre(x, y);
        foreach (Collider col in Physics.OverlapBox(c, new Vector3(Tilesize * 0.45f, Tilesize * 0.45f, 1000)))
            if (DisallowedTags.Contains(col.gameObject.tag)) return true;
        return false;
    }

    protected override List<Vector3> FindPath(Vector3 startPos, Vector3 endPos)
    {
        int sx = Mathf.RoundToInt((startPos.x - MapStartPosition.x) / Tilesize), sy = Mathf.RoundToInt((startPos.y - MapStartPosition.y) / Tilesize);
        int ex = Mathf.RoundToInt((endPos.x - MapStartPosition.x) / Tilesize), ey = Mathf.RoundToInt((endPos.y - MapStartPosition.y) / Tilesize);
        int w = Columns, h = Rows;
        if (sx < 0 || sy < 0 || ex < 0 || ey < 0 || sx >= w || ex >= w || sy >= h || ey >= h || Blocked(ex, ey)) return null;

        var g = new float[w, h];
        var from = new int[w, h];
        var closed = new bool[w, h];
        for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) { g[x, y] = float.MaxValue; from[x, y] = -1; }
        g[sx, sy] = 0;
        var open = new List<int> { sx + sy * w };
        int[] dx = { 1, -1, 0, 0 }, dy = { 0, 0, 1, -1 };
        while (open.Count > 0)
        {
            int best = open[0];
            foreach (int c in open)
                if (g[c % w, c / w] + Math.Abs(c % w - ex) + Math.Abs(c / w - ey) < g[best % w, best / w] + Math.Abs(best % w - ex) + Math.Abs(best / w - ey)) best = c;
            open.Remove(best);
            int bx = best % w, by = best / w;
            if (bx == ex && by == ey)
            {
                var path = new List<Vector3>();
                for (int c = best; from[c % w, c / w] != -1; c = from[c % w, c / w]) path.Insert(0, Centre(c % w, c / w));
                path.Add(endPos);
                return path;
            }
            closed[bx, by] = true;
            for (int i = 0; i < 4; i++)
            {
                int nx = bx + dx[i], ny = by + dy[i];
                if (nx < 0 || ny < 0 || nx >= w || ny >= h || closed[nx, ny] || g[bx, by] + 1 >= g[nx, ny] || Blocked(nx, ny)) continue;
                if (g[nx, ny] == float.MaxValue) open.Add(nx + ny * w);
                g[nx, ny] = g[bx, by] + 1;
                from[nx, ny] = best;
            }
        }
        return null;
    }
}
