/*
 * Plays the game's level scenes through Host and Engine and checks the state after scripted turns.
 * Each test starts a level with Host.Start and then feeds text commands such as tap, click, swipe,
 * wait and key through Do, which splits each command on spaces and passes the words to
 * Host.Command. Objects are looked up by their scene names through Engine.Find, both to read
 * components with Get and positions with At. Board turns every active node, every active piece,
 * the patrol, the move counter, the power counts and the targets into one string, so each undo
 * test compares the whole state before and after a turn with a single equality.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level, played through the level scene as the example host builds it.</summary>
public class LevelTests
{
    /// <summary>
    /// A command is one string of words separated by single spaces. The undo theory keeps several
    /// commands in one ';'-joined string and splits them before calling this, so no command may
    /// contain ';'.
    /// </summary>
    internal static void Do(params string[] commands)
    {
        foreach (string c in commands) Host.Command(c.Split(' '));
    }

    /// <summary>
    /// Takes the first component of type T on the object that Engine.Find returns for the name.
    /// </summary>
    internal static T Get<T>(string name) { return Engine.Find(name).GetComponent<T>(); }
    /// <summary>
    /// Evaluated again on each read, so after Host.Start or a scene load it gives the new scene's
    /// manager, not one held from earlier.
    /// </summary>
    static GameManager Gm { get { return Get<GameManager>("GameManager"); } }
    static Vector3 At(string name) { return Engine.Find(name).transform.position; }

    /// <summary>Five moves that collect both targets of the board, each given the time a turn takes.</summary>
    static readonly string[] Win = { "tap Node1", "wait 1", "tap Node7", "wait 1", "tap Node4", "wait 1", "tap Node8", "wait 1", "tap Node19", "wait 6" };

    /// <summary>Everything a turn can change on the board, as text.</summary>
    static string Board()
    {
        // FindObjectsOfType lists only objects active in the hierarchy, so a node or piece
        // switched off by a turn drops out of the string. Cost is printed with two decimals, so
        // float differences below that do not make two states differ.
        var nodes = Object.FindObjectsOfType<WaypointNode>().Select(n =>
            $"{n.ID}:{n.walkable}{n.onEnem}{n.diaHex}{n.nonBlock}{n.doubl}{n.sUnCount}{n.cost:0.00}");
        var pieces = Object.FindObjectsOfType<Pathfinding>().Select(p =>
            $"{p.name}{p.transform.position}{p.freezeTurn}{p.dline}{p.freezed}");
        var patrol = Get<patrolAI>("Patrol");
        GameManager gm = Gm;
        // The targets are sorted on their name plus active flag, so their order in targs does not
        // matter, while a target that was switched off shows up as False.
        return string.Join(" ", nodes.Concat(pieces)) + $" patrol{patrol.transform.position}{patrol.nextNode}{patrol.reversed}" +
            $" {gm.MoveCountTxt.text} {gm.FreezePwr}{gm.FaketarPwr}{gm.DoublePwr}{gm.deletePwr}{gm.NonBlockPwr}" +
            string.Join(",", gm.targs.Select(t => t.name + t.activeSelf).OrderBy(t => t));
    }

    [Fact]
    public void StartMarksTargetsGivesThePatrolItsManagerAndHighlightsTheMoves()
    {
        Host.Start("1.2");
        Assert.True(Get<WaypointNode>("Node4").diaHex);
        Assert.Same(Gm, Get<patrolAI>("Patrol").gmm);
        // The counter starts at "0/5" in level 1.2; the move test expects "2/5" after two moves.
        Assert.Equal("0/5", Gm.MoveCountTxt.text);
        Assert.Equal("highlighted", Get<SpriteRenderer>("Hex1").sprite.name);
    }

    [Fact]
    public void TapOrSwipeMovesThePieceWhichThenStepsTowardItsTargetAndAnyOtherTapShakes()
    {
        Host.Start("1.2");
        // The camera position is read before any move, so the shake after the tap on Node3 shows
        // up as a change after one frame.
        Vector3 cam = At("MainCamera");
        Engine.Tap(Engine.Find("Node3"));
        Engine.Frame();
        Assert.NotEqual(cam, At("MainCamera"));
        // Each wait 1 gives a turn time to finish before the next command.
        Do("wait 1", "tap Node1", "wait 1");
        Assert.Equal(At("Node2"), At("Piece"));
        Assert.False(Get<WaypointNode>("Node1").walkable);
        // The swipe counts as the second move: afterwards the piece is on Node3 and the counter
        // reads "2/5".
        Do("swipe Piece 100 100", "wait 1");
        Assert.Equal(At("Node3"), At("Piece"));
        Assert.Equal("2/5", Gm.MoveCountTxt.text);
    }

    [Fact]
    public void CollectingEveryTargetWithinParSavesTwoShowsTheAdAndLoadsTheNextLevel()
    {
        Host.Start("1.2");
        // After three of the five moves, only Target19 is left in targs.
        Do(Win.Take(6).ToArray());
        Assert.Equal(new[] { "Target19" }, Gm.targs.Select(t => t.name));
        Do(Win.Skip(6).ToArray());
        Assert.Equal(2, PlayerPrefs.GetInt("1.2"));
        Assert.Contains("ads: interstitial shown", Engine.Log);
        Assert.Equal("1.3", Engine.ActiveScene);
        // The level is played again with the ad manager set to null, so the win must still load
        // 1.3 without it.
        Host.Start("1.2");
        Gm.Adm = null;
        Do(Win);
        Assert.Equal("1.3", Engine.ActiveScene);
    }

    [Fact]
    public void OverParWinSavesOneAndWithAdsRemovedNoAdIsShown()
    {
        Host.Start("3.19");
        // rmvd is set after the first start and then the scene is loaded again, so the flag is in
        // place before the level's objects start.
        PlayerPrefs.SetInt("rmvd", 1);
        Engine.LoadScene("3.19");
        // Par is lowered to 4, so the five-move Win ends over par.
        Gm.minMoveNum = 4;
        Do("wait 1");
        Do(Win);
        Assert.Equal(1, PlayerPrefs.GetInt("3.19"));
        Assert.DoesNotContain("ads: interstitial shown", Engine.Log);
        Assert.Equal("Lvls", Engine.ActiveScene);
    }

    [Fact]
    public void StepOntoARealTargetIsGameOverAndUndoBringsItBack()
    {
        Host.Start("1.2");
        Do("tap Node1", "wait 1");
        // The snapshot is taken after one full turn, and Undo must restore this state.
        string before = Board();
        Do("tap Node3", "wait 1");
        Assert.True(Gm.gameOverUndo);
        Assert.False(Engine.Find("Target4").activeSelf);
        // Board includes FreezePwr, so this click during the game-over state must leave it at 1
        // for the comparison after Undo to hold.
        Do("click Freeze");
        Assert.Equal(1, Gm.FreezePwr);
        Assert.False(Gm.canFreeze);
        Do("click Undo", "wait 1");
        Assert.Equal(before, Board());
    }

    /// <summary>
    /// setup runs before the snapshot and turn after it. undos is how many Undo clicks, each
    /// followed by wait 1, must bring back the snapshot exactly.
    /// </summary>
    [Theory]
    [InlineData("", "tap Node1", 1)]                                      // a move, a step and a burn
    [InlineData("", "tap Node5", 1)]                                      // a switch node opens node 16
    [InlineData("tap Node1;wait 1;tap Node7;wait 1", "tap Node4", 1)]     // a target collected, a self-unblocking tick
    [InlineData("", "click Fake;tap Node2;tap Node1", 2)]                 // a fake target, consumed by the step
    [InlineData("", "click Delete;tap Node4", 1)]                         // a deleted target
    [InlineData("", "click Freeze;tap Piece;tap Node1", 2)]               // a frozen piece's counting turn
    [InlineData("click Freeze;tap Piece;tap Node1;wait 1", "tap Node2", 1)] // the thawing turn
    [InlineData("", "click Double;tap Node1;tap Node2", 1)]               // a double move
    [InlineData("tap Node5;wait 1", "tap Node6;tap Node2", 1)]           // the double node
    [InlineData("", "click NonBlock;tap Node5;tap Node5", 2)]             // a non-blocking node passes the turn
    [InlineData("", "click Extra0;tap Node1;tap Node2", 1)]               // an extra double move
    [InlineData("", "tap Piece2;tap Node11", 2)]                          // the switch to the doubler, its two steps
    [InlineData("tap Node1;wait 1;tap Node7;wait 1", "tap Node2", 1)]     // a step back to the node the turn began on
    public void UndoRevertsOneWholeTurn(string setup, string turn, int undos)
    {
        Host.Start("1.2");
        // Most rows have an empty setup, and splitting "" without RemoveEmptyEntries would pass
        // one empty command to Host.
        Do(setup.Split(';', System.StringSplitOptions.RemoveEmptyEntries));
        string before = Board();
        // turn is never empty in the data, so it is split without the option.
        Do(turn.Split(';'));
        // One wait lets the turn finish, so the check that the board changed sees its end state.
        Do("wait 1");
        Assert.NotEqual(before, Board());
        for (int i = 0; i < undos; i++) Do("click Undo", "wait 1");
        Assert.Equal(before, Board());
        // Undo must also log no errors on the way back.
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FrozenPieceCountsDownTwoTurnsThenThawsAndSteps()
    {
        Host.Start("1.2");
        Do("click Freeze", "tap Piece");
        // Freezing sets a count of two turns on the piece.
        Assert.Equal(2, Get<Pathfinding>("Piece").freezeTurn);
        Do("tap Node1", "wait 1");
        Assert.Equal(At("Node1"), At("Piece"));
        Assert.True(Get<WaypointNode>("Node1").walkable);
        Do("tap Node2", "wait 1");
        // After the second turn the count is back to 0 and the piece has stepped on to Node3.
        Assert.Equal(0, Get<Pathfinding>("Piece").freezeTurn);
        Assert.Equal(At("Node3"), At("Piece"));
        Assert.Contains(3, Gm.turnsActs);
    }

    [Fact]
    public void FakeTargetDrawsThePieceAndIsConsumed()
    {
        Host.Start("1.2");
        Do("click Fake", "tap Node2");
        // Clicking Fake and tapping Node2 marks Node2 with onEnem.
        Assert.True(Get<WaypointNode>("Node2").onEnem);
        Do("tap Node1", "wait 1");
        Assert.Equal(At("Node2"), At("Piece"));
        Assert.False(Gm.gameOverUndo);
        Assert.Equal(new[] { "Target4", "Target19" }, Gm.targs.Select(t => t.name));
        // The fake target is used up by the step: targs keeps only the two real targets, and
        // faketargsDone holds one entry.
        Assert.Single(Gm.faketargsDone);
    }

    [Fact]
    public void OnlyTargetOutOfReachPassesTheTurnAtThePiecesNode()
    {
        Host.Start("1.2");
        Do("click Delete", "tap Node19");
        // One target is deleted and three nodes are set unwalkable directly, which leaves the
        // remaining target out of reach. The piece then stays on Node1 and dline is set.
        foreach (string n in new[] { "Node3", "Node8", "Node9" }) Get<WaypointNode>(n).walkable = false;
        Do("tap Node1", "wait 1");
        Assert.Equal(At("Node1"), At("Piece"));
        Assert.True(Get<WaypointNode>("Node1").walkable);
        Assert.Equal(15, Gm.turnsActs.Last());
        Assert.True(Get<Pathfinding>("Piece").dline);
        Do("tap Node2", "wait 1");
        Assert.Equal(At("Node2"), At("Piece"));
    }

    [Fact]
    public void TargetOutOfReachIsDroppedAndThePieceHeadsForTheOneInReach()
    {
        Host.Start("1.2");
        Do("click Fake", "tap Node18", "click Extra2", "tap Node14", "tap Node1", "wait 1");
        // The piece's targets list names the real target, the fake and the fake's clone; the
        // clone's name shows how Instantiate names copies.
        Assert.Equal(new[] { "Target4", "Fake2", "Fake2(Clone)" }, Get<Pathfinding>("Piece").targets.Select(t => t.name));
        Assert.Equal(At("Node2"), At("Piece"));
        Host.Start("1.2");
        // Both targets are switched off directly and EnemPathCheck is called by hand, so the piece
        // ends with no targets.
        Engine.Find("Target4").SetActive(false);
        Engine.Find("Target19").SetActive(false);
        Gm.EnemPathCheck();
        Do("wait 1");
        Assert.Empty(Get<Pathfinding>("Piece").targets);
    }

    [Fact]
    public void TilesSwitchPortalSelfUnblockAndDouble()
    {
        Host.Start("1.2");
        Do("tap Node5", "wait 1");
        Assert.True(Get<WaypointNode>("Node16").walkable);
        Do("tap Node6");
        // Stepping onto the double node uses it up, and doubl turns false.
        Assert.False(Get<WaypointNode>("Node6").doubl);
        Assert.Equal(At("Node6"), At("Piece"));
        Do("tap Node2", "wait 1");
        Assert.Equal(At("Node3"), At("Piece"));
        Do("tap Node13", "wait 1");
        Assert.Equal(At("Node14"), At("Piece"));
        Host.Start("1.2");
        Do("tap Node1", "wait 1");
        WaypointNode self = Get<WaypointNode>("Node1");
        Assert.False(self.walkable);
        Do("tap Node7", "wait 1", "tap Node4", "wait 1");
        // Node1 stays blocked for several turns, and its sUnCount reaches 1 before it opens again
        // on the next turn.
        Assert.Equal(1, self.sUnCount);
        Do("tap Node8", "wait 1");
        Assert.True(self.walkable);
    }

    [Fact]
    public void PatrolStepsEachTurnTurnsAtABlockedNodeAndGoesBackOnUndo()
    {
        Host.Start("1.2");
        Do("tap Node1", "wait 1");
        Assert.Equal(At("Hex11"), At("Patrol"));
        Assert.True(Get<WaypointNode>("Node11").onEnem);
        // Node12 is blocked by hand so that on the next turn the patrol turns back to Hex10
        // instead of going on.
        Get<WaypointNode>("Node12").walkable = false;
        Do("tap Node7", "wait 1");
        Assert.Equal(At("Hex10"), At("Patrol"));
        Do("click Undo", "wait 1");
        Assert.Equal(At("Hex11"), At("Patrol"));
        WaypointNode entered = Get<WaypointNode>("Node14");
        // TriaNextMoves and OnAIColor are called directly, and the hex's colour is checked after
        // the fades have run.
        entered.TriaNextMoves(true);
        Do("wait 0.1");
        entered.OnAIColor();
        Do("wait 1");
        // The cast to Color32 rounds each channel to a byte, so small float differences in the
        // fade do not fail the check.
        Assert.Equal(new Color32(251, 252, 252, 255), (Color32)Get<SpriteRenderer>("Hex14").color);
    }

    [Fact]
    public void DoublerPatrolTakesTwoStepsAgainAfterAStuckSecondStep()
    {
        Host.Start("1.2");
        Get<patrolAI>("Patrol").doubler = true;
        // Both nodes next to the patrol are blocked, so the doubler cannot step on the first turn
        // and stays on Hex11.
        Get<WaypointNode>("Node10").walkable = Get<WaypointNode>("Node12").walkable = false;
        Do("tap Node1", "wait 1");
        Assert.Equal(At("Hex11"), At("Patrol"));
        Get<WaypointNode>("Node10").walkable = Get<WaypointNode>("Node12").walkable = true;
        Do("tap Node7", "wait 1");
        // Once the nodes are open, the doubler takes two steps in one turn, ends on Hex11 again
        // and leaves Node10 without onAI.
        Assert.Equal(At("Hex11"), At("Patrol"));
        Assert.False(Get<WaypointNode>("Node10").onAI);
    }

    [Fact]
    public void TappingTheGreyedPieceMakesItTheActiveOne()
    {
        Host.Start("1.2");
        Do("tap Piece2");
        // Tapping the greyed piece makes it the only entry of enemys and sets freezed on the first
        // piece.
        Assert.Equal(new[] { "Piece2" }, Gm.enemys.Select(e => e.name));
        Assert.True(Get<Pathfinding>("Piece").freezed);
        Do("tap Node11", "wait 1");
        Assert.Equal(At("Node13"), At("Piece2"));
    }

    [Fact]
    public void CameraRestartsGoesBackOnEscapeAndQuitsOnTwo()
    {
        Host.Start("1.2");
        Do("tap Node1", "wait 1", "click Restart");
        // Restart puts the piece back on Node0 after a move.
        Assert.Equal(At("Node0"), At("Piece"));
        Do("key escape", "wait 1");
        Assert.Equal("Lvls", Engine.ActiveScene);
        Host.Start("1.2");
        // A fresh start, so the escape presses here start from the level rather than from the
        // menu.
        Do("key escape 2");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OverlayHexblockParenterAndKeptObjects()
    {
        Host.Start("2.19");
        // The label reports 30 fps, which matches the stub's fixed Time.deltaTime of one thirtieth
        // of a second.
        Assert.Contains("ms (30 fps)", Engine.GuiLabels[Get<fps>("FPS")]);
        Assert.Same(Engine.Find("Node16").transform, Engine.Find("Hexblock16").transform.parent);
        // wids is set by hand and one frame is run, so the parenter moves Hexblock17 under Node17.
        Get<parenter>("Parenter").wids = new[] { 0, 0, 17 };
        Engine.Frame();
        Assert.Same(Engine.Find("Node17").transform, Engine.Find("Hexblock17").transform.parent);
        Assert.Empty(Engine.Errors);
        Do("tap Hexblock17");
        Assert.False(Engine.Find("Hexblock17").activeSelf);
        // No object named Fader is active after the hexblock tap in level 2.19.
        Assert.Null(Engine.Find("Fader"));
    }

    [Fact]
    public void GridLevelPieceSearchesItsTargetsThroughThePathfinderGrid()
    {
        Host.Start("1.19");
        Do("tap Node1", "wait 1");
        Pathfinding piece = Get<Pathfinding>("Piece");
        Assert.Equal(PathfinderType.GridBased, piece.PathType);
        Assert.Equal(At("Node2"), At("Piece"));
        // Path holds the grid path's positions, from Node3 through Node4 to Target4.
        Assert.Equal(new[] { At("Node3"), At("Node4"), At("Target4") }, piece.Path);
        Assert.False(Get<WaypointNode>("Node1").walkable);
    }
}
