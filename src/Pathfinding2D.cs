/*
 * Queues start and end requests on the Pathfinder2D singleton and receives each answer in SetList.
 * SetList either stores it as Path or, with JS set, sends it as an array through "GetJSPath". Move
 * advances one frame along Path per call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pathfinding2D : MonoBehaviour 
{
	public List<Vector3> Path = new List<Vector3>();
    public bool JS;

    public void FindPath(Vector3 startPosition, Vector3 endPosition)
    {
        Pathfinder2D.Instance.InsertInQueue (startPosition, endPosition, SetList);
    }

    public void FindJSPath(Vector3[] arr)
    {
        if(arr.Length > 1)
        {
            Pathfinder2D.Instance.InsertInQueue (arr[0], arr[1], SetList);
        }
    }

    public void Move()
    {
        if (Path.Count > 0)
        {
            // Moves at 30 units per second. Within 0.4 units a point counts as reached and is
            // dropped, so the next call heads for the next point.
            transform.position = Vector3.MoveTowards(transform.position, Path[0], Time.deltaTime * 30);
            if (Vector3.Distance(transform.position, Path[0]) < 0.4f)
            {
                Path.RemoveAt(0);
            }   
        }
    }

    /// <summary>
    /// Callback method for when a queued path request returns
    /// </summary>
    /// <param name="path">Path.</param>
    protected virtual void SetList(List<Vector3> path)
    {
        // A null answer leaves Path unchanged.
        if (path == null)
        {
          return;
        }
        if(!JS)
        {
            Path.Clear ();       
            Path = path;
            Path[0] = new Vector3(Path[0].x, Path[0].y, Path[0].z);
            Path[Path.Count - 1] = new Vector3(Path[Path.Count - 1].x, Path[Path.Count - 1].y, Path[Path.Count - 1].z);
        }
        else
        {
            Vector3[] pathArr = new Vector3[path.Count];
            for (int i = 0; i < path.Count; i++)
            {
                pathArr[i] = path[i];
            }
            pathArr[0] = new Vector3(pathArr[0].x, pathArr[0].y, pathArr[0].z);
            pathArr[pathArr.Length - 1] = new Vector3(pathArr[pathArr.Length - 1].x, pathArr[pathArr.Length - 1].y, pathArr[pathArr.Length - 1].z);
            gameObject.SendMessage("GetJSPath", pathArr);
        }
    }
}
