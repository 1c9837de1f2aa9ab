/*
 * Moves a patrolling enemy one waypoint per turn along pathNodes. It turns back at blocked nodes
 * or loops, and it records each turn so the turn can be undone. PatrolMove picks the next index
 * and direction, recolours nodes and starts MoveTo. MoveTo rotates the patrol if needed, shrinks
 * it, jumps it to the node, calls gmm, grows it back and handles the path ends. UndoPos pops the
 * history lists nextNodes and reverseds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class patrolAI : MonoBehaviour {

    /// <summary>
    /// When set, each turn makes two steps: MoveTo calls PatrolMove once more.
    /// </summary>
    public bool doubler;
    Transform pTr;

    /// <summary>
    /// When above zero the path loops. Forward past the second-to-last index sets nextNode to
    /// looper - 1; backward at 0 sets it to looper. With eight nodes and looper 2, reaching index 7
    /// sets nextNode to 1, so the next step goes to node 2.
    /// </summary>
    public int looper;

    public WaypointNode[] pathNodes;
    /// <summary>
    /// Node index after each completed turn, starting with the initial node.
    /// </summary>
    public List<int> nextNodes;
    public int nextNode;
    public bool reversed;
    /// <summary>
    /// Direction after each turn, kept in step with nextNodes. Element 0 is the starting direction
    /// and is the reference for facing.
    /// </summary>
    public List<bool> reverseds;
    /// <summary>
    /// Decides which way two overlapping patrols shift; see SrSider.
    /// </summary>
    public int AIRank;
    public GameManager gmm;
    /// <summary>
    /// Set when the nodes on both sides are blocked. The patrol then only turns around and stays on
    /// its node.
    /// </summary>
    bool stuck;
    bool turned;

    float startingRotation;

    GameObject spriteObject;
    Quaternion targetRotation;

    /// <summary>
    /// Marks that the second step of a doubled turn is running.
    /// </summary>
    bool doubling;

    BoxCollider bc;

    // Use this for initialization
    void Start () {
        pTr = this.GetComponent<Transform>();
        spriteObject = pTr.GetChild(0).gameObject;
        bc = GetComponent<BoxCollider>();

        // Seeds the history with the start state, so the lists always keep a base entry for
        // UndoPos.
        nextNodes.Add(nextNode);
        reverseds.Add(reversed);

        // Facing is startingRotation when moving in the starting direction and startingRotation +
        // 180 otherwise.
        startingRotation = pTr.eulerAngles.z;
    }

    public void PatrolMove()
    {
        if (reversed)
        {
            nextNode--;
        }
        else
        {
            nextNode++;
        }

        // A blocked node that is not unblocking turns the patrol around. The diaHex/onEnem branch
        // below mirrors this logic.
        if (!pathNodes[nextNode].walkable && !pathNodes[nextNode].unblocking)
        {
            if (reversed)
            {
                // This bound keeps nextNode + 2, the node beyond the current one in the new
                // direction, inside the array. When moving backward from 5 onto a blocked 4, node
                // 6 is checked; if 6 is also blocked, stuck is set.
                if (nextNode < pathNodes.Length - 2)
                {
                    if ((pathNodes[nextNode + 2].diaHex || pathNodes[nextNode + 2].onEnem) && (!pathNodes[nextNode + 2].onAI))
                    {
                        stuck = true;
                    }

                    else if (!pathNodes[nextNode + 2].walkable && !pathNodes[nextNode + 2].unblocking)
                    {
                        stuck = true;
                    }

                    reversed = false;
                    turned = true;
                }
                else
                {
                    // There is no room to turn, so the index returns to the current node. The turn
                    // is recorded as a move in place, and MoveTo does not run.
                    if (reversed) { nextNode++; }
                    else { nextNode--; }
                    nextNodes.Add(nextNode);
                    reverseds.Add(reversed);
                    doubling = false;
                    return;
                }
            }
            else
            {
                // Mirror of the backward case: nextNode > 1 keeps nextNode - 2 at or above 0.
                if (nextNode > 1)
                {
                    if ((pathNodes[nextNode - 2].diaHex || pathNodes[nextNode - 2].onEnem) && (!pathNodes[nextNode - 2].onAI))
                    {
                        stuck = true;
                    }

                    else if (!pathNodes[nextNode - 2].walkable && !pathNodes[nextNode - 2].unblocking)
                    {
                        stuck = true;
                    }
                    reversed = true;
                    turned = true;
                }
                else
                {
                    if (reversed) { nextNode++; }
                    else { nextNode--; }
                    nextNodes.Add(nextNode);
                    reverseds.Add(reversed);
                    doubling = false;
                    return;
                }
            }
        }
        else if ((pathNodes[nextNode].diaHex || pathNodes[nextNode].onEnem) && (!pathNodes[nextNode].onAI))
        {
            if (reversed)
            {
                if (nextNode < pathNodes.Length - 2)
                {
                    if ((pathNodes[nextNode + 2].diaHex || pathNodes[nextNode+2].onEnem) && (!pathNodes[nextNode+2].onAI))
                    {
                        stuck = true;
                    }

                    else if(!pathNodes[nextNode + 2].walkable && !pathNodes[nextNode + 2].unblocking)
                    {
                        stuck = true;
                    }

                    reversed = false;
                    turned = true;
                }
                else
                {
                    if (reversed) { nextNode++; }
                    else { nextNode--; }
                    nextNodes.Add(nextNode);
                    reverseds.Add(reversed);
                    doubling = false;
                    return;
                }
            }
            else
            {
                if (nextNode > 1)
                {
                    if ((pathNodes[nextNode-2].diaHex || pathNodes[nextNode - 2].onEnem) && (!pathNodes[nextNode - 2].onAI))
                    {
                        stuck = true;
                    }
                    else if (!pathNodes[nextNode - 2].walkable && !pathNodes[nextNode - 2].unblocking)
                    {
                        stuck = true;
                    }
                    reversed = true;
                    turned = true;
                }
                else
                {
                    if (reversed) { nextNode++; }
                    else { nextNode--; }
                    nextNodes.Add(nextNode);
                    reverseds.Add(reversed);
                    doubling = false;
                    return;
                }
            }
        }

        // After a turn the target lies two indices back from the blocked node, one step past the
        // current node in the new direction. From 5, a blocked 4 gives 6.
        if (turned)
        {
            if (reversed) { nextNode = nextNode - 2; }
            else { nextNode = nextNode + 2; }
        }

        // Recolours only on a real move. The node left behind is one index behind nextNode in the
        // current direction.
        if (!stuck)
        {
            if (reversed)
            { pathNodes[nextNode + 1].OutAIColor(); }
            else { pathNodes[nextNode - 1].OutAIColor(); }

            pathNodes[nextNode].OnAIColor();
        }

        StopCoroutine(MoveTo());
        StartCoroutine(MoveTo());
    }

    IEnumerator MoveTo()
    {
        // The collider stays off while the patrol moves and is turned back on only after it lands.
        bc.enabled = false;

        yield return new WaitForSeconds(0.03f);

        if (turned)
        {
            turned = false;
            int frms = 10;

            // Facing is chosen against reverseds[0]: matching the starting direction gives
            // startingRotation, and the opposite direction adds 180.
            if (reversed)
            {
                if (reverseds[0])
                {
                    targetRotation = Quaternion.Euler(0, 0, startingRotation);
                }
                else { targetRotation = Quaternion.Euler(0, 0, startingRotation + 180); }

                while (frms > 0)
                {
                    frms--;
                    // Ten Slerp steps at 0.48 leave about 0.52^10 ≈ 0.0014 of the angle. The
                    // rotation is then snapped.
                    pTr.rotation = Quaternion.Slerp(pTr.rotation, targetRotation, 0.48f);
                    
                    yield return null;
                }
                pTr.rotation = targetRotation;
            }

            else
            {
                if (!reverseds[0])
                {
                    targetRotation = Quaternion.Euler(0, 0, startingRotation);
                }
                else { targetRotation = Quaternion.Euler(0, 0, startingRotation + 180); }

                while (frms > 0)
                {
                    frms--;
                    pTr.rotation = Quaternion.Slerp(pTr.rotation, targetRotation, 0.48f);

                    yield return null;
                }
                pTr.rotation = targetRotation;
            }

            // When stuck, only the turn is shown. The index returns to the occupied node, and the
            // turn is recorded without a hop or a doubled step.
            if (stuck)
            {
                stuck = false;

                if (reversed) { nextNode = nextNode + 1; }
                else { nextNode = nextNode - 1; }

                nextNodes.Add(nextNode);
                reverseds.Add(reversed);
                doubling = false;

                yield break;
            }

        }

        float t = 1;
        // The sprite shrinks at 5.5 per second, about 0.17 s, and the patrol jumps while nearly
        // invisible.
        while (t > 0.05f)
        {
            t -= Time.deltaTime * 5.5f;
            spriteObject.transform.localScale = new Vector3(t, t, 0);
            yield return null;
        }

        pTr.position = pathNodes[nextNode].hextile.position;

        // Called once per hop, just after arrival.
        gmm.EnSPlay();

        // A node with a swchNode fires SwitchToNode on arrival unless it is marked tpPortal.
        if (pathNodes[nextNode].swchNode!= null && !pathNodes[nextNode].tpPortal)
        {
            pathNodes[nextNode].SwitchToNode();
        }

        yield return new WaitForSeconds(0.03f);

        bc.enabled = true;

        t = 0;
        while (t < 0.95f)
        {
            t += Time.deltaTime * 5.5f;
            spriteObject.transform.localScale = new Vector3(t, t, 0);
            yield return null;
        }
        spriteObject.transform.localScale = new Vector3(1, 1, 0);

        // Looping paths wrap the index without moving, so the next PatrolMove continues from the
        // other end.
        if (looper > 0)
        {
            if (!reversed)
            {
                if (nextNode > pathNodes.Length - 2)
                {
                    nextNode = looper - 1;
                }
            }

            else
            {
                if (nextNode == 0)
                {
                    nextNode = looper;
                }
            }  
        }
        else 
        {
            // On a non-looping path, reaching either end flips the direction and rotates at once,
            // so the next turn heads back.
            if (nextNode == pathNodes.Length -1)
            {
                reversed = true;
                int frms = 10;

                if (reverseds[0])
                {
                    targetRotation = Quaternion.Euler(0, 0, startingRotation);
                }
                else { targetRotation = Quaternion.Euler(0, 0, startingRotation + 180); }

                while (frms > 0)
                {
                    frms--;
                    pTr.rotation = Quaternion.Slerp(pTr.rotation, targetRotation, 0.48f);

                    yield return null;
                }
                pTr.rotation = targetRotation;
            }
            else if (nextNode == 0)
            {
                reversed = false;
                int frms = 10;

                if (!reverseds[0])
                {
                    targetRotation = Quaternion.Euler(0, 0, startingRotation);
                }                
                else { targetRotation = Quaternion.Euler(0, 0, startingRotation + 180); }

                while (frms > 0)
                {
                    frms--;
                    pTr.rotation = Quaternion.Slerp(pTr.rotation, targetRotation, 0.48f);

                    yield return null;
                }
                pTr.rotation = targetRotation;
            }
        }

        // doubling lets the extra PatrolMove happen only once. History is written only after the
        // final step, so one undo reverts the whole turn.
        if (doubler && !doubling)
        {   
            doubling = true;
            PatrolMove();
        }
        else
        {
            doubling = false;
            nextNodes.Add(nextNode);
            reverseds.Add(reversed);
        }
    }

    /// <summary>
    /// Called by an overlapping patrol with that patrol's rank. This patrol shifts 0.13 right if
    /// the caller outranks it and left otherwise, and z is set to -2. Ranks 1 and 2 push the two
    /// apart; equal ranks move both left.
    /// </summary>
    public void SrSider(int rank)
    {
        if(rank > AIRank)
        {
            pTr.localPosition = new Vector3(pTr.localPosition.x+0.13f, pTr.localPosition.y, -2);
        }
        else { pTr.localPosition = new Vector3(pTr.localPosition.x - 0.13f, pTr.localPosition.y, -2); }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PatrolAI")
        {
            other.gameObject.GetComponent<patrolAI>().SrSider(AIRank);
        }
    }

    /// <summary>
    /// Reverts the last recorded turn. Facing comes from the second-to-last direction, node colours
    /// are swapped, the last entries are popped, and the index, direction and position are read
    /// from the new last entry. With fewer than two entries only the collider toggle runs.
    /// </summary>
    public void UndoPos()
    {
        if (nextNodes.Count >=2 )
        {
            if(reverseds[reverseds.Count - 2] == reverseds[0])
            {
                pTr.rotation = Quaternion.Euler(0, 0, startingRotation);
            }
            else { pTr.rotation = Quaternion.Euler(0, 0, startingRotation + 180); }

            pathNodes[nextNode].OutAIColor();
            pathNodes[nextNodes[nextNodes.Count - 2]].OnAIColor();

            nextNodes.RemoveAt(nextNodes.Count - 1);
            reverseds.RemoveAt(reverseds.Count - 1);
            
            nextNode = nextNodes[nextNodes.Count-1];
            reversed = reverseds[reverseds.Count - 1];

            pTr.position = pathNodes[nextNode].position;
        }
        bc.enabled = false;
        bc.enabled = true;
    }
}
