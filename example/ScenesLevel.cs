// The level scenes "1.1" to "4.19", all on one small board of 4 columns of 5 hex nodes (ids
// column * 5 + row, at x = 0.866 column, y = row, odd columns half a row up):
//   node 0: the piece;  4 and 19: the targets;  15: a second, greyed piece (a doubler);
//   1: self-unblocking;  3 and 13: a portal pair;  5: a switch that opens 16 (blocked);
//   6: a double node;  10-11-12: the patrol enemy's path.
// "1.1" adds the tutorial panel with Escape; "1.19" stands its nodes on a square grid (x = column,
// y = row) and has its piece search over a Pathfinder grid of those cells;
// "2.19" has the parenter set to put the two hexblocks under nodes 16 and 17.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Needs exactly one dot, a pack from 1 to 4 and a number from 1 to 19. The last test rejects
    /// numbers written other than plainly: "2.7" passes, while "2.07" and "2.+7" fail.
    /// </summary>
    public static bool IsLevel(string name)
    {
        string[] p = name.Split('.');
        return p.Length == 2 && int.TryParse(p[0], out int pack) && int.TryParse(p[1], out int n) && pack >= 1 && pack <= 4 && n >= 1 && n <= 19 && p[1] == n.ToString();
    }

    /// <summary>
    /// Expects a name IsLevel accepts. "3.7" gives "3.8", and any pack's level 19 gives "Lvls"
    /// rather than the next pack's first level.
    /// </summary>
    public static string NextLevel(string name)
    {
        string[] p = name.Split('.');
        return p[1] == "19" ? "Lvls" : p[0] + "." + (int.Parse(p[1]) + 1);
    }

    public static Text Label(string name, Transform parent, string text)
    {
        var t = Obj(name, Vector3.zero, parent, typeof(RectTransform)).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A button with its image and, as a child, its text, pressing which calls onClick.</summary>
    public static Button Btn(string name, Transform parent, Action onClick, string text = "")
    {
        // The object carries a RectTransform, and the caption becomes a child named after the
        // button plus "Text".
        var g = Obj(name, Vector3.zero, parent, typeof(RectTransform));
        g.AddComponent<Image>();
        var b = g.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        Label(name + "Text", g.transform, text);
        return b;
    }

    public static Animation Anim(GameObject g, params string[] clips)
    {
        var a = g.AddComponent<Animation>();
        foreach (string c in clips) a.AddClip(c, 0.5f);
        return a;
    }

    static GameObject Sprite(string name, Vector3 position, Transform parent)
    {
        var g = Obj(name, position, parent);
        g.AddComponent<SpriteRenderer>();
        return g;
    }

    /// <summary>
    /// The piece copies gm.targs when it is built, so every target must be added to the manager
    /// before this call.
    /// </summary>
    static Pathfinding Piece(string name, WaypointNode at, GameManager gm, bool active)
    {
        var g = Obj(name, at.position);
        // Box returns the collider, so its centre is moved a half unit along z.
        Box(g, new Vector3(0.5f, 0.5f, 4), "Player").center = new Vector3(0, 0, 0.5f);
        GameObject s = Sprite(name + "Sprite", g.transform.position, g.transform);
        s.transform.localScale = new Vector3(0.5f, 0.5f, 0);
        Anim(s, "DiaOutAnim");
        var p = g.AddComponent<Pathfinding>();
        p.gm = gm;
        p.PathType = PathfinderType.WaypointBased;
        p.sprites = new[] { new Sprite("piece"), new Sprite("frozen 1"), new Sprite("frozen 2"), new Sprite("double") };
        // The burst sprites have no parent and start inactive.
        p.diaParts = new[] { Sprite(name + "Burst", Vector3.zero, null), Sprite(name + "FakeBurst", Vector3.zero, null) };
        foreach (GameObject d in p.diaParts) d.SetActive(false);
        p.targets = new List<GameObject>(gm.targs);
        p.positions = new List<Vector3>();
        p.lookposs = new List<Vector3>();
        // Only the active piece gets dline set.
        p.dline = active;
        return p;
    }

    /// <summary>
    /// Builds the level board, the pieces, the patrol, the camera with its buttons, the power
    /// buttons and the parenter.
    /// </summary>
    static void Level(string name)
    {
        var gm = Obj("GameManager", Vector3.zero).AddComponent<GameManager>();
        Finder(true);
        var nodes = new List<WaypointNode>();
        for (int q = 0; q < 4; q++)
            for (int row = 0; row < 5; row++)
                nodes.Add(Node(q * 5 + row, name == "1.19" ? new Vector3(q, row, 0) : new Vector3(0.866f * q, row + 0.5f * (q % 2), 0), gm));
        // Links run after all positions are set, since Link compares the positions.
        Link(nodes);
        nodes[1].selfUnblocker = true;
        // Child 0 is the hex tile, so the counter sits under it.
        Sprite("Counter1", nodes[1].position, nodes[1].transform.GetChild(0));
        nodes[3].tpPortal = nodes[13].tpPortal = true;
        nodes[3].swchNode = nodes[13];
        nodes[13].swchNode = nodes[3];
        nodes[5].swchNode = nodes[16];
        nodes[16].walkable = false;
        // Child 1 is the base tile, so blocked node 16 shows no base.
        nodes[16].transform.GetChild(1).gameObject.SetActive(false);
        nodes[6].doubl = true;
        Sprite("DoubleSign6", nodes[6].position, nodes[6].transform.GetChild(0));
        // Node 10 is marked as holding the patrol, which starts there.
        nodes[10].onEnem = nodes[10].onAI = true;

        // Targets go under the hex tiles of nodes 4 and 19 and into gm.targs before the pieces
        // copy that list.
        foreach (int id in new[] { 4, 19 })
        {
            GameObject t = Sprite("Target" + id, nodes[id].position, nodes[id].transform.GetChild(0));
            t.tag = "target";
            gm.targs.Add(t);
        }
        for (int i = 1; i <= 2; i++)
        {
            // Fake targets wait inactive off the board at (0, -7, -1).
            GameObject f = Sprite("Fake" + i, new Vector3(0, -7, -1), null);
            f.tag = "fake";
            f.SetActive(false);
            gm.faketargs.Add(f);
        }

        Pathfinding piece = Piece("Piece", nodes[0], gm, true);
        gm.enemys.Add(piece);
        Piece("Piece2", nodes[15], gm, false).doubler = true;
        // With Tilesize 1, corners (0, 0) to (3, 4) give floor(3 / 1) + 1 = 4 columns and floor(4
        // / 1) + 1 = 5 rows, one cell per node. The PatrolAI tag makes the patrol's cell blocked.
        if (name == "1.19")
        {
            piece.PathType = PathfinderType.GridBased;
            var grid = Obj("Pathfinder", Vector3.zero).AddComponent<Pathfinder>();
            grid.MapStartPosition = new Vector2(0, 0);
            grid.MapEndPosition = new Vector2(3, 4);
            grid.DisallowedTags.Add("PatrolAI");
        }

        var patrol = Obj("Patrol", nodes[10].position);
        Box(patrol, new Vector3(0.5f, 0.5f, 4), "PatrolAI");
        Sprite("PatrolSprite", patrol.transform.position, patrol.transform);
        var ai = patrol.AddComponent<patrolAI>();
        ai.pathNodes = new[] { nodes[10], nodes[11], nodes[12] };
        ai.nextNodes = new List<int>();
        ai.reverseds = new List<bool>();
        gm.patrolAIs = new[] { ai };

        var canvas = Obj("Canvas", Vector3.zero, null, typeof(RectTransform));
        // The board spans x from 0 to 2.598 and y from 0 to 4.5, so (1.3, 2.25) is about its
        // centre. CamY repeats that y.
        var cam = Obj("MainCamera", new Vector3(1.3f, 2.25f, -10));
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>().clip = new AudioClip();
        var mc = cam.AddComponent<MainCam>();
        mc.nextLvlName = NextLevel(name);
        mc.CamY = 2.25f;
        mc.lvlText = Label("LevelText", canvas.transform, name).gameObject;
        GameObject bar = Obj("Buttons", Vector3.zero, canvas.transform, typeof(RectTransform));
        mc.buttons = Anim(bar, "ButtonsAnim");
        mc.realRes = Btn("Restart", bar.transform, mc.Rest).gameObject;
        mc.backButton = Btn("Back", bar.transform, mc.MainMenu).gameObject;
        mc.dubRes = Obj("DubRes", Vector3.zero, bar.transform, typeof(RectTransform));

        gm.mc = mc;
        gm.minMoveNum = 5;
        // Every power starts with a count of 1.
        gm.FreezePwr = gm.FaketarPwr = gm.DoublePwr = gm.deletePwr = gm.NonBlockPwr = 1;
        gm.Freezebutton = Btn("Freeze", canvas.transform, gm.FreezeEnPwr);
        gm.Ftarbutton = Btn("Fake", canvas.transform, gm.FakeTarPwr);
        gm.Deletebutton = Btn("Delete", canvas.transform, gm.DeleteSqPwr);
        gm.DoubleMbutton = Btn("Double", canvas.transform, gm.DoubleMPwr);
        gm.Nonblockbutton = Btn("NonBlock", canvas.transform, gm.NonblockerPwr);
        gm.Extrabutton = Btn("Extra", canvas.transform, () => { });
        for (int i = 0; i < 4; i++)
        {
            // The loop variable of a for statement is shared across its passes, so without this
            // copy all four lambdas would see its final value, 4.
            int w = i;
            Btn("Extra" + i, gm.Extrabutton.transform, () => gm.ExtraPwr(w));
        }
        Button undo = Btn("Undo", canvas.transform, gm.Undo);
        undo.gameObject.AddComponent<AudioSource>();
        gm.undoAnim = Anim(undo.gameObject, "UndoAnim");
        gm.MoveCountTxt = Label("MoveCount", canvas.transform, "");
        Obj("MoveCountBg", Vector3.zero, gm.MoveCountTxt.transform, typeof(RectTransform)).AddComponent<Image>();
        gm.EnSfx = Obj("EnSfx", Vector3.zero).AddComponent<AudioSource>();
        gm.DiaAnim = Anim(Obj("DiaAnim", Vector3.zero), "DiaAnim");
        gm.Adm = Obj("AdMngr", Vector3.zero).AddComponent<AdMngr>();
        gm.Adm.gm = gm;

        Obj("FPS", Vector3.zero).AddComponent<fps>();
        Obj("Fader", Vector3.zero).AddComponent<DontDoDest>();
        var par = Obj("Parenter", Vector3.zero).AddComponent<parenter>();
        par.hexs = new[] { 16, 17 }.Select(id =>
        {
            // Each hexblock stands one unit behind its node along z.
            var h = Obj("Hexblock" + id, nodes[id].position + new Vector3(0, 0, 1));
            Box(h, new Vector3(0.8f, 0.8f, 0.5f));
            return h.AddComponent<hexblock>();
        }).ToArray();
        par.wns = new[] { nodes[16], nodes[17] };
        par.wids = new int[2];
        par.hids = new[] { 16, 17 };
        // sss is set only for "2.19".
        par.sss = name == "2.19";

        if (name == "1.1")
        {
            var tuto = Obj("Tuto", Vector3.zero, canvas.transform, typeof(RectTransform));
            tuto.AddComponent<CanvasGroup>().alpha = 0;
            Tutos t = tuto.AddComponent<Tutos>();
            t.startfade = t.starttofadeout = true;
            t.txt = Label("TutoText", tuto.transform, "Move the piece onto its targets.");
            t.strgTr = "Taşı hedeflerine götür.";
            t.strgCn = "把棋子移到目标上。";
            // The Escape object gets the tutorial panel it acts on.
            Obj("TutoEscape", Vector3.zero).AddComponent<Escape>().tts = t;
        }
    }
}
