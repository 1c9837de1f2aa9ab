using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queued path requests of a path finder, served one a frame by its search.
/// </summary>
public abstract class PathQueue : MonoBehaviour
{
    readonly List<QueuePath> queue = new List<QueuePath>();

    public void InsertInQueue(Vector3 startPos, Vector3 endPos, Action<List<Vector3>> listMethod)
    {
        queue.Add(new QueuePath(startPos, endPos, listMethod));
    }

    void Update()
    {
        if (queue.Count > 0)
        {
            QueuePath q = queue[0];
            queue.RemoveAt(0);
            q.storeRef(FindPath(q.startPos, q.endPos));
        }
    }

    protected abstract List<Vector3> FindPath(Vector3 startPos, Vector3 endPos);
}
