/*
 * Moves one piece across a graph of waypoint nodes, in two modes. While it is on its line and not
 * frozen, player swipes are passed to neighbouring nodes. In its own turn, it scores every active
 * target by requesting a path to each from a shared pathfinder, then steps toward the best one.
 * Entering a waypoint trigger sets NodeOn and starts the turn through TargetInitialize and
 * TargetChooser. Each path answer returns through SetList to Changet, which re-requests the
 * winner's path with canMove set so that SetList starts EndPath. positions and lookposs record
 * each move for UndoPos, and freezeTurn counts down frozen turns.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pathfinding : MonoBehaviour 
{
    /// <summary>
    /// Chooses which singleton pathfinder FindPath queues requests on. Any value other than
    /// GridBased or WaypointBased queues nothing.
    /// </summary>
    public PathfinderType PathType;

	/// <summary>
	/// Path returned by the last SetList. EndPath steps onto Path[0], faces Path[1] and removes the
	/// entry it used.
	/// </summary>
	public List<Vector3> Path = new List<Vector3>();
    /// <summary>
    /// When set, SetList sends each path as an array through SendMessage "GetJSPath" instead of
    /// storing it in Path.
    /// </summary>
    public bool JS;
    /// <summary>
    /// Set by SetList when the pathfinder reports deleteTar. ClearTarg acts only while it is set
    /// and always clears it.
    /// </summary>
    public bool deletin;
    /// <summary>
    /// Candidate targets, rebuilt from the active entries of gm.targs on each waypoint entry. n is
    /// the one being scored and targnum the current winner.
    /// </summary>
    public List<UnityEngine.GameObject> targets;
    /// <summary>
    /// Move history with the newest position at index 0. Start seeds the spawn point, TriaMove
    /// inserts each destination, and UndoPos pops entries but always keeps the last one.
    /// </summary>
    public List<Vector3> positions;
    public GameManager gm;
    /// <summary>
    /// Indexed by freezeTurn (0 to 2). Index 3 is the double sprite, and index 1 also marks a piece
    /// frozen through OnFreezed.
    /// </summary>
    public Sprite[] sprites;
    /// <summary>
    /// While true and not frozen, Update turns swipes into moves and UndoPos rewinds the history.
    /// After all targets are gone it is false, and UndoPos counts afterTurns instead.
    /// </summary>
    public bool dline;
    private Vector2 touchStart;
    private Vector2 touchEnd;
    private float angle;
    private float swipeDistanceX;
    private float swipeDistanceY;
    private Animation DoubleAnim;
    private Transform HexToGo;
    private WaypointNode NodeOn;
    private bool canMove;
    private bool justUnFreezed;
    /// <summary>
    /// Starts true. TriaMove clears it, and Checkin and Changet only start a turn or request the
    /// final path while it is false.
    /// </summary>
    private bool checkinPath = true;
    private Vector3 dest;
    private int targnum;
    private int n;
    /// <summary>
    /// Length of the best path found while scoring targets, and curCost its cost. 999 means no
    /// candidate yet, so Changet requests a final path only when prev is below 999.
    /// </summary>
    private int prev = 999;
    private float curCost = 999;
    /// <summary>
    /// Raised by PathCheck when no targets remain. Each UndoPos lowers it, and at zero the piece
    /// returns to its line.
    /// </summary>
    private int afterTurns;
    private float rand;
    /// <summary>
    /// Set by UndoFreeze when it raises the count from 0 to 1, so the next UndoPos leaves
    /// freezeTurn alone and only clears this flag.
    /// </summary>
    private bool refreezing;
    /// <summary>
    /// Facing history. Index 0 is a point one unit ahead, seeded in NextMovesIn; later entries are
    /// the points each move or step headed to.
    /// </summary>
    public List<Vector3> lookposs;
    /// <summary>
    /// Index 0 is the effect shown when a real target is reached, and index 1 the one shown for a
    /// "fake" target.
    /// </summary>
    public UnityEngine.GameObject[] diaParts;
    /// <summary>
    /// Turns left frozen. The value also selects the sprite shown.
    /// </summary>
    public int freezeTurn;
    /// <summary>
    /// A doubler takes two path steps per turn in EndPath unless the first step reaches the target.
    /// </summary>
    public bool doubler;
    public bool freezed;
    public UnityEngine.SpriteRenderer sr;
    private Transform tr;
    /// <summary>
    /// Makes the next EndPath step replace the last look point with its own destination.
    /// </summary>
    private bool targetTaken;
    /// <summary>
    /// Set when a step reaches the target, so a doubler skips its second step. The doubler branch
    /// clears it again.
    /// </summary>
    private bool collided;
    /// <summary>
    /// Makes the next waypoint trigger only mark the node and return, without starting a turn.
    /// </summary>
    private bool UndoOut;
    public int targRemNum;
    /// <summary>
    /// Number of Player-tagged pieces currently overlapping this one.
    /// </summary>
    private int overlaps;
    private int moveToNum;
    /// <summary>
    /// Set by DDPlay. MoveTo then plays the double animation instead of growing the sprite back.
    /// </summary>
    private bool willDDPlay;

    /// <summary>
    /// Caches components and records the spawn point as the first history entry. Setup is delayed
    /// 1.7 s when PlayerPrefs "From" is 1, else 0.05 s.
    /// </summary>
    void Start()
    {
        tr = GetComponent<Transform>();
        DoubleAnim = GetComponentInChildren<Animation>();
        sr = GetComponentInChildren<SpriteRenderer>();
        positions.Add(tr.position);
        if (PlayerPrefs.GetInt("From") == 1) Invoke("NextMovesIn", 1.7f);
        else Invoke("NextMovesIn", 0.05f);
    }

    void NextMovesIn()
    {
        // NodeOn is assigned only in OnTriggerEnter, so this call relies on a waypoint trigger
        // having fired first.
        if (dline) NodeOn.TriaMoveablesIn(true);
        else freezed = true;
        lookposs.Clear();
        // Reads the quaternion's z component. For an unrotated piece at (2,3) the look point is
        // (2,4,0); otherwise it is one unit below.
        if (gameObject.transform.rotation.z == 0) lookposs.Add(new Vector3(tr.position.x, tr.position.y + 1, 0));
        else lookposs.Add(new Vector3(tr.position.x, tr.position.y - 1, 0));
        lookposs.Add(tr.position);
    }

    void Update()
    {
        // justUnFreezed swallows the first frame after the piece is tapped or frozen, so that
        // touch is not read as a swipe.
        if (dline && !freezed && gm.canClick)
        {
            if (justUnFreezed) justUnFreezed = false;

            else if (Input.touchCount > 0)
            {
                foreach (var touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        touchStart = touch.position;
                        touchEnd = touch.position;
                    }
                    else if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                    {
                        touchEnd = touch.position;
                        swipeDistanceX = Mathf.Abs(touchEnd.x - touchStart.x);
                        swipeDistanceY = Mathf.Abs(touchEnd.y - touchStart.y);

                        // A touch must travel more than 50 pixels on either axis to count as a
                        // swipe; shorter touches are ignored.
                        if (swipeDistanceX > 50 || swipeDistanceY > 50)
                        {
                            // Atan2(dx, dy) measures from straight up, positive clockwise: 0 is
                            // up, 90 right, ±180 down. Six 60° sectors select SwipeNeigbrs[0..5].
                            // A swipe of (100,100) gives 45° and index 1; exact borders such as 30
                            // or 90 match no branch.
                            angle = Mathf.Atan2(touchEnd.x - touchStart.x, touchEnd.y - touchStart.y) * Mathf.Rad2Deg;
                            print(angle);
                            if (angle > -30 && angle < 30)
                            {
                                // An entry of -1 means no neighbour in that direction, and the
                                // camera shakes instead.
                                moveToNum = NodeOn.SwipeNeigbrs[0];
                                if (moveToNum > -1) NodeOn.neighbors[NodeOn.SwipeNeigbrs[0]].MoveTo();
                                else gm.CamShake();
                            }
                            else if (angle > 30 && angle < 90) {
                                moveToNum = NodeOn.SwipeNeigbrs[1];
                                if (moveToNum > -1) NodeOn.neighbors[NodeOn.SwipeNeigbrs[1]].MoveTo();
                                else gm.CamShake();
                            }
                            else if (angle < -30 && angle > -90) {
                                moveToNum = NodeOn.SwipeNeigbrs[2];
                                if (moveToNum > -1) NodeOn.neighbors[NodeOn.SwipeNeigbrs[2]].MoveTo();
                                else gm.CamShake();
                            }
                            else if (angle > 150 || angle < -150) {
                                moveToNum = NodeOn.SwipeNeigbrs[3];
                                if (moveToNum > -1) NodeOn.neighbors[NodeOn.SwipeNeigbrs[3]].MoveTo();
                                else gm.CamShake();
                            }
                            else if (angle > -150 && angle < -90) {
                                moveToNum = NodeOn.SwipeNeigbrs[4];
                                if (moveToNum > -1) NodeOn.neighbors[NodeOn.SwipeNeigbrs[4]].MoveTo();
                                else gm.CamShake();
                            }
                            else if (angle > 90 && angle < 150) {
                                moveToNum = NodeOn.SwipeNeigbrs[5];
                                if (moveToNum > -1) NodeOn.neighbors[NodeOn.SwipeNeigbrs[5]].MoveTo();
                                else gm.CamShake();
                            }
                        }
                    }
                }
            }
        }
        
    }
    
    /// <summary>
    /// A frozen piece spends its turn in FreezeTimer. Otherwise the scoring state is reset and
    /// scoring starts from target 0.
    /// </summary>
    public void TargetInitialize() {
        if (freezeTurn <= 0)
        {
            if (targets.Count >= 0)
            {
                n = 0;
                targnum = 0;
                prev = 999;
                curCost = 9999;
                TargetChooser();
            }
            else
            {
                gm.CanClickCont();
                gm.EnCont();
            }
        }
        else FreezeTimer();
    }

    /// <summary>
    /// Counts down one frozen turn and shows the matching sprite. For example, going from 2 to 1
    /// passes the node; going from 1 to 0 unfreezes the piece, reports TurnAction(3), registers it
    /// in gm.enemsFreezed and runs the normal turn at once.
    /// </summary>
    void FreezeTimer() {
        freezeTurn--;
        sr.sprite = sprites[freezeTurn];
        if (freezeTurn <= 0)
        {
            freezed = false;
            gm.TurnAction(3);
            gameObject.GetComponent<BoxCollider>().center = Vector3.zero;
            gm.enemsFreezed.Add(this);
            TargetInitialize();
        }
        else {
            // A counting turn passes at the piece's node, and the piece keeps its line.
            dline = true;
            NodeOn.NodeBlockPass();
            NodeOn.TriaMoveablesIn(true);
        }
    }

    /// <summary>
    /// Reverses a freeze count: 2 drops to 0, cancelling a freeze just applied, and 0 rises to 1
    /// with refreezing set. Other values only refresh the sprite.
    /// </summary>
    public void UndoFreeze()
    {
        if (freezeTurn == 2)
        {
            freezeTurn = 0;
            freezed = false;
            gameObject.GetComponent<BoxCollider>().center = Vector3.zero;
        }

        else if (freezeTurn == 0)
        {
            freezed = false;
            gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.5f);
            freezeTurn = 1;
            refreezing = true;
        }
        sr.sprite = sprites[freezeTurn];
    }

    /// <summary>
    /// Starts a player move. It records the destination in both histories and clears the current
    /// node's markings before animating. Clearing UndoOut and checkinPath makes the trigger on
    /// arrival begin the piece's own turn.
    /// </summary>
    public void TriaMove(Transform HexToG)
    {
        checkinPath = false;
        UndoOut = false;
        HexToGo = HexToG;

        positions.Insert(0, HexToGo.position);
        lookposs.Add(HexToGo.position);
        NodeOn.OutEnColor();
        NodeOn.TriaMoveablesOut(true);

        StopCoroutine(MoveTo());
        StartCoroutine(MoveTo());
    }

    IEnumerator MoveTo() {
        // Ten frames of Slerp at 0.47 leave about 0.53^10 ≈ 0.002 of the original angle.
        var targetRotation = Quaternion.LookRotation (Vector3.forward, HexToGo.position - tr.position);
        int z = 10;
        while (z > 0) {
            z--;
            tr.rotation = Quaternion.Slerp (tr.rotation, targetRotation, 0.47f);
            yield return null;
        }
        
        // Shrinks the sprite from 0.25 to 0 at 1.3 per second (about 0.19 s) before jumping to the
        // destination.
        float t = 0.25f;
        while (t > 0) {
            t -= Time.deltaTime * 1.3f;
            sr.gameObject.transform.localScale = new Vector3(t, t, 0);
            yield return null;          
        }       
        tr.position = HexToGo.position;
        gm.MoveCounter();

        if (!willDDPlay) {
            t = 0;
            while (t < 0.25f) {
                t += Time.deltaTime * 1.3f;
                sr.gameObject.transform.localScale = new Vector3(t, t, 0);
                yield return null;          
            } 
            // Snaps the scale to exactly 0.25, since the loop can overshoot it.
            sr.gameObject.transform.localScale = new Vector3(0.5f * 0.5f, 0.5f * 0.5f, 0);
        }
        else {
            willDDPlay = false;
            PlayDoubleAnim();
        }        
    }

    /// <summary>
    /// Performs the piece's own move: one step along Path, or two for a doubler.
    /// </summary>
    IEnumerator EndPath() {
        // Kept before moving, because OnTriggerEnter reassigns NodeOn on arrival and the starting
        // node is blocked at the end.
        WaypointNode landed = NodeOn;
        var targetRotation = Quaternion.LookRotation (Vector3.forward, Path[0] - tr.position);
        int z = 10;
        while (z > 0) {
            z--;
            tr.rotation = Quaternion.Slerp (tr.rotation, targetRotation, 0.400f);
            yield return null;
        }
        
        // With only one entry there is no step to take, and nothing is moved or blocked.
        if (Path.Count > 1) {
            float t = 0.5f;
            while (t > 0) {
                t -= Time.deltaTime * 2;
                sr.gameObject.transform.localScale = new Vector3(t, t, 0);
                yield return null;          
            }

            if (targetTaken) {
                lookposs.RemoveAt(lookposs.Count - 1);
                lookposs.Add(Path[0]);
                targetTaken = false;
            }

            NodeOn.OutEnColor();
            UndoOut = true;
            tr.position = Path[0];

            // Two or fewer entries left means this step reaches the chosen target. A "fake" target
            // is removed and its effect replayed by toggling it off and on; any other target ends
            // the game.
            if (Path.Count <= 2) {
                if (targets[targnum].tag == "fake") {
                    if (targets[targnum].activeSelf) {
                        targets[targnum].SetActive(false);
                        targets.RemoveAt(targnum);
                        gm.TurnAction(5);
                        diaParts[1].transform.position = tr.position;
                        diaParts[1].SetActive(false);
                        diaParts[1].SetActive(true);
                    }
                    targetTaken = true;
                }
                else {
                    if (targets[targnum].activeSelf) {
                        targets[targnum].SetActive(false);
                        diaParts[0].transform.position = tr.position;
                        diaParts[0].SetActive(true);
                        gm.GameOver();
                    }
                }
                collided = true;
            }

            else {
                // A single-step piece hands control back here, while a doubler waits for its
                // second step.
                if (!doubler) gm.CanClickCont();
                tr.rotation = Quaternion.LookRotation (Vector3.forward, Path[1] - tr.position);
            }

            // The step's entry takes the place of the move's, so one undo reverts both. A doubler
            // that does not stop early writes it only after the second step.
            if (!doubler) {
                positions[0] = Path[0];
                lookposs.Add(Path[1]);
            }
            else {
                if (collided){
                    positions[0] = Path[0];
                    lookposs.Add(Path[1]);
                }
            }
                
            // Consumes the step, so Path[0] is the next node for a doubler's second step.
            Path.RemoveAt(0);

            t = 0;
            // Grows the sprite back from 0 to 0.5 at 2 per second.
            while (t < 0.5f) {
                t += Time.deltaTime * 2;
                sr.gameObject.transform.localScale = new Vector3(t, t, 0);
                yield return null;          
            } 
            sr.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0);

            // The second step repeats the first after a 0.1 s pause, and it always writes the
            // history entry.
            if (doubler) {
                if (!collided) {
                    yield return new WaitForSeconds(0.1f);
                    gm.EnSPlay();
                    var tt = 0.5f;
                    while (tt > 0) {
                        tt -= Time.deltaTime * 2;
                        sr.gameObject.transform.localScale = new Vector3(tt, tt, 0);
                        yield return null;          
                    }

                    NodeOn.OutEnColor();
                    UndoOut = true;
                    tr.position = Path[0];

                    if (Path.Count <= 2) {
                        if (targets[targnum].tag == "fake") {
                            if (targets[targnum].activeSelf) {
                                targets[targnum].SetActive(false);
                                targets.RemoveAt(targnum);
                                gm.TurnAction(5);
                                diaParts[1].transform.position = tr.position;
                                diaParts[1].SetActive(false);
                                diaParts[1].SetActive(true);
                            }
                            targetTaken = true;
                        }
                        else {
                            if (targets[targnum].activeSelf) {
                                targets[targnum].SetActive(false);
                                diaParts[0].transform.position = tr.position;
                                diaParts[0].SetActive(true);
                                gm.GameOver();
                            }
                        }
                    }
                    else {
                        gm.CanClickCont();
                        tr.rotation = Quaternion.LookRotation (Vector3.forward, Path[1] - tr.position);
                    }

                    positions[0] = Path[0];
                    lookposs.Add(Path[1]);                    
                    Path.RemoveAt(0);

                    tt = 0;
                    while (tt < 0.5f) {
                        tt += Time.deltaTime * 2;
                        sr.gameObject.transform.localScale = new Vector3(tt, tt, 0);
                        yield return null;          
                    } 
                    sr.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0);
                }
                else collided = false;
            }
            // Clearing canMove ends the movement phase, which releases PathCheck's wait loop.
            canMove = false;
            // The node where the player's move landed burns, or passes when it is non-blocking.
            if (landed.nonBlock) landed.NodeBlockPass();
            else landed.NodeBlocker();
        }
    }

    /// <summary>
    /// On the line, it reverts one move. Off the line, it counts back the turns spent since the
    /// targets ran out.
    /// </summary>
    public void UndoPos()
    {
        if (dline) {
            if (positions.Count >= 1) {
            // A frozen piece at count 1 goes back to 2 as its move is undone. When the 1 came from
            // UndoFreeze, the flag is consumed and only the move is undone.
            if (freezeTurn == 1) {
                if (!refreezing) {
                    freezeTurn = 2;
                    sr.sprite = sprites[freezeTurn];
                    gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.5f);
                }
                else refreezing = false;
            }

                
                // At least two entries are needed, because the oldest position must remain.
                if (positions.Count >= 2) {
                    positions.RemoveAt(0);
                    NodeOn.OutEnColor();
                    NodeOn.TriaMoveablesOut(false);
                    // Stops OnTriggerEnter on the restored waypoint from starting a new turn.
                    // OnTriggerEnter clears the flag itself. A piece that stays on its node gets
                    // no trigger, so that node is marked again here.
                    if (tr.position != positions[0]) UndoOut = true;
                    else NodeOn.OnEnColor();
                    tr.position = positions[0];

                    // Cancelling first means repeated undos within 0.1 s schedule a single
                    // re-mark.
                    CancelInvoke("UndoTriaNextIn");
                    Invoke("UndoTriaNextIn", 0.1f);

                    // With fewer than four look points it faces the seeded one. Otherwise it faces
                    // the heading of the earlier step: for [L,S,A,B] it faces from S toward A,
                    // then B is removed.
                    if (lookposs.Count < 4) tr.rotation = Quaternion.LookRotation (Vector3.forward, lookposs[0] - tr.position);
                    else tr.rotation = Quaternion.LookRotation (Vector3.forward, lookposs[lookposs.Count - 2] - lookposs[lookposs.Count - 3]);

                    lookposs.RemoveAt(lookposs.Count - 1);
                    // Hides both target effects that the undone step may have shown.
                    diaParts[0].SetActive(false);
                    diaParts[1].SetActive(false);
                }
            }
        }
        else {
            if (afterTurns > 0) {
                afterTurns--;
                // When the count reaches zero, the dim tint is replaced and the piece returns to
                // its line.
                if (afterTurns <= 0) {
                    sr.color = new Color32(0b0101_1100, 0b0101_1100, 0b0101_1100, 0b1111_1111);
                    refreezing = false;
                    dline = true;
                }                
            }
        }
        
    }

    public void UndoDD()
    {
        NodeOn.OutEnDDColor();
    }

    /// <summary>
    /// Plays "DiaOutAnim" backwards by setting speed -1 and starting from its end.
    /// </summary>
    public void PlayDoubleAnim()
    {
        sr.sprite = sprites[3];
        DoubleAnim["DiaOutAnim"].speed = -1;
        DoubleAnim["DiaOutAnim"].time = DoubleAnim["DiaOutAnim"].length;
        gm.EnSDDPlay();
        DoubleAnim.Play();
    }

    public void UndoDoubleAnim()
    {
        sr.sprite = sprites[0];
    }

    /// <summary>
    /// Delayed re-marking of the node's moveable neighbours after an undo; skipped while frozen.
    /// </summary>
    void UndoTriaNextIn()
    {
        if (!freezed) NodeOn.TriaMoveablesIn(false);
    }

    public void TargetCheck() {
        StartCoroutine(PathCheck());
    }

    /// <summary>
    /// Waits while a move is running (canMove), then drops targets that were deactivated.
    /// </summary>
    IEnumerator PathCheck() {
        yield return new WaitForSeconds(0.05f);
        while(canMove) {
            yield return new WaitForSeconds(0.05f);
            yield return null;
        }
        
        for (int i = 0; i < targets.Count; i++)
        {
            if (!targets[i].activeSelf)
            {
                // The i-- keeps the loop from skipping the element that slides into the removed
                // slot.
                targets.RemoveAt(i--);
                // Only a piece that has moved since spawning, with two or more history entries,
                // marks the target as taken.
                if (positions.Count > 1) targetTaken = true;
            }
        } 

        yield return new WaitForSeconds(0.05f);

        // With no targets left, the piece fades to gray, leaves its line, and raises afterTurns so
        // undos can count back.
        if (targets.Count <= 0)
        {
            StartCoroutine(GrayTo());            
            dline = false;
            afterTurns++;
            gm.EnCont();
        }
        else gm.CanClickCont();
    }
    /// <summary>
    /// Requests a path to targets[n]. canMove is false here, so SetList routes the answer to
    /// Changet for scoring.
    /// </summary>
    void TargetChooser() {
        if (targets.Count > 0) {
            canMove = false;
            dest = targets[n].transform.position;
            FindPath(tr.position, dest);
        }
        else gm.EnCont();
    }

    /// <summary>
    /// Starts the turn once, and only after TriaMove has cleared checkinPath.
    /// </summary>
    public void Checkin() {
        if (!checkinPath) {
            checkinPath = true;
            TargetInitialize();
        }            
    }

    void OnTriggerEnter(Collider other)
    {
        // UndoOut arrivals only re-mark the node. Other unfrozen arrivals rebuild the target list
        // from gm.targs before deciding the turn.
        if (other.gameObject.tag == "Waypoint") {
            NodeOn = other.GetComponent<WaypointNode>();
            NodeOn.OnEnColor();
            if (UndoOut) {
                UndoOut = false;
                return;
            }
            if (!freezed) {    
                targets.Clear();
                Path.Clear();

                for (int i = 0; i < gm.targs.Count; i++)
                {
                    if (gm.targs[i].activeSelf) targets.Add(gm.targs[i]);
                }
                // A diaHex node hides its tile's first child and clears the flag. The first
                // inactive target in the list goes to gm.dias, and its index is kept in
                // targRemNum.
                if (NodeOn.diaHex) {
                    NodeOn.hextile.GetChild(0).gameObject.SetActive(false);
                    NodeOn.diaHex = false;
                    for (int i = 0; i < targets.Count; i++)
                    {
                        if (!targets[i].activeSelf) {
                            targRemNum = i;
                            gm.dias.Add(targets[i]);
                            targets.RemoveAt(i);
                            gm.TurnAction(12);
                            break;
                        }
                    }   
                }
                
                // Without secDouble, an arrival after a player move leaves the line and starts the
                // piece's own turn. With secDouble, a piece on its line gets control back instead.
                if (!gm.secDouble) {
                    if (!checkinPath) {
                        dline = false;
                        sr.sprite = sprites[0];
                        TargetInitialize();
                    }
                }
                else {
                    if (dline) {
                        gm.CanClickCont();
                        NodeOn.TriaMoveablesIn(true);
                        if (NodeOn.doubl) NodeOn.OutOnDD();
                    }
                }
            }           
        }
        if (other.gameObject.tag == "Player") {
            // overlaps counts the overlapping pieces. Only the first overlap offsets the sprite by ±0.1
            // so both stay visible. The side is chosen from where each came from (positions[1]),
            // or from the seeded look point.
            if (overlaps == 0) {
                if (positions.Count > 1 && other.GetComponent< Pathfinding >().positions.Count > 1) {
                    if (other.GetComponent< Pathfinding >().positions[1].x > positions[1].x) sr.gameObject.transform.localPosition = new Vector3(-0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding >().positions[1].x < positions[1].x) sr.gameObject.transform.localPosition = new Vector3(0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding >().positions[1].y > positions[1].y) sr.gameObject.transform.localPosition = new Vector3(-0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding >().positions[1].y < positions[1].y) sr.gameObject.transform.localPosition = new Vector3(0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding >().lookposs[0].x < lookposs[0].x) sr.gameObject.transform.localPosition = new Vector3(0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding  >().lookposs[0].x > lookposs[0].x) sr.gameObject.transform.localPosition = new Vector3(-0.1f, 0.01f, -2);
                }
                else {
                    if (other.GetComponent< Pathfinding >().lookposs[0].x < lookposs[0].x) sr.gameObject.transform.localPosition = new Vector3(0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding  >().lookposs[0].x > lookposs[0].x) sr.gameObject.transform.localPosition = new Vector3(-0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding >().lookposs[0].y > lookposs[0].y) sr.gameObject.transform.localPosition = new Vector3(0.1f, 0.01f, -2);
                    else if (other.GetComponent< Pathfinding >().lookposs[0].y < lookposs[0].y) sr.gameObject.transform.localPosition = new Vector3(-0.1f, 0.01f, -2);
                }            
            }

            overlaps++;
        }
    }

    /// <summary>
    /// When the last overlap ends, the sprite slides back to the centre.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player") {
            overlaps--;
            if (overlaps <= 0) StartCoroutine(SrCenter());
        }
    }

    public void DDPlay() {
        willDDPlay = true;
    }

    /// <summary>
    /// Moves 0.02 toward zero each frame until within 0.01, then snaps. From -0.1 this takes about
    /// five frames.
    /// </summary>
    IEnumerator SrCenter() {
        float val;
        if(sr.gameObject.transform.localPosition.x < 0) val = 0.02f;
        else val = -0.02f;
        var srx = sr.gameObject.transform.localPosition.x;
        while (Mathf.Abs(srx) >= 0.01f) {
            srx += val;
            sr.gameObject.transform.localPosition = new Vector3(srx, 0.01f, -2);
            yield return new WaitForSeconds(0);
        }
        sr.gameObject.transform.localPosition = new Vector3(0, 0.01f, -2);
    }

    /// <summary>
    /// Taps are only accepted while gm.canClick; otherwise the camera shakes.
    /// </summary>
    void OnMouseUpAsButton() {
        if (gm.canClick) {
            // With the freeze power chosen, the tapped piece freezes for two of its turns.
            if (gm.canFreeze) {
                freezeTurn = 2;
                sr.sprite = sprites[freezeTurn];
                gm.NonFrzenemys.Add(this);
                gm.TurnAction(2);
            }
            else if (!dline && freezed)
            {
                gm.enemys.Insert(0, this);
                justUnFreezed = true;
                gm.TurnAction(16);
            }
        }
        else gm.CamShake();
    }

    /// <summary>
    /// Only a piece on its line that is not already frozen can be frozen.
    /// </summary>
    public void OnFreezed()
    {
        if (dline && !freezed)
        {
            freezed = true;
            dline = false;
            justUnFreezed = true;
            sr.sprite = sprites[1];
            gameObject.GetComponent<BoxCollider>().center = Vector3.zero;
            NodeOn.TriaMoveablesOut(true);
        }        
    }

    public void OnUnFreezed(bool doubleMove)
    {
        freezed = false;
        dline = true;
        // doubleMove selects the double sprite.
        if (doubleMove) sr.sprite = sprites[3];
        else sr.sprite = sprites[0];
        gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0.5f);
        NodeOn.TriaMoveablesIn(true);
    }

    /// <summary>
    /// The answer arrives later through SetList, which this object passes as the callback.
    /// </summary>
    public void FindPath(Vector3 startPosition, Vector3 endPosition)
    {
        if(PathType == PathfinderType.GridBased)
            Pathfinder.Instance.InsertInQueue (startPosition, endPosition, SetList);
        else if(PathType == PathfinderType.WaypointBased)
            WaypointPathfinder.Instance.InsertInQueue (startPosition, endPosition, SetList);
    }

    /// <summary>
    /// Only the first two entries are used, and shorter arrays queue nothing.
    /// </summary>
    public void FindJSPath(Vector3[] arr)
    {
        if(arr.Length > 1)
        {
            if(PathType == PathfinderType.GridBased)
                Pathfinder.Instance.InsertInQueue (arr[0], arr[1], SetList);
            else if(PathType == PathfinderType.WaypointBased)
                WaypointPathfinder.Instance.InsertInQueue (arr[0], arr[1], SetList);
        }
        
    }

    /// <summary>
    /// Callback method for when a queued path request returns
    /// </summary>
    /// <param name="path">Path.</param>
    protected virtual void SetList(List<Vector3> path)
    {

        // A null path means the target was unreachable. With swichTar set, it is dropped and
        // scoring restarts, or the node is passed if it was the only target. Without swichTar
        // nothing further happens.
        if (path == null)
        {
            if (WaypointPathfinder.Instance.swichTar)
            {
                if (targets.Count > 1)
                {                    
                    targets.RemoveAt(n);
                    TargetInitialize();
                }
                else {
                    dline = true;
                    WaypointPathfinder.Instance.NodePass();
                }
            }
            return;
        }
        if(!JS)
        {
            Path.Clear ();       
            // After the old list is cleared, Path refers to the list passed in.
            Path = path;
        }
        else
        {
            Vector3[] pathArr = new Vector3[path.Count];
            for (int i = 0; i < path.Count; i++)
            {
                pathArr[i] = path[i];
            }
            // An empty path is not sent.
            if(pathArr.Length > 0) gameObject.SendMessage("GetJSPath", pathArr);
        }
        if (WaypointPathfinder.Instance.deleteTar)
        {
            deletin = true;
            ClearTarg();
        }
        else {
            // The final request from Changet, made with canMove set, is not scored again: the piece
            // takes its step along it.
            if (!canMove) Changet();
            else StartCoroutine(EndPath());
        }
    }

    public void MoveOn() {
        if (dline && !freezed) NodeOn.TriaMoveablesIn(true);
    }

    /// <summary>
    /// Keeps the best target: the shortest path with more than one entry, then the lower
    /// currentCost, then a coin flip. For A (length 4, cost 7), B (3, 9) and C (3, 5), C wins with
    /// targnum 2.
    /// </summary>
    void Changet() {
        if (Path.Count < prev && Path.Count > 1) {
            prev = Path.Count;
            targnum = n;
            curCost = WaypointPathfinder.Instance.currentCost;
        }
        else if (Path.Count == prev) {
            if (curCost > WaypointPathfinder.Instance.currentCost) {
                curCost = WaypointPathfinder.Instance.currentCost;
                targnum = n;
            }
            else if(curCost == WaypointPathfinder.Instance.currentCost) {
                rand = UnityEngine.Random.value;
                if (rand > 0.5f) {
                    curCost = WaypointPathfinder.Instance.currentCost;
                    targnum = n;
                }
            }
        }
        if (targets.Count < 1) {
            gm.EnCont();
        }
        else if (n < targets.Count - 1) {
            n++;
            TargetChooser();
        }
        else {
            dest = targets[targnum].transform.position;
            // After the last target, the winner's path is requested again with canMove set and
            // LastPathFind flagged, and that answer starts EndPath. Without a winner, control goes
            // back to the player.
            if (!checkinPath && !canMove && prev < 999)
            {
                dline = true;
                canMove = true;
                WaypointPathfinder.Instance.LastPathFind = true;
                FindPath(tr.position, dest);
            }
            else
            {
                gm.CanClickCont();
                NodeOn.TriaMoveablesIn(true);
            }
        }
    }

    /// <summary>
    /// 32 steps of a 10% Lerp, every 0.02 s (about 0.64 s), leave about 0.9^32 ≈ 3% of the colour
    /// gap.
    /// </summary>
    IEnumerator GrayTo() {
        var gr = new Color32(0b1010_0000, 0b1010_0000, 0b1010_0000, 0b1111_1111);
        int i = 0;
        while (i < 32) {
            i++;
            sr.color = Color.Lerp(sr.color, gr, 0.1f);
            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// Removes target n when SetList has flagged deletin. The turn then ends if no targets remain,
    /// or restarts scoring.
    /// </summary>
    public void ClearTarg() {
        if (deletin) {
            canMove = false;
            targRemNum = n;
            targets.RemoveAt(n);
            if (targets.Count <= 0) {
                dline = true;
                gm.EnemCheckin();
                gm.TurnAction(15);
            }
            else if (checkinPath) {
                // Checkin acts only while checkinPath is false, so the flag is cleared first.
                checkinPath = false;
                Checkin();
            }
            else TargetInitialize();
        }
        deletin = false;
    }
}
