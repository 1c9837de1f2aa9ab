/*
 * While sss is ticked, re-parents every hexblock each frame under the waypoint whose ID equals its
 * entry in hids.
 */
using UnityEngine;

public class parenter : MonoBehaviour {

    public hexblock[] hexs;
    public WaypointNode[] wns;

    public int[] wids;
    public int[] hids;

    public bool sss;
	
	// Update is called once per frame
	void Update () {
        if (sss)
        {
            Go();
        }
	}

    void Go()
    {
        Debug.Log("gooo");
        // wids needs at least as many slots as wns, and hids at least as many as hexs.
        for (int i = 0; i < wns.Length; i++)
        {
            wids[i] = wns[i].ID;
        }

        for(int i =0;i<hexs.Length;i++)
        {
            for (int k = 0; k < wns.Length; k++)
            {
                // If several waypoints share an ID, the last one in wns becomes the parent.
                if(hids[i] == wids[k])
                {
                    hexs[i].transform.parent = wns[k].gameObject.transform;
                }
            }
        }
    }
}
