/*
 * Runs one puzzle level's turns. Each player or enemy action is logged as an integer code in
 * turnsActs, and Undo pops and reverses those codes one by one. Many codes set canClick and call
 * Undo again, so one press unwinds a whole turn. Several lists act as stacks that stay in step
 * with the log: nodesBlckd, dias with sqNums, and faketargsDone with ftarDones and nodesFakedDone.
 * The five power counters feed their buttons' text and colour. Clearing all targets leads from
 * EnCont through EnCheck and LvlCont to ProceedNext, which loads the next level. GameOver or an
 * empty target set puts Undo into its game-over mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Optional ad manager; when it is null, ProceedNext loads the next level directly without
    /// consulting it.
    /// </summary>
    public AdMngr Adm;

    //variables
    public int minMoveNum;
    /// <summary>
    /// Raised by MoveCounter and lowered by Undo when it reverses a move code (0 or 1).
    /// </summary>
    int moveCount;
    /// <summary>
    /// Armed by DoubleMPwr; the next move code consumes it, switching into secDouble for the second
    /// half.
    /// </summary>
    bool doubleMove;

    public bool fix;
    /// <summary>
    /// Input gate: Undo does nothing but reset the power buttons unless this is true, so every
    /// chained Undo call sets it first.
    /// </summary>
    public bool canClick;
    /// <summary>
    /// True between the first and second half of a double move; the second move clears it and logs
    /// code 10.
    /// </summary>
    public bool secDouble;
    /// <summary>
    /// Set by FakeTarPwr while a fake target is waiting to be placed; cleared by FakeTar and by
    /// Undo.
    /// </summary>
    public bool canFake;
    /// <summary>
    /// Set by FreezeEnPwr and cleared when TurnAction(2) records the freeze; while it is true,
    /// further freeze presses are ignored.
    /// </summary>
    public bool canFreeze;
    /// <summary>
    /// Set in LvlCont when the level ended within par, and passed on to mc.NextLvl.
    /// </summary>
    bool minMoved;
    bool overCount;
    /// <summary>
    /// Set when Undo reverses code 5, and cleared 0.3 s after the last UndonF call.
    /// </summary>
    public bool undOnE;
    /// <summary>
    /// Set by GameOver; the next undo of code 5 uses it to refresh the colours of the last faked
    /// node once.
    /// </summary>
    bool overUndon;
    /// <summary>
    /// Set by GameOver, or by EnemCheckin when no enemy has targets left. While set, power buttons
    /// only shake the camera, and the next Undo first leaves this mode.
    /// </summary>
    public bool gameOverUndo;
    /// <summary>
    /// Set by DeleteSqPwr while a delete is armed; cleared by TurnAction(8).
    /// </summary>
    public bool delSq;
    /// <summary>
    /// Set by NonblockerPwr while a non-block is armed; cleared by TurnAction(17) and whenever Undo
    /// re-enables the button.
    /// </summary>
    public bool NonBlocker;
    /// <summary>
    /// Set by undoing code 15, so that the next move undo skips popping nodesBlckd exactly once,
    /// then clears it.
    /// </summary>
    bool blockPass;

    /// <summary>
    /// Index 0 is the active enemy: it receives moves, position undos and the double-move
    /// animation. Code 16 swaps index 1 into that slot.
    /// </summary>
    public List<Pathfinding> enemys = new List<Pathfinding>();  //to stores Enemies
    /// <summary>
    /// Undoing code 2 pops the last entry here and calls UndoFreeze on it.
    /// </summary>
    public List<Pathfinding> NonFrzenemys = new List<Pathfinding>();
    /// <summary>
    /// Live targets. Placed fakes are appended at the end, so code 5 can locate them by their
    /// distance from the end. When this list is empty, EnCheck ends the level.
    /// </summary>
    public List<GameObject> targs = new List<GameObject>();     //to stores Targets
    /// <summary>
    /// Pool of unplaced fake targets: FakeTar takes from the end, undoing code 4 returns to the
    /// end, and ExtraPwr(2) adds clones.
    /// </summary>
    public List<GameObject> faketargs = new List<GameObject>(); //to stores Fake targets
    /// <summary>
    /// Stack paired one-for-one with ftarDones and nodesFakedDone; code 5 pushes to all three, and
    /// its undo pops all three.
    /// </summary>
    public List<GameObject> faketargsDone = new List<GameObject>(); //to stores used Fake targets
    /// <summary>
    /// Each entry is the fake's distance from the end of targs before it was removed, for example 2
    /// when it was second from last.
    /// </summary>
    public List<int> ftarDones = new List<int>(); //to stores used Fake targets' sequences

    /// <summary>
    /// Stack of removed targets. Codes 8 and 11 restore the top entry at the index saved on top of
    /// sqNums.
    /// </summary>
    public List<GameObject> dias = new List<GameObject>();      //to stores deleted targets
    /// <summary>
    /// Undo log of action codes: 0 and 1 are moves, 2 a freeze, 4 a fake placed, 5 a fake reached,
    /// 6 double move armed, 7 and 10 the two halves of a double move, 8 a delete, 9 an extra power,
    /// 12 a target taken, 16 an enemy swap, 17 a non-block. Codes 3, 11, 13, 14, 15 and 18 are also
    /// reversed by Undo.
    /// </summary>
    public List<int> turnsActs = new List<int>();               //to stores acts of each turn

    /// <summary>
    /// Stack of blocked nodes. A move undo pops the top and calls UndoNode for code 0 or UndoDouble
    /// for code 1. EnemCheckin pushes nodes whose self-unlock count reaches 1.
    /// </summary>
    public List<WaypointNode> nodesBlckd = new List<WaypointNode>(); //to stores blocks for each turn
    /// <summary>
    /// Nodes counting down a self-unlock. EnemCheckin calls SelfUnlock on them each turn, and a
    /// move undo calls SelfUndo. A node at sUnCount 3 leaves the list on undo.
    /// </summary>
    public List<WaypointNode> nodesSelfUnlcked = new List<WaypointNode>(); //to stores nodes for self unlock (two turns turn and back to one)
    /// <summary>
    /// Kept aligned from the end with the fakes at the end of targs: FakeTar appends to both at
    /// once, so the n-th fake from the end of targs sits on the n-th node from the end here.
    /// </summary>
    public List<WaypointNode> nodesFaked = new List<WaypointNode>(); //to stores nodes on the fake wps
    public List<WaypointNode> nodesFakedDone = new List<WaypointNode>(); //to stores used nodes on the target wps

    /// <summary>
    /// Stack of frozen enemies: code 16 pushes here, and undoing code 3 or 16 pops the top.
    /// </summary>
    public List<Pathfinding> enemsFreezed = new List<Pathfinding>();

    /// <summary>
    /// Index each removed target had in targs, so that undo can put it back in its old slot.
    /// </summary>
    public List<int> sqNums = new List<int>(); //to stores deleted targets' sequences

    //scripts
    public patrolAI[] patrolAIs;

    [Header("Undo System")]
    public Button Ftarbutton;
    public Button Freezebutton;
    public Button DoubleMbutton;
    public Button Deletebutton;
    public Button Extrabutton;

    public Button Nonblockbutton;
    public Text MoveCountTxt;    //To show the variable pwr on the screen

    /// <summary>
    /// Charge counters. Each button shows its number only at 2 or more, is tinted dark grey while
    /// at least one charge remains, and turns light grey at zero.
    /// </summary>
    public int FreezePwr;
    public int FaketarPwr;
    public int DoublePwr;
    public int deletePwr;
    public int NonBlockPwr;
    /// <summary>
    /// Records which power ExtraPwr granted (0 double, 1 freeze, 2 fake, anything else delete), so
    /// UndoExtra can take back the same one.
    /// </summary>
    int extraPowerToUndo;

    public MainCam mc;

    public Animation undoAnim;
    /// <summary>
    /// Fetched from undoAnim's object in Start. It plays at pitch 1 for power use and at 0.8 in
    /// SwSound.
    /// </summary>
    AudioSource clickSound;
    [Header("Sound System")]
    public AudioSource EnSfx;
    /// <summary>
    /// Moved to the last taken target and re-enabled by code 12.
    /// </summary>
    public Animation DiaAnim;


    /// <summary>
    /// Caps the frame rate at 30 and shows the starting "moves/par" text. Prepares each target's
    /// node, links the patrol AIs, shows the non-block count, then schedules the layout adjustment.
    /// </summary>
    void Start()
    {

        Application. targetFrameRate = 30;
        MoveCountTxt.text = moveCount.ToString() + "/" + minMoveNum.ToString();

        // Each target's parent WaypointNode prepares itself through DiaSetup.
        for (int i = 0; i < targs.Count; i++)
        {
            targs[i].GetComponentInParent<WaypointNode>().DiaSetup();
        }

        // AIRank follows array order: the first patrol gets 0, the next 1, and so on.
        if (patrolAIs.Length > 0)
        {
            for (int i = 0; i < patrolAIs.Length; i++)
            {
                patrolAIs[i].AIRank = i;
                patrolAIs[i].gmm = this;
            }
        }
        if(Nonblockbutton != null)
        {
            if(Nonblockbutton.gameObject.activeSelf == true)
            {
                // A single charge shows no number, which matches the display rule used for every
                // power button.
                if (NonBlockPwr > 1)
                {
                    Nonblockbutton.GetComponentInChildren<Text>().text = NonBlockPwr.ToString();

                }
            }
        }

        // Invoke runs it on a later frame, after the scene's Start calls, so mc.lowAsp is read
        // once the camera has set it up.
        Invoke("McLowNon", 0.01f);

        clickSound = undoAnim.GetComponent<AudioSource>();

    }

    /// <summary>
    /// On low-aspect screens, moves the non-block button, the undo button and the move counter to
    /// fixed anchored positions; the counter keeps its x and only gets a new y.
    /// </summary>
    void McLowNon()
    {
        if (mc.lowAsp)
        {
            if (Nonblockbutton != null)
            {
                Nonblockbutton.GetComponent<RectTransform>().anchoredPosition = new Vector2(75f, 88f);

            }
            undoAnim.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 91f);
            MoveCountTxt.GetComponent<RectTransform>().anchoredPosition = new Vector2(MoveCountTxt.GetComponent<RectTransform>().anchoredPosition.x, -93f);

        }
    }

    /// <summary>
    /// Appends the code before handling it, so nested calls log after it. With a double move armed,
    /// two moves log 6,0,7,0,10: the first move adds 7 and sets secDouble, and the second move sees
    /// secDouble and adds 10.
    /// </summary>
    public void TurnAction(int act)
    {
        turnsActs.Add(act);

        if(act == 0)
        {
            // Ordinary move, or the second half of a double move. In the second case code 10 is
            // logged and the double button re-enabled.
            if (doubleMove == false)
            {
                if(secDouble == true)
                {
                    secDouble = false;
                    TurnAction(10);
                }
                canClick = false;
            }
            else
            {
                canClick = false;
                secDouble = true;
                doubleMove = false;
                TurnAction(7);
            }
        }
        else if(act == 1)
        {
            if (doubleMove == false)
            {
                if (secDouble == true)
                {
                    secDouble = false;
                    TurnAction(10);
                }
                canClick = false;
            }
            else
            {
                // Unlike code 0, this first half leaves canClick unchanged.
                doubleMove = false;
                secDouble = true;
                TurnAction(7);
            }
        }
        else if (act == 2)
        {
            canFreeze = false;
            // Display rule: 3 becomes 2 with the text "2"; 2 becomes 1 with the text blank and the
            // tint dark; 1 becomes 0 with the tint light.
            FreezePwr--;
            if (FreezePwr <= 1)
            {
                Freezebutton.GetComponentInChildren<Text>().text = string.Empty;
                if (FreezePwr == 1)
                {
                    Freezebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
                }
                else
                {
                    Freezebutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
                }
            }
            else
            {
                Freezebutton.GetComponentInChildren<Text>().text = FreezePwr.ToString();
                Freezebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
            }
            Freezebutton.interactable = true;
            clickSound.pitch = 1f;
            clickSound.Play();
        }
        else if(act == 3)
        {
            // Only logged; its effect is reversed in Undo, which pops enemsFreezed.
            return;
        }
        else if(act == 4)
        {
            // Logged by FakeTar; Undo returns the fake to the pool.
            return;
        }
        else if(act == 5)
        {
            // Moves a 6 just below this 5 on top, so [...,6,5] becomes [...,5,6]. It reads the
            // second-to-last entry, so the log needs at least two entries here.
            if (turnsActs[turnsActs.Count - 2] == 6)
            {
                turnsActs.RemoveAt(turnsActs.Count - 2);
                turnsActs.Add(6);
            }

            // For each inactive fake, fromEnd is measured before the removal: with 5 targets and
            // the fake at index 3, fromEnd is 2. That selects the second-to-last node in
            // nodesFaked, and all three done stacks get their entry.
            for (int i = 0; i < targs.Count; i++)
            {
                if(targs[i].activeSelf == false)
                {
                    if(targs[i].tag == "fake")
                    {
                        faketargsDone.Add(targs[i]);
                        int fromEnd = targs.Count - i;
                        nodesFaked[nodesFaked.Count - fromEnd].undon = true;
                        ftarDones.Add(fromEnd);

                        targs.RemoveAt(i);
                        nodesFakedDone.Add(nodesFaked[nodesFaked.Count - fromEnd]);
                        nodesFaked.RemoveAt(nodesFaked.Count - fromEnd);
                    }
                }
            }

            // Enemies re-run TargetCheck after the target list has changed.
            EnemPathCheck();

        }
        else if(act == 6)
        {
            DoublePwr--;
            // Stays disabled for the armed double move; code 10 re-enables it after the second
            // half. Unlike the other powers, a single remaining charge still shows its number.
            DoubleMbutton.interactable = false;
            if (DoublePwr <= 0)
            {
                DoubleMbutton.GetComponentInChildren<Text>().text = string.Empty;
            }
            else
            {
                DoubleMbutton.GetComponentInChildren<Text>().text = DoublePwr.ToString();
            }
        }
        else if(act == 7)
        {
            // Only a marker between the halves of a double move; undoing it re-arms doubleMove.
            return;
        }
        else if(act == 8)
        {
            // Consumes the armed delete and moves each inactive target to dias. Its index goes
            // into sqNums so that undoing code 8 reinserts it in the same slot.
            deletePwr--;
            delSq = false;

            for (int i = 0; i < targs.Count; i++)
            {
                if (targs[i].activeSelf == false)
                {
                    dias.Add(targs[i]);
                    sqNums.Add(i);
                    targs.RemoveAt(i);
                }
            }
            EnemPathCheck();
            if (deletePwr <= 0)
            {
                Deletebutton.GetComponentInChildren<Text>().text = string.Empty;
                Deletebutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
            }
            else if (deletePwr == 1)
            {
                Deletebutton.GetComponentInChildren<Text>().text = string.Empty;
                Deletebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
            }
            else
            {
                Deletebutton.GetComponentInChildren<Text>().text = deletePwr.ToString();
                Deletebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
            }
            clickSound.pitch = 1f;
            clickSound.Play();
            Deletebutton.interactable = true;
        }
        else if(act == 10)
        {
            // After the second half, the tint shows whether any double charge is left.
            if(DoublePwr >= 1)
            {
                DoubleMbutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
            }
            else
            {
                DoubleMbutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
            }
            DoubleMbutton.interactable = true;
        }
        else if(act == 11)
        {
            // Pushes the target at the active enemy's targRemNum onto dias, where undoing code 11
            // takes it back from.
            dias.Add(targs[enemys[0].targRemNum]);
        }
        else if(act == 12)
        {
            // A target was taken: inactive entries leave targs, and EnCont schedules the
            // end-of-level check.
            for (int i = 0; i < targs.Count; i++)
            {
                if (targs[i].activeSelf == false)
                {
                    targs.RemoveAt(i);
                }
            }
            EnCont();

            // Deactivated before the move and reactivated after it, so the effect shows at the
            // position of the last entry in dias.
            DiaAnim.gameObject.SetActive(false);
            DiaAnim.gameObject.transform.position = dias[dias.Count - 1].transform.position;
            DiaAnim.gameObject.SetActive(true);
        }
        else if (act == 16)
        {
            // Starts at index 2, so entries flagged dline are dropped from the list without
            // touching the two enemies being swapped.
            for (int i = 2; i < enemys.Count; i++)
            {
                if(enemys[i].dline == true)
                {
                    enemys.RemoveAt(i);
                }
            }

            // Freezes enemys[1] and stacks it in enemsFreezed, leaving the current front enemy as
            // the only one of the pair. That enemy is unfrozen with the current doubleMove state.
            // This case needs at least two enemies.
            enemys[1].OnFreezed();
            enemsFreezed.Add(enemys[1]);
            enemys.RemoveAt(1);
            enemys[0].OnUnFreezed(doubleMove);
            clickSound.pitch = 1f;
            clickSound.Play();
        }
        else if (act == 17)
        {
            // Consumes the armed non-block. This button uses its own tints: 205 when empty and 101
            // while charges remain.
            NonBlockPwr--;
            NonBlocker = false;
            if (NonBlockPwr <= 0)
            {
                Nonblockbutton.GetComponentInChildren<Text>().text = string.Empty;
                Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(205, 205, 205, 255);
            }
            else if (NonBlockPwr == 1)
            {
                Nonblockbutton.GetComponentInChildren<Text>().text = string.Empty;
                Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(101, 101, 101, 255);
            }
            else
            {
                Nonblockbutton.GetComponentInChildren<Text>().text = NonBlockPwr.ToString();
                Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(101, 101, 101, 255);
            }
            clickSound.pitch = 1f;
            clickSound.Play();
            Nonblockbutton.interactable = true;
        }
    }

    /// <summary>
    /// Once moves exceed par the counter tint turns light, for example at 9/8. Undo restores the
    /// dark tint once moves are back at or under par.
    /// </summary>
    public void MoveCounter()
    {
        moveCount++;
        MoveCountTxt.text = moveCount.ToString() + "/" + minMoveNum.ToString();
        if (moveCount > minMoveNum)
        {
            MoveCountTxt.GetComponentInChildren<Image>().color = new Color32(216, 216, 216, 255);
        }
    }

    /// <summary>
    /// Reverses the top code of turnsActs. Chaining codes set canClick and call Undo again, so one
    /// press unwinds a full turn. A move, or codes 2, 4, 6, 8, 9, 16 and 17 unless they chain, end
    /// the chain. At the end of a finished undo, canClick is restored and the non-block button is
    /// re-enabled if charges remain.
    /// </summary>
    public void Undo()
    {
        // With an empty log, or while input is blocked, only the fake arming and the non-block
        // button are reset.
        if(turnsActs.Count > 0)
        {
            if (canClick == true)
            {
                if(gameOverUndo == false)
                {
                    int lastTurn = turnsActs.Count - 1;

                    canClick = false;

                    // Codes 0 and 1 are moves. moveCount drops first, so every undone move,
                    // including each half of a double move, lowers the counter.
                    if (turnsActs[lastTurn] <= 1)
                    {
                        moveCount--;
                        MoveCountTxt.text = moveCount.ToString() + "/" + minMoveNum.ToString();
                        if (moveCount <= minMoveNum)
                        {
                            MoveCountTxt.GetComponentInChildren<Image>().color = new Color32(110, 110, 110, 255);
                        }

                        // Reached with doubleMove true only after undoing code 7. That first-half
                        // move rewinds only the enemy position and chains on to code 6, popping no
                        // blocked node and undoing no self-unlock step.
                        if (doubleMove == false)
                        {

                            // After code 15 this skips popping nodesBlckd once.
                            if(blockPass == false)
                            {
                                if (turnsActs[lastTurn] == 0)
                                {
                                    nodesBlckd[nodesBlckd.Count - 1].UndoNode();
                                }
                                else if (turnsActs[lastTurn] == 1)
                                {
                                    nodesBlckd[nodesBlckd.Count - 1].UndoDouble();
                                }
                                nodesBlckd.RemoveAt(nodesBlckd.Count - 1);

                                if (overCount == true)
                                {
                                    overCount = false;
                                    canClick = true;
                                    enemys[0].UndoPos();
                                    Undo();
                                    return;
                                }
                            }
                            else
                            {
                                blockPass = false;
                            }


                            // Reverses EnemCheckin's per-turn SelfUnlock on every pending node. A
                            // node at sUnCount 3 is dropped after its SelfUndo, and i-- keeps the
                            // loop on the element that slid into slot i.
                            if (nodesSelfUnlcked.Count > 0)
                            {
                                for (int i = 0; i < nodesSelfUnlcked.Count; i++)
                                {
                                    if (nodesSelfUnlcked[i].sUnCount == 3)
                                    {
                                        nodesSelfUnlcked[i].SelfUndo();
                                        nodesSelfUnlcked.RemoveAt(i);
                                        i--;
                                    }
                                    else
                                    {
                                        nodesSelfUnlcked[i].SelfUndo();
                                    }
                                }
                            }

                            if (patrolAIs.Length > 0)
                            {
                                for (int i = 0; i < patrolAIs.Length; i++)
                                {
                                    patrolAIs[i].UndoPos();
                                }
                            }

                        }
                        else
                        {
                            turnsActs.RemoveAt(lastTurn);
                            canClick = true;
                            enemys[0].UndoPos();
                            Undo();
                            return;
                        }

                        turnsActs.RemoveAt(lastTurn);
                        // Undoing the second half of a double move (log ...,6,0,7,0,10): code 10
                        // sets secDouble, this branch rewinds and chains to 7, code 7 re-arms
                        // doubleMove, the first move chains on, and code 6 refunds the charge.
                        if (secDouble == true)
                        {
                            canClick = true;
                            enemys[0].UndoDD();
                            enemys[0].UndoPos();
                            Undo();
                            return;
                        }
                        else
                        {
                            enemys[0].UndoPos();

                        }
                    }
                    else if (turnsActs[lastTurn] == 2)
                    {
                        FreezePwr++;
                        turnsActs.RemoveAt(lastTurn);
                        Freezebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
                        if (FreezePwr <= 1)
                        {
                            Freezebutton.GetComponentInChildren<Text>().text = string.Empty;
                            if (FreezePwr == 0)
                            {
                                Freezebutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
                            }
                        }
                        else
                        {
                            Freezebutton.GetComponentInChildren<Text>().text = FreezePwr.ToString();
                        }
                        NonFrzenemys[NonFrzenemys.Count - 1].UndoFreeze();
                        NonFrzenemys.RemoveAt(NonFrzenemys.Count - 1);

                    }
                    else if (turnsActs[lastTurn] == 3)
                    {
                        turnsActs.RemoveAt(lastTurn);
                        enemsFreezed[enemsFreezed.Count - 1].UndoFreeze();
                        enemsFreezed.RemoveAt(enemsFreezed.Count - 1);
                        canClick = true;
                        Undo();
                        return;
                    }
                    else if (turnsActs[lastTurn] == 4)
                    {
                        turnsActs.RemoveAt(lastTurn);
                        canFake = false;
                        targs[targs.Count - 1].SetActive(false);
                        faketargs.Add(targs[targs.Count - 1]);
                        nodesFaked[nodesFaked.Count - 1].undon = false;
                        nodesFaked[nodesFaked.Count - 1].OutFakeColor();
                        nodesFaked.RemoveAt(nodesFaked.Count - 1);
                        targs.RemoveAt(targs.Count - 1);
                        FaketarPwr++;

                        if(FaketarPwr >= 2)
                        {
                            Ftarbutton.GetComponentInChildren<Text>().text = FaketarPwr.ToString();
                        }

                        Ftarbutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);

                        // Each enemy's target and path lists are rebuilt from targs. During an
                        // armed double move it continues to the previous code instead.
                        if (doubleMove == false)
                        {
                            for (int i = 0; i < enemys.Count; i++)
                            {
                                enemys[i].targets.Clear();
                                enemys[i].Path.Clear();
                                for (int j = 0; j < targs.Count; j++)
                                {
                                    enemys[i].targets.Add(targs[j]);
                                }
                            }
                        }
                        else
                        {
                            canClick = true;
                            Undo();
                            return;
                        }
                    }
                    else if (turnsActs[lastTurn] == 5)
                    {
                        turnsActs.RemoveAt(lastTurn);
                        undOnE = true;

                        nodesFaked.Insert(nodesFaked.Count - ftarDones[ftarDones.Count - 1] + 1, nodesFakedDone[nodesFakedDone.Count - 1]);
                        // After the insert, Count - fromEnd is the node just reinserted, which
                        // becomes marked undon again.
                        nodesFaked[nodesFaked.Count - ftarDones[ftarDones.Count - 1]].undon = true;

                        if (overUndon == true)
                        {
                            nodesFaked[nodesFaked.Count - 1].OnEnColor();
                            nodesFaked[nodesFaked.Count - 1].OutEnColor();
                            overUndon = false;
                        }

                        nodesFakedDone.RemoveAt(nodesFakedDone.Count - 1);

                        // The fake reappears and goes back into targs before the three done stacks
                        // are popped together.
                        faketargsDone[faketargsDone.Count - 1].gameObject.SetActive(true);
                        targs.Insert(targs.Count - ftarDones[ftarDones.Count - 1] + 1, faketargsDone[faketargsDone.Count - 1]);

                        ftarDones.RemoveAt(ftarDones.Count - 1);
                        faketargsDone.RemoveAt(faketargsDone.Count - 1);

                        canClick = true;
                        Undo();
                        return;
                    }
                    else if (turnsActs[lastTurn] == 6)
                    {
                        turnsActs.RemoveAt(lastTurn);
                        DoublePwr++;
                        enemys[0].UndoDoubleAnim();
                        if (DoublePwr >= 2)
                        {
                            DoubleMbutton.GetComponentInChildren<Text>().text = DoublePwr.ToString();
                        }
                        DoubleMbutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
                        DoubleMbutton.interactable = true;
                        doubleMove = false;

                        // ExtraPwr(0) logs 9 and then 6, so when 9 lies underneath, the granted
                        // charge is also taken back.
                        if(lastTurn >= 1)
                        {
                            if(turnsActs[turnsActs.Count - 1] == 9)
                            {
                                canClick = true;
                                Undo();
                                return;
                            }
                        }
                    }
                    else if (turnsActs[lastTurn] == 7)
                    {
                        // Re-arms the double move between its halves and chains to the first-half
                        // move.
                        turnsActs.RemoveAt(lastTurn);
                        doubleMove = true;
                        secDouble = false;
                        canClick = true;
                        nodesFakedDone[nodesFakedDone.Count - 1]?.OutOnDD();
                        nodesFakedDone.RemoveAt(nodesFakedDone.Count - 1);
                        Undo();
                        return;
                    }
                    else if (turnsActs[lastTurn] == 8)
                    {
                        // Restores the deleted target at its saved index and rebuilds every
                        // enemy's targets and path.
                        turnsActs.RemoveAt(lastTurn);

                        deletePwr++;
                        dias[dias.Count - 1].SetActive(true);
                        targs.Insert(sqNums[sqNums.Count - 1], dias[dias.Count - 1]);

                        for (int i = 0; i < enemys.Count; i++)
                        {
                            enemys[i].targets.Clear();
                            enemys[i].Path.Clear();
                            for (int j = 0; j < targs.Count; j++)
                            {
                                enemys[i].targets.Add(targs[j]);
                            }
                        }

                        // Two dias entries are popped here: first the restored target, then the
                        // entry beneath it, whose parent node gets UndoDelete.
                        sqNums.RemoveAt(sqNums.Count - 1);
                        dias.RemoveAt(dias.Count - 1);

                        dias[dias.Count - 1].GetComponentInParent<WaypointNode>().UndoDelete();
                        dias.RemoveAt(dias.Count - 1);

                        if (deletePwr >= 2)
                        {
                            Deletebutton.GetComponentInChildren<Text>().text = deletePwr.ToString();
                        }
                        Deletebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);

                    }
                    else if (turnsActs[lastTurn] == 9)
                    {
                        turnsActs.RemoveAt(lastTurn);
                        // The charge removal runs 0.1 s later in UndoExtra; this Undo still
                        // re-enables input at its end right away.
                        Invoke("UndoExtra", 0.1f);
                    }
                    else if (turnsActs[lastTurn] == 10)
                    {
                        // Puts the double move back into its second half, with the button disabled
                        // and greyed, and continues to the move below.
                        turnsActs.RemoveAt(lastTurn);
                        DoubleMbutton.interactable = false;
                        secDouble = true;
                        DoubleMbutton.GetComponentInChildren<Image>().color = new Color32(137, 136, 135, 255);
                        canClick = true;
                        Undo();
                        return;
                    }
                    else if (turnsActs[lastTurn] == 11)
                    {
                        // Reinserts the top dias entry at the top sqNums index, rebuilds enemy
                        // targets, and pops both stacks.
                        turnsActs.RemoveAt(lastTurn);

                        targs.Insert(sqNums[sqNums.Count - 1], dias[dias.Count - 1]);

                        for (int i = 0; i < enemys.Count; i++)
                        {
                            enemys[i].targets.Clear();
                            enemys[i].Path.Clear();
                            for (int j = 0; j < targs.Count; j++)
                            {
                                enemys[i].targets.Add(targs[j]);
                            }
                        }

                        sqNums.RemoveAt(sqNums.Count - 1);
                        dias.RemoveAt(dias.Count - 1);

                        canClick = true;
                        Undo();
                        return;
                    }
                    else if(turnsActs[lastTurn] == 12)
                    {
                        turnsActs.RemoveAt(lastTurn);

                        // The taken target comes back and its node's diaHex flag is set again.
                        dias[dias.Count - 1].SetActive(true);

                        dias[dias.Count - 1].GetComponentInParent<WaypointNode>().diaHex = true;
                        // Back before the placed fakes, which TurnAction(5) counts from the end.
                        targs.Insert(targs.Count - nodesFaked.Count, dias[dias.Count - 1]);

                        // Only active targets are handed to the enemies, so inactive entries in
                        // targs stay unassigned.
                        for (int i = 0; i < enemys.Count; i++)
                        {
                            enemys[i].targets.Clear();
                            enemys[i].Path.Clear();
                            for (int j = 0; j < targs.Count; j++)
                            {
                                if(targs[j].activeSelf == true)
                                {
                                    enemys[i].targets.Add(targs[j]);
                                }
                                
                            }
                        }

                        dias.RemoveAt(dias.Count - 1);

                        canClick = true;
                        Undo();
                        return;
                    }
                    else if (turnsActs[lastTurn] == 13)
                    {
                        // Pops and unblocks the top blocked node, then keeps unwinding.
                        turnsActs.RemoveAt(lastTurn);
                        nodesBlckd[nodesBlckd.Count - 1].UndoNode();
                        nodesBlckd.RemoveAt(nodesBlckd.Count - 1);
                        canClick = true;
                        Undo();
                        return;
                    }
                    else if (turnsActs[lastTurn] == 14)
                    {    //unblock selfUnlock
                        // Returns the top blocked node to the self-unlock list.
                        turnsActs.RemoveAt(lastTurn);
                        nodesSelfUnlcked.Add(nodesBlckd[nodesBlckd.Count - 1]);
                        nodesBlckd.RemoveAt(nodesBlckd.Count - 1);
                        canClick = true;
                        Undo();
                        return;
                    }
                    else if (turnsActs[lastTurn] == 15)
                    {    //double unblock selfUnlock
                        // Makes the move undo further down skip its nodesBlckd pop.
                        turnsActs.RemoveAt(lastTurn);
                        blockPass = true;
                        canClick = true;
                        Undo();
                        return;

                    }
                    else if (turnsActs[lastTurn] == 16)   //freezed enemy resume
                    {
                        // Reverses code 16: the current front enemy is frozen, the last frozen one
                        // goes back to index 0 and is unfrozen.
                        turnsActs.RemoveAt(lastTurn);
                        enemys[0].OnFreezed();
                        enemys.Insert(0, enemsFreezed[enemsFreezed.Count - 1]);
                        enemys[0].OnUnFreezed(doubleMove);
                        enemsFreezed.RemoveAt(enemsFreezed.Count - 1);
                    }
                    else if (turnsActs[lastTurn] == 17)        //signalpower
                    {
                        turnsActs.RemoveAt(lastTurn);

                        // Scans from the end and restores only the most recent node at sUnCount 3.
                        for (int i = nodesSelfUnlcked.Count - 1; i > -1; i--)
                        {
                            if (nodesSelfUnlcked[i].sUnCount == 3)
                            {
                                nodesSelfUnlcked[i].SelfUndo();
                                nodesSelfUnlcked.RemoveAt(i);

                                break;
                            }
                        }

                        NonBlockPwr++;
                        if (NonBlockPwr >= 2)
                        {
                            Nonblockbutton.GetComponentInChildren<Text>().text = NonBlockPwr.ToString();
                        }
                        Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(101, 101, 101, 255);

                        // If code 6 lies underneath, it chains on so that the double move armed in
                        // the same turn is refunded too.
                        if (lastTurn >= 1)
                        {
                            if (turnsActs[turnsActs.Count - 1] == 6)
                            {
                                canClick = true;
                                Undo();
                                return;
                            }
                        }

                    }
                    else if (turnsActs[lastTurn] == 18)
                    {
                        // Like code 14, but the node is also flagged unblocking before it leaves
                        // nodesBlckd.
                        turnsActs.RemoveAt(lastTurn);
                        nodesSelfUnlcked.Add(nodesBlckd[nodesBlckd.Count - 1]);
                        nodesBlckd[nodesBlckd.Count - 1].unblocking = true;
                        nodesBlckd.RemoveAt(nodesBlckd.Count - 1);
                        canClick = true;
                        Undo();
                        return;
                    }
                    // Only codes that do not chain reach here; charges left re-enable the
                    // non-block button.
                    if (NonBlockPwr >= 1)
                    {
                        if(Nonblockbutton != null)
                        {
                            NonBlocker = false;
                            Nonblockbutton.interactable = true;
                            Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(101, 101, 101, 255);
                        }

                    }
                    canClick = true;
                }
                else
                {
                    // Leaves game-over mode: the animation stops, the flag clears, targets
                    // reactivate, and the call repeats as a normal undo. GameOver left canClick
                    // true for this.
                    undoAnim.Stop();
                    gameOverUndo = false;
                    // Brings back the target that the piece's step took.
                    foreach (GameObject t in targs) t.SetActive(true);
                    Undo();
                }
            }
            else
            {
                canFake = false;
                if (NonBlockPwr >= 1)
                {
                    NonBlocker = false;
                    Nonblockbutton.interactable = true;
                    Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(101, 101, 101, 255);
                }
            }

        }
        else
        {
            canFake = false;
            if (NonBlockPwr >= 1)
            {
                NonBlocker = false;
                Nonblockbutton.interactable = true;
                Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(101, 101, 101, 255);
            }
        }

    }

    /// <summary>
    /// The active enemy moves toward htg; its sound starts 0.4 s later.
    /// </summary>
    public void EnemMove(Transform htg)
    {
        enemys[0].TriaMove(htg);
        Invoke("EnSPlay", 0.4f);
    }

    /// <summary>
    /// Per-turn step. Pending self-unlocks advance, and a node that reaches sUnCount 1 moves to
    /// nodesBlckd. Otherwise, if no enemy has targets left, game-over mode starts. Then patrols
    /// move and NextTurn is scheduled.
    /// </summary>
    public void EnemCheckin()
    {
        // The empty-target check below only runs in turns when no self-unlock is pending.
        if(nodesSelfUnlcked.Count > 0)
        {
            for (int i = 0; i < nodesSelfUnlcked.Count; i++)
            {
                if(nodesSelfUnlcked[i].sUnCount == 1)
                {
                    nodesBlckd.Add(nodesSelfUnlcked[i]);
                    nodesBlckd[nodesBlckd.Count - 1].SelfUnlock();
                    nodesSelfUnlcked.RemoveAt(i);
                    i--;
                }
                else
                {
                    nodesSelfUnlcked[i].SelfUnlock();
                }
            }
        }
        else if(FreezePwr > -1)
        {
            bool anyTargets = false;
            for (int i = 0; i < enemys.Count; i++)
            {
                if(enemys[i].targets.Count > 0)
                {
                    anyTargets = true;
                }
            }

            if(anyTargets == false)
            {
                gameOverUndo = true;
                undoAnim.Play();
            }
        }

        if (patrolAIs.Length > 0)
        {
            // Enemies wait 0.6 s after patrols move, or 1 s if any patrol is a doubler, and only
            // 0.05 s when there are no patrols.
            float turnDelay = 0.6f;
            for (int i = 0; i < patrolAIs.Length; i++)
            {
                patrolAIs[i].PatrolMove();

                if (patrolAIs[i].doubler == true)
                {
                    turnDelay = 1f;
                }
            }
            Invoke("NextTurn", turnDelay);
        }
        else
        {
            Invoke("NextTurn", 0.05f);
        }
    }

    /// <summary>
    /// Each enemy takes its next step.
    /// </summary>
    void NextTurn()
    {
        for (int i = 0; i < enemys.Count; i++)
        {
            enemys[i].MoveOn();
        }
    }

    public void SwSound()
    {
        clickSound.pitch = 0.8f;
        clickSound.Play();
    }

    public void EnemPathF()
    {
        canClick = false;
    }

    /// <summary>
    /// The pitch is set even when a clip is already playing, and only a silent source starts
    /// playing.
    /// </summary>
    public void EnSPlay()
    {
        EnSfx.pitch = 1.3f;
        if(EnSfx.isPlaying == false)
        {
            EnSfx.Play();
        }
    }
    public void EnSDDPlay()
    {
        EnSfx.pitch = 0.3f;
        if (EnSfx.isPlaying == false)
        {
            EnSfx.Play();
        }
    }

    public void CanClickCont()
    {
        canClick = true;
    }

    /// <summary>
    /// Asks each enemy to re-check its targets; an empty list does nothing.
    /// </summary>
    public void EnemPathCheck()
    {
        if(enemys.Count >= 1)
        {
            for (int i = 0; i < enemys.Count; i++)
            {
                enemys[i].TargetCheck();
            }

        }
    }

    /// <summary>
    /// Places the last pooled fake at pos. It appends to targs and nodesFaked together so their
    /// ends stay aligned, adds the fake to every enemy's targets, and logs code 4. The pool must
    /// not be empty.
    /// </summary>
    public void FakeTar(WaypointNode pos)
    {
        int last = faketargs.Count - 1;
        faketargs[last].gameObject.transform.position = pos.position;
        faketargs[last].gameObject.SetActive(true);
        nodesFaked.Add(pos);
        targs.Add(faketargs[last]);

        for (int i = 0; i < enemys.Count; i++)
        {
            enemys[i].targets.Add(faketargs[last]);
        }
        canFake = false;
        faketargs.RemoveAt(last);
        FaketarPwr--;
        // Same display rule as freeze: blank text at 1 or less, light tint at 0.
        if (FaketarPwr <= 1)
        {
            Ftarbutton.GetComponentInChildren<Text>().text = string.Empty;
            if (FaketarPwr == 1)
            {
                Ftarbutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
            }
            else
            {
                Ftarbutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
            }
        }
        else
        {
            Ftarbutton.GetComponentInChildren<Text>().text = FaketarPwr.ToString();
            Ftarbutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
        }
        Ftarbutton.interactable = true;
        TurnAction(4);
        clickSound.pitch = 1f;
        clickSound.Play();

    }

    /// <summary>
    /// Arms fake placement and greys the button while a charge exists; in game-over mode it only
    /// shakes the camera.
    /// </summary>
    public void FakeTarPwr()
    {
        if (gameOverUndo == false)
        {
            if (FaketarPwr >= 1)
            {
                canFake = true;
                Ftarbutton.interactable = false;
                Ftarbutton.GetComponentInChildren<Image>().color = new Color32(137, 136, 135, 255);
            }
        }
        else
        {
            mc.DoShake();
        }
    }

    /// <summary>
    /// Ignored while a freeze is already armed; otherwise it works like FakeTarPwr.
    /// </summary>
    public void FreezeEnPwr()
    {
        if (canFreeze == false)
        {
            if (gameOverUndo == false)
            {
                if (FreezePwr >= 1)
                {
                    canFreeze = true;
                    Freezebutton.interactable = false;
                    Freezebutton.GetComponentInChildren<Image>().color = new Color32(137, 136, 135, 255);
                }
            }
            else
            {
                mc.DoShake();
            }
        }
    }

    /// <summary>
    /// Arms a delete in the same way; TurnAction(8) consumes it.
    /// </summary>
    public void DeleteSqPwr()
    {
        if (delSq == false)
        {
            if (gameOverUndo == false)
            {
                if (deletePwr >= 1)
                {
                    delSq = true;
                    Deletebutton.interactable = false;
                    Deletebutton.GetComponentInChildren<Image>().color = new Color32(137, 136, 135, 255);
                }
            }
            else
            {
                mc.DoShake();
            }
        }
    }

    /// <summary>
    /// Arms a non-block in the same way, with this button's own grey.
    /// </summary>
    public void NonblockerPwr()
    {
        if (NonBlocker == false)
        {
            if (gameOverUndo == false)
            {
                if (NonBlockPwr >= 1)
                {
                    NonBlocker = true;
                    Nonblockbutton.interactable = false;
                    Nonblockbutton.GetComponentInChildren<Image>().color = new Color32(160, 159, 158, 255);
                }
            }
            else
            {
                mc.DoShake();
            }
        }
    }

    /// <summary>
    /// Grants one charge of a power and arms it immediately through that power's own button
    /// handler. Code 9 is logged first, so it sits under the code the power logs, such as 6.
    /// </summary>
    public void ExtraPwr(int power)
    {
        if(power == 0)
        {
            // A double move is refused with a camera shake while the double button is disabled,
            // for example between the halves of a double move.
            if(DoubleMbutton.interactable == false)
            {
                mc.DoShake();

                return;
            }
        }

        if (gameOverUndo == false)
        {
            Extrabutton.interactable = false;
            TurnAction(9);

            extraPowerToUndo = power;
            if (extraPowerToUndo == 0)
            {
                DoublePwr++;
                // The count is written even when it is 1, unlike the usual display rule.
                DoubleMbutton.GetComponentInChildren<Text>().text = DoublePwr.ToString();
                DoubleMbutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);

                DoubleMbutton.gameObject.SetActive(true);
                DoubleMPwr();
            }
            else if (extraPowerToUndo == 1)
            {
                FreezePwr++;
                if (FreezePwr == 1)
                {
                    Freezebutton.GetComponentInChildren<Text>().text = string.Empty;
                    Freezebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
                }
                else
                {
                    Freezebutton.GetComponentInChildren<Text>().text = FreezePwr.ToString();
                }

                Freezebutton.gameObject.SetActive(true);
                FreezeEnPwr();
            }
            else if (extraPowerToUndo == 2)
            {
                // The new fake is cloned from the pool if any charge remains, else from a used
                // fake, else from the last target. Every clone is placed at (0, -7, -1).
                if (FaketarPwr >= 1)
                {
                    GameObject ok = Instantiate(faketargs[0], new Vector3(0, -7f, -1f), Quaternion.identity);
                    faketargs.Add(ok);
                }
                else if(faketargsDone.Count >= 1)
                {
                    GameObject ok1 = Instantiate(faketargsDone[0], new Vector3(0, -7f, -1f), Quaternion.identity);
                    faketargs.Add(ok1);
                }
                else
                {
                    GameObject ok1 = Instantiate(targs[targs.Count - 1], new Vector3(0, -7f, -1f), Quaternion.identity);
                    faketargs.Add(ok1);
                }

                FaketarPwr++;
                if(FaketarPwr == 1)
                {
                    Ftarbutton.GetComponentInChildren<Text>().text = string.Empty;
                    Ftarbutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
                }
                else
                {
                    Ftarbutton.GetComponentInChildren<Text>().text = FaketarPwr.ToString();
                }

                Ftarbutton.gameObject.SetActive(true);
                FakeTarPwr();
            }
            else
            {
                deletePwr++;

                if (deletePwr == 1)
                {
                    Deletebutton.GetComponentInChildren<Text>().text = string.Empty;
                    Deletebutton.GetComponentInChildren<Image>().color = new Color32(112, 112, 112, 255);
                }
                else
                {
                    Deletebutton.GetComponentInChildren<Text>().text = deletePwr.ToString();
                }

                Deletebutton.gameObject.SetActive(true);
                DeleteSqPwr();
            }
        }
        else
        {
            mc.DoShake();
        }
    }

    /// <summary>
    /// Runs 0.1 s after code 9 is undone and takes back the charge ExtraPwr granted. Text is blank
    /// at 1, and the tint turns light at 0.
    /// </summary>
    void UndoExtra()
    {
        Extrabutton.interactable = true;
        if (extraPowerToUndo == 0)
        {
            DoublePwr--;
            // If a double move is still armed (6) or between halves (7), the button stays
            // disabled; after a 7, secDouble is restored too.
            if (turnsActs.Count >= 1)
            {
                if (turnsActs[turnsActs.Count - 1] == 6)
                {
                    DoubleMbutton.interactable = false;
                }
                else if (turnsActs[turnsActs.Count - 1] == 7)
                {
                    DoubleMbutton.interactable = false;
                    secDouble = true;
                }
            }
            if (DoublePwr == 1)
            {
                DoubleMbutton.GetComponentInChildren<Text>().text = string.Empty;
            }
            else if (DoublePwr == 0)
            {
                DoubleMbutton.GetComponentInChildren<Text>().text = string.Empty;
                DoubleMbutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
            }
            else
            {
                DoubleMbutton.GetComponentInChildren<Text>().text = DoublePwr.ToString();
            }
        }
        else if (extraPowerToUndo == 1)
        {
            FreezePwr--;
            if (FreezePwr == 1)
            {
                Freezebutton.GetComponentInChildren<Text>().text = string.Empty;
            }
            else if (FreezePwr == 0)
            {
                Freezebutton.GetComponentInChildren<Text>().text = string.Empty;
                Freezebutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
            }
            else
            {
                Freezebutton.GetComponentInChildren<Text>().text = FreezePwr.ToString();
            }
        }
        else if (extraPowerToUndo == 2)
        {
            FaketarPwr--;
            // Destroys the last pooled fake, which is the clone ExtraPwr(2) added if it was never
            // placed.
            Destroy(faketargs[faketargs.Count - 1]);
            faketargs.RemoveAt(faketargs.Count - 1);

            if (FaketarPwr == 1)
            {
                Ftarbutton.GetComponentInChildren<Text>().text = string.Empty;
            }
            else if (FaketarPwr == 0)
            {
                Ftarbutton.GetComponentInChildren<Text>().text = string.Empty;
                Ftarbutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
            }
            else
            {
                Ftarbutton.GetComponentInChildren<Text>().text = FaketarPwr.ToString();
            }
        }
        else
        {

            deletePwr--;

            if (deletePwr == 1)
            {
                Deletebutton.GetComponentInChildren<Text>().text = string.Empty;
            }
            else if (deletePwr == 0)
            {
                Deletebutton.GetComponentInChildren<Text>().text = string.Empty;
                Deletebutton.GetComponentInChildren<Image>().color = new Color32(187, 185, 184, 255);
            }
            else
            {
                Deletebutton.GetComponentInChildren<Text>().text = deletePwr.ToString();
            }
        }
    }

    /// <summary>
    /// Arms the double move only once. It logs code 6 and starts the enemy's double-move animation.
    /// </summary>
    public void DoubleMPwr()
    {
        if (doubleMove == false)
        {
            doubleMove = true;
            TurnAction(6);
            enemys[0].DDPlay();
            DoubleMbutton.GetComponentInChildren<Image>().color = new Color32(137, 136, 135, 255);
        }
    }

    /// <summary>
    /// Cancelling first means repeated calls within 0.2 s lead to a single EnCheck; mc.sliding
    /// stays true until then.
    /// </summary>
    public void EnCont()
    {
        CancelInvoke("EnCheck");
        mc.sliding = true;
        Invoke("EnCheck", 0.2f);
    }

    /// <summary>
    /// Each call pushes the reset of undOnE another 0.3 s into the future.
    /// </summary>
    public void UndonF()
    {
        CancelInvoke("UndonFa");
        Invoke("UndonFa", 0.3f);
    }

    void UndonFa()
    {
        undOnE = false;
    }

    /// <summary>
    /// Any remaining target re-enables input and stops the slide. With no enemies the loop body
    /// never runs, so LvlCont is scheduled whatever targets remain.
    /// </summary>
    void EnCheck()
    {
        for (int i = 0; i < enemys.Count; i++)
        {
            if (targs.Count > 0)
            {
                canClick = true;
                mc.sliding = false;
                return;
            }
        }

        CancelInvoke("LvlCont");
        Invoke("LvlCont", 0.4f);

    }

    /// <summary>
    /// Par check: 7 moves with par 8 sets minMoved. mc.NextLvl gets the result, and the next level
    /// proceeds 2 s later.
    /// </summary>
    public void LvlCont()
    {
        if (moveCount <= minMoveNum)
        {
            minMoved = true;
        }

        mc.NextLvl(minMoved);
        Invoke("ProceedNext", 2f);


    }

    /// <summary>
    /// When raInt is 1, or there is no ad manager, the level loads directly; otherwise an
    /// interstitial ad is shown.
    /// </summary>
    public void ProceedNext()
    {
        if (Adm != null)
        {
            if (Adm.raInt == 1)
            {
                mc.LoadingLvl();
            }
            else
            {
                Adm.ShowInterstitial();
            }
        }
        else
        {
            mc.LoadingLvl();
        }

    }

    /// <summary>
    /// Enters game-over mode with input left open, so that the undo button, now tinted and
    /// animated, is the way back.
    /// </summary>
    public void GameOver()
    {
        gameOverUndo = true;
        overUndon = true;
        canClick = true;
        undoAnim.Play();
        mc.DoSlientShake();
        undoAnim.GetComponentInChildren<Image>().color = new Color32(185, 185, 185, 255);

    }

    public void CamShake()
    {
        mc.DoShake();
    }
}
