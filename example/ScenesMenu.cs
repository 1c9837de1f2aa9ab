// The menu scenes: "HomeHN" (the Android home), "Home" (the iOS home) and "Lvls" (the level select).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// These three arrays run in parallel, with the same entry at each index in each language. The
    /// menu labels are built from the first.
    /// </summary>
    static readonly string[] Texts = { "Options", "Info", "Levels" };
    static readonly string[] TextsTr = { "Ayarlar", "Bilgi", "Bölümler" };
    static readonly string[] TextsCn = { "设置", "信息", "关卡" };

    /// <summary>
    /// Each call makes a new music prefab, with an AudioSource and DontDest.
    /// </summary>
    static GameObject Music()
    {
        var bgs = Engine.Prefab(Obj("bgs", Vector3.zero));
        bgs.AddComponent<AudioSource>();
        bgs.AddComponent<DontDest>();
        return bgs;
    }

    static Text[] MenuTexts(Transform canvas)
    {
        // The labels get names such as "OptionsText" and show the first array's words.
        return Texts.Select(t => Label(t + "Text", canvas, t)).ToArray();
    }

    /// <summary>
    /// Builds a panel that starts at alpha 0, with a Tutos holding its text label and the two
    /// further language strings.
    /// </summary>
    static Tutos Panel(string name, Transform parent, string text, string tr, string cn)
    {
        var g = Obj(name, Vector3.zero, parent, typeof(RectTransform));
        g.AddComponent<CanvasGroup>().alpha = 0;
        Tutos t = g.AddComponent<Tutos>();
        t.txt = Label(name + "Text", g.transform, text);
        t.strgTr = tr;
        t.strgCn = cn;
        return t;
    }

    /// <summary>
    /// The Android home: the title over a column of six nodes. The home piece stands on node 1 under
    /// the title's node 0, where its target and the title's trigger lie; nodes 2 to 5 below hold the
    /// distraction zones DstAch0 to DstAch3. The path finder drops targets (deleteTar), so the piece
    /// never steps by itself: each move passes the turn.
    /// </summary>
    static void HomeHN()
    {
        var gm = Obj("GameManager", Vector3.zero).AddComponent<GameManager>();
        Finder(false).deleteTar = true;
        // Node i is at (0, 4 - i), so node 0 is on top at y 4 and node 5 at y 0. Link joins each
        // node to those just above and below it.
        var nodes = Enumerable.Range(0, 6).Select(i => Node(i, new Vector3(0, 4 - i, 0), gm)).ToList();
        Link(nodes);
        // The title's target sits under node 0's hex tile and is added before the piece copies the
        // manager's targets.
        GameObject target = Sprite("Title target", nodes[0].position, nodes[0].transform.GetChild(0));
        gm.targs.Add(target);
        Pathfinding piece = Piece("HomePiece", nodes[1], gm, true);
        gm.enemys.Add(piece);
        // The home has no patrols, and it gets an empty array rather than none.
        gm.patrolAIs = new patrolAI[0];

        var canvas = Obj("Canvas", Vector3.zero, null, typeof(RectTransform));
        // The camera's y of 2 is the middle of the column, and CamY repeats it.
        var cam = Obj("MainCamera", new Vector3(0, 2, -10));
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        var mc = cam.AddComponent<MainCam>();
        mc.HomeMC = true;
        mc.CamY = 2;
        mc.nextLvlName = "Lvls";
        mc.lvlText = Obj("TitleText", Vector3.zero, canvas.transform, typeof(RectTransform));
        GameObject bar = Obj("Buttons", Vector3.zero, canvas.transform, typeof(RectTransform));
        mc.buttons = Anim(bar, "ButtonsAnim");
        // A single spare object fills all three button fields.
        mc.realRes = mc.backButton = mc.dubRes = Obj("Spare", Vector3.zero, bar.transform, typeof(RectTransform));
        gm.mc = mc;
        gm.MoveCountTxt = Label("MoveCount", canvas.transform, "");
        Obj("MoveCountBg", Vector3.zero, gm.MoveCountTxt.transform, typeof(RectTransform)).AddComponent<Image>();
        Button undo = Btn("Undo", canvas.transform, gm.Undo);
        undo.gameObject.AddComponent<AudioSource>();
        gm.undoAnim = Anim(undo.gameObject, "UndoAnim");
        gm.EnSfx = Obj("EnSfx", Vector3.zero).AddComponent<AudioSource>();
        gm.DiaAnim = Anim(Obj("DiaAnim", Vector3.zero), "DiaAnim");
        gm.Adm = Obj("AdMngr", Vector3.zero).AddComponent<AdMngr>();
        gm.Adm.Hom = true;
        // Hom marks the ad manager as the home's, and raInt is set to 1.
        gm.Adm.raInt = 1;

        // The title object shares node 0's position, so the piece reaching the target also meets
        // the title's collider there.
        var title = Obj("Title", nodes[0].position);
        Box(title, new Vector3(0.8f, 0.8f, 4));
        var home = title.AddComponent<HomeManHN>();
        home.mmc = mc;
        home.TitleAnim = Anim(Obj("TitleAnim", Vector3.zero, canvas.transform, typeof(RectTransform)), "TitleAnim", "FadeDownOut");
        home.OptAnim = Anim(Obj("OptionsPanel", Vector3.zero, canvas.transform, typeof(RectTransform)), "LvlsInAnim", "LvlsOutAnim");
        home.InfoAnim = Anim(Obj("InfoPanel", Vector3.zero, canvas.transform, typeof(RectTransform)), "LvlsInAnim");
        home.hTuto = Panel("Tuto", canvas.transform, "Swipe the piece to the title.", "Taşı başlığa kaydır.", "把棋子滑到标题上。");
        // Both startfade and home are set on the tutorial panel.
        home.hTuto.startfade = home.hTuto.home = true;
        // The mixer is built with the groups "Music" and "sfxs".
        home.master = new AudioMixer("Music", "sfxs");
        home.bgmPrefab = Music();
        home.txts = MenuTexts(canvas.transform);
        home.strgsEng = Texts;
        home.strgsTr = TextsTr;
        home.strgsCn = TextsCn;
        home.restxt = Label("ResultText", canvas.transform, "");
        home.pf = piece;
        // Btn also puts the Image on the button's own object, so the sound and music icons are the
        // buttons' images.
        home.sfxImage = Btn("Sound", canvas.transform, home.SfxOnf).GetComponent<Image>();
        home.MusicImage = Btn("Music", canvas.transform, home.MusicOnf).GetComponent<Image>();
        Btn("Options", canvas.transform, home.OpenCloseOptions);
        Btn("Info", canvas.transform, home.OpenCloseInfo);
        Btn("Language", canvas.transform, home.Lang);
        Btn("Facebook", canvas.transform, home.Fb);
        Btn("Twitter", canvas.transform, home.Tw);
        Btn("SignIn", canvas.transform, home.GPlaygames);
        Btn("Achievements", canvas.transform, home.AchUI);
        // These two buttons are children of the tutorial panel, so a click on them works only
        // while that panel is active.
        Btn("Rate", home.hTuto.transform, home.hTuto.Rate);
        Btn("OtherGame", home.hTuto.transform, home.hTuto.HT);

        // Zone i stands on node 2 + i with rDist i. Only the last zone, DstAch3, gets the
        // distraction and its particles, and the particles start inactive.
        for (int i = 0; i < 4; i++)
        {
            var zone = Obj("DstAch" + i, nodes[2 + i].position);
            Box(zone, new Vector3(0.8f, 0.8f, 4));
            var d = zone.AddComponent<DstAch>();
            d.rDist = i;
            d.srr = zone.AddComponent<SpriteRenderer>();
            d.HHN = home;
            if (i == 3)
            {
                d.distr = Obj("Distraction", Vector3.zero);
                d.partcl = Obj("Particles", Vector3.zero);
                d.partcl.SetActive(false);
            }
        }
        // The hexblock stands beside the column at (1, 0, 0) with a collider of default size.
        Obj("Hexblock", new Vector3(1, 0, 0)).AddComponent<hexblock>().gameObject.AddComponent<BoxCollider>();
    }

    /// <summary>The iOS home: its buttons and the eight Turn tiles of the tile-turning achievement.</summary>
    static void Home()
    {
        var canvas = Obj("Canvas", Vector3.zero, null, typeof(RectTransform));
        var home = Obj("HomeMan", Vector3.zero).AddComponent<HomeMan>();
        home.SlideAnim = Anim(Obj("SlidePanel", Vector3.zero, canvas.transform, typeof(RectTransform)), "LvlsInAnim", "LvlsOutAnim");
        home.OptAnim = Anim(Obj("OptionsPanel", Vector3.zero, canvas.transform, typeof(RectTransform)), "LvlsInAnim", "LvlsOutAnim");
        home.InfoAnim = Anim(Obj("InfoPanel", Vector3.zero, canvas.transform, typeof(RectTransform)), "LvlsInAnim");
        home.master = new AudioMixer("Music", "sfxs");
        home.bgmPrefab = Music();
        home.txts = MenuTexts(canvas.transform);
        home.strgsEng = Texts;
        home.strgsTr = TextsTr;
        home.strgsCn = TextsCn;
        // There are 96 names in four packs of 24: index 0 is "1.1", index 23 is "1.24", index 24
        // is "2.1" and index 95 is "4.24". Each state starts at 0.
        home.comst = Enumerable.Range(0, 96).Select(i => (i / 24 + 1) + "." + (i % 24 + 1)).ToArray();
        home.comstates = new int[96];
        home.sfxImage = Btn("Sound", canvas.transform, home.SfxOnf).GetComponent<Image>();
        home.MusicImage = Btn("Music", canvas.transform, home.MusicOnf).GetComponent<Image>();
        Btn("Options", canvas.transform, home.OpenCloseOptions);
        Btn("Info", canvas.transform, home.OpenCloseInfo);
        Btn("Language", canvas.transform, home.Lang);
        Btn("Achievements", canvas.transform, home.AchUI);
        Btn("Email", canvas.transform, home.EmailUs);
        Btn("Credit", canvas.transform, home.Eric);
        Btn("Facebook", canvas.transform, home.Fb);
        Btn("Twitter", canvas.transform, home.Tw);
        Btn("Rate", canvas.transform, home.Rate);
        Btn("Levels", canvas.transform, home.LoadLvls);
        // Each of the eight tiles shows a letter from A to H with the number i + 1 as its second
        // face. facn and sacn are both i, and pressing the tile calls StartTurnn.
        for (int i = 0; i < 8; i++)
        {
            var tile = Obj("Tile" + i, Vector3.zero, canvas.transform, typeof(RectTransform));
            Turn t = tile.AddComponent<Turn>();
            t.Foregr = tile.AddComponent<Image>();
            t.Shadow = Obj("Shadow" + i, Vector3.zero, tile.transform, typeof(RectTransform)).AddComponent<Image>();
            t.lttr = Label("Letter" + i, tile.transform, "ABCDEFGH"[i].ToString());
            t.pri = "ABCDEFGH"[i].ToString();
            t.sec = (i + 1).ToString();
            t.facn = t.sacn = i;
            t.hm = home;
            tile.AddComponent<Button>().onClick.AddListener(t.StartTurnn);
        }
    }

    /// <summary>
    /// The level select: the 76 level buttons ("1.1" to "4.19") with their dots, and a 77th, the
    /// next one after the last, on four package pages; the package, store and link buttons.
    /// </summary>
    static void Lvls()
    {
        var canvas = Obj("Canvas", Vector3.zero, null, typeof(RectTransform));
        var mm = Obj("MainMan", Vector3.zero).AddComponent<MainMan>();
        var pages = Obj("Pages", Vector3.zero, canvas.transform, typeof(RectTransform));
        // There are 76 names in four packs of 19: index 18 is "1.19", index 19 is "2.1" and index
        // 75 is "4.19", the same names IsLevel accepts.
        mm.comst = Enumerable.Range(0, 76).Select(i => (i / 19 + 1) + "." + (i % 19 + 1)).ToArray();
        mm.comstates = new int[76];
        mm.Buttons = new Button[77];
        mm.LvlDots = new Image[77];
        // The 77th button, named "Lvlnext", calls LoadScene with "next".
        for (int i = 0; i < 77; i++)
        {
            // lvl is declared inside the loop body, so each button's lambda keeps its own level
            // name.
            string lvl = i < 76 ? mm.comst[i] : "next";
            mm.Buttons[i] = Btn("Lvl" + lvl, pages.transform, () => mm.LoadScene(lvl), lvl);
            // When the scene is built, only the first level's button can be pressed.
            mm.Buttons[i].interactable = i == 0;
            mm.LvlDots[i] = Obj("Dot" + lvl, Vector3.zero, mm.Buttons[i].transform, typeof(RectTransform)).AddComponent<Image>();
        }
        mm.lvlsAnim = Anim(Obj("LvlsPanel", Vector3.zero, canvas.transform, typeof(RectTransform)), "LvlsInAnim", "LvlsOutAnim");
        GameObject bar = Obj("Buttons", Vector3.zero, canvas.transform, typeof(RectTransform));
        mm.butons = Anim(bar, "ButtonsAnim");
        // The bar starts inactive, so its buttons cannot be clicked until it is activated.
        bar.SetActive(false);
        mm.txts = MenuTexts(canvas.transform);
        mm.strgsTr = TextsTr;
        mm.strgsCn = TextsCn;
        mm.LvlComTxt = Label("LevelsDone", canvas.transform, "");
        mm.Lvlcircle = new Sprite("circle");
        mm.checkPanel = Panel("CheckPanel", canvas.transform, "", "", "");
        // The panel's label is kept in checkTxt before the panel's own reference is cleared below.
        mm.checkTxt = mm.checkPanel.txt;
        mm.checkPanel.txt = null; // MainMan writes the check text in each language itself
        mm.checkPanel.gameObject.SetActive(false);
        Btn("CheckYes", mm.checkPanel.transform, mm.LoadCheckedScene);
        // No fades the panel out first and then closes the check.
        Btn("CheckNo", mm.checkPanel.transform, () => { mm.checkPanel.OutFade(); mm.CloseCheck(); });
        mm.ssr = pages.AddComponent<ScrollSnapRect>();
        // The cast holds because the pages object was built with a RectTransform.
        mm.ssr.container = (RectTransform)pages.transform;

        var iap = Obj("IAPManager", Vector3.zero).AddComponent<IAPManager>();
        iap.resultText = Label("ResultText", canvas.transform, "");
        iap.RemoveAdsButton = Btn("Buy", bar.transform, iap.BuyRAds).gameObject;
        // Text labels for packs 3 and 4 only.
        iap.pacTxts = new[] { Label("Pack3Text", canvas.transform, ""), Label("Pack4Text", canvas.transform, "") };
        mm.IAPMan = iap;
        Btn("Pack2", pages.transform, mm.CheckScene2);
        Btn("Pack3", pages.transform, mm.CheckScene3);
        Btn("Pack4", pages.transform, mm.CheckScene4);
        Btn("Restore", bar.transform, iap.RestorePurchases);
        Btn("HomeButton", bar.transform, mm.LoadHome);
        Btn("Facebook", bar.transform, mm.Fb);
        Btn("Twitter", bar.transform, mm.Tw);
        Btn("Rate", bar.transform, mm.Rate);
        Btn("OtherGame", bar.transform, mm.HT);
        Btn("Achievements", bar.transform, mm.AchUI);
        Btn("SignIn", bar.transform, mm.GPlaygames);
    }
}
