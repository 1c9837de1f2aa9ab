/*
 * Drives the menu scenes through the host harness and checks what they leave behind. Each test
 * starts a scene with Host.Start or Engine.LoadScene and feeds it scripted commands through Do. It
 * then checks PlayerPrefs, Engine.Log, the active scene, UI texts or Social.Reported. The helpers
 * forward to LevelTests, so command parsing and object lookup match the level tests. Preferences
 * written between loads are still there for the next Engine.LoadScene, and several tests use this
 * to prepare state before reloading.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The home screens, the level select, the store, the ads and the tutorial panels, through the host's scenes.</summary>
public class MenuTests
{
    /// <summary>
    /// Forwards to LevelTests.Do, so commands such as "click X", "tap X", "wait N" and "key escape"
    /// are interpreted there.
    /// </summary>
    static void Do(params string[] commands) { LevelTests.Do(commands); }
    static T Get<T>(string name) { return LevelTests.Get<T>(name); }
    static string Text(string name) { return Get<Text>(name).text; }

    static float Mixer(string home, string parameter)
    {
        // Reads the field named "master" from the HomeManHN on the named object by reflection,
        // then asks that mixer for the exposed parameter.
        var mixer = (AudioMixer)typeof(HomeManHN).GetField("master").GetValue(Engine.Find(home).GetComponent<HomeManHN>());
        mixer.GetFloat(parameter, out float v);
        return v;
    }

    [Fact]
    public void AndroidHomeControlsSavePrefsSwitchTextsAndLinks()
    {
        Host.Start("HomeHN");
        // A start through Host.Start leaves language state 2, and each Language click then changes
        // the options label to the next language.
        Assert.Equal(2, PlayerPrefs.GetInt("LangState"));
        Do("click Language");
        Assert.Equal("设置", Text("OptionsText"));
        Do("click Language");
        Assert.Equal("Ayarlar", Text("OptionsText"));
        Do("click Sound");
        // The Sound toggle writes -80, the mixer's lowest decibel level, to both the preference
        // and the "sfxs" mixer parameter.
        Assert.Equal(-80, PlayerPrefs.GetInt("sfx"));
        Assert.Equal(-80, Mixer("Title", "sfxs"));
        // Facebook only logs a URL open, while SignIn stores logged = 1 and shows the achievements
        // UI.
        Do("click Facebook", "click SignIn");
        Assert.Contains("open url: https://www.facebook.com/samplestudiogames/", Engine.Log);
        Assert.Equal(1, PlayerPrefs.GetInt("logged"));
        Assert.Contains("achievements UI shown", Engine.Log);
        Assert.True(Screen.autorotateToLandscapeLeft);
    }

    [Fact]
    public void FirstStartFollowsTheSystemLanguage()
    {
        // Builds the engine by hand instead of Host.Start, so the system language is set before
        // the first scene load; Turkish then maps to language state 1.
        Engine.Reset();
        Application.systemLanguage = SystemLanguage.Turkish;
        Engine.SceneBuilder = Scenes.Build;
        Engine.LoadScene("HomeHN");
        Engine.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("LangState"));
        Assert.Equal("Bölümler", Text("LevelsText"));
    }

    [Fact]
    public void MusicFadesOutToMuteAndBackIn()
    {
        Host.Start("HomeHN");
        // The music object exists only while music plays; muting destroys it and sets the mixer
        // and preference to -80, and unmuting sets the mixer to 0 and spawns it again.
        Assert.NotNull(Engine.Find("bgs(Clone)"));
        Do("click Music");
        Assert.Equal(-80, Mixer("Title", "Music"));
        Assert.Equal(-80, PlayerPrefs.GetInt("Music"));
        Assert.Null(Engine.Find("bgs(Clone)"));
        Do("click Music");
        Assert.Equal(0, Mixer("Title", "Music"));
        Assert.NotNull(Engine.Find("bgs(Clone)"));
    }

    [Fact]
    public void HomePieceReachingTheTitleLeavesForTheLevelSelectAndWanderingEarnsTheDistraction()
    {
        Host.Start("HomeHN");
        // After sign-in, tapping nodes 2 through 5 sets Disted and reports the achievement; a
        // second start taps Node0, which loads the level select within four seconds and keeps the
        // music object.
        Do("click SignIn", "tap Node2", "tap Node3", "tap Node4", "tap Node5");
        Assert.Equal(1, PlayerPrefs.GetInt("Disted"));
        Assert.Contains("ACHIEVEMENT_ID_PLACEHOLDER", Social.Reported);
        Host.Start("HomeHN");
        Do("tap Node0", "wait 4");
        Assert.Equal("Lvls", Engine.ActiveScene);
        Assert.NotNull(Engine.Find("bgs(Clone)"));
    }

    [Fact]
    public void EscapeClosesPanelsThenQuits()
    {
        Host.Start("HomeHN");
        // The first escape only closes the open Options panel; a second escape with no panel
        // requests the quit.
        Do("click Options", "key escape");
        Assert.False(Engine.QuitRequested);
        Do("key escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void IosHomeTurnTilesInOrderEarnTheTileTurningAchievement()
    {
        Host.Start("Home");
        // The tiles are invoked directly in index order, and exactly one achievement is reported
        // for the eight turns.
        for (int i = 0; i < 8; i++) Get<Button>("Tile" + i).onClick.Invoke();
        Assert.Single(Social.Reported);
        Do("wait 2");
        Assert.Equal("A", Text("Letter0"));
        Do("click Email", "click Levels");
        // Checked by prefix, with the subject URL-encoded.
        Assert.Contains(Engine.Log, l => l.StartsWith("open url: mailto:feedback@studio.example?subject=FEEDBACK%2FQUESTION"));
        Assert.Equal("Lvls", Engine.ActiveScene);
    }

    [Fact]
    public void LevelSelectUnlocksFromSavedStatesAndLoadsALevel()
    {
        Host.Start("HomeHN");
        // With 1.1 at state 2 and 1.2 at state 1, level 1.3 opens while 1.4 stays locked, and the
        // done counter reads 1 of 76.
        PlayerPrefs.SetInt("1.1", 2);
        PlayerPrefs.SetInt("1.2", 1);
        PlayerPrefs.SetInt("NoExtLvl", 1);
        Do("tap Node0", "wait 4");
        Assert.True(Get<Button>("Lvl1.3").interactable);
        Assert.False(Get<Button>("Lvl1.4").interactable);
        Assert.Equal(new Color32(100, 101, 101, 255).ToString(), Get<Image>("Dot1.1").color.ToString());
        Assert.Equal("1 / 76", Text("LevelsDone"));
        Do("click Lvl1.3", "wait 1");
        Assert.Equal("1.3", Engine.ActiveScene);
    }

    [Fact]
    public void PackageChecksRecommendOrOfferTheStore()
    {
        Host.Start("Lvls");
        // Pack2 without progress shows the recommendation, and CheckYes still loads its first
        // level.
        Do("click Pack2");
        Assert.StartsWith("We recommend you to complete first 10 levels of package 1.", Text("CheckPanelText"));
        Do("click CheckYes", "wait 1");
        Assert.Equal("2.1", Engine.ActiveScene);
        Host.Start("Lvls");
        // Pack3 while unowned starts the unlock_full purchase at once, and the default store
        // answers unpaid without showing the panel.
        Do("click Pack3");
        Assert.Contains("store: purchase of unlock_full unpaid", Engine.Log);
        Assert.False(Engine.Find("CheckPanel").activeSelf);
        // With rmvd = 1 the later pack is open, but it still recommends finishing package 3 first,
        // and CheckNo stays on the level select.
        PlayerPrefs.SetInt("rmvd", 1);
        Do("click Pack4", "click CheckNo");
        Assert.StartsWith("We recommend you to complete first 10 levels of package 3.", Text("CheckPanelText"));
        Assert.Equal("Lvls", Engine.ActiveScene);
        // Language state 3 selects the Chinese panel text after the reload.
        PlayerPrefs.SetInt("LangState", 3);
        Engine.LoadScene("Lvls");
        Do("wait 1", "click Pack2");
        Assert.StartsWith("我们建议您先完成第1章的前10个关卡。", Text("CheckPanelText"));
    }

    [Fact]
    public void AfterAPackageTheFullGameIsOfferedOrThePagesEaseOn()
    {
        Host.Start("Lvls");
        // From = 3 marks a return from package 3, which offers the full game after two seconds
        // unless rmvd is already 1.
        PlayerPrefs.SetInt("From", 3);
        Engine.LoadScene("Lvls");
        Engine.Run(2);
        Assert.StartsWith("Would you like to unlock full game?", Text("CheckPanelText"));
        Do("click CheckYes");
        Assert.Contains("store: purchase of unlock_full unpaid", Engine.Log);
        PlayerPrefs.SetInt("From", 3);
        PlayerPrefs.SetInt("rmvd", 1);
        Engine.LoadScene("Lvls");
        Engine.Run(3);
        // When the full game is owned, the pages slide instead, ending at x = -1080 after three
        // seconds.
        Assert.Equal(-1080, Get<RectTransform>("Pages").anchoredPosition.x);
    }

    [Fact]
    public void LevelSelectEscapeGoesHomeAndTwiceQuits()
    {
        Host.Start("Lvls");
        Do("key escape");
        Assert.Equal("HomeHN", Engine.ActiveScene);
        Host.Start("Lvls");
        // One escape goes home, and two escapes on the level select request a quit.
        Do("key escape 2");
        Assert.True(Engine.QuitRequested);
    }

    /// <summary>
    /// Test store whose InitiatePurchase calls the listener's ProcessPurchase at once, so a
    /// purchase completes synchronously; GetExtension returns default.
    /// </summary>
    class PaidStore : IStoreController, IExtensionProvider
    {
        public IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();
        public void InitiatePurchase(Product product) { listener.ProcessPurchase(new PurchaseEventArgs(product)); }
        public T GetExtension<T>() where T : IStoreExtension { return default(T); }
    }

    [Fact]
    public void StoreAnswersUnpaidAndOnlyATestStoreCompletesThePurchase()
    {
        // Clearing before and in finally keeps a store controller from an earlier test out of this
        // one and this one's out of later tests.
        NoStore();
        try { Purchases(); }
        finally { NoStore(); }
    }

    /// <summary>The store controller is kept across scenes in a static, as on a device; a new start has none.</summary>
    static void NoStore()
    {
        // Both static fields are private, so they are reached by reflection and set to null.
        foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(IAPManager).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    static void Purchases()
    {
        Host.Start("Lvls");
        // With no initialized store, Buy reports failure and Restore logs that it is not
        // supported.
        Get<Button>("Buy").onClick.Invoke();
        Assert.Equal("purchase failed", Text("ResultText"));
        Do("click Restore");
        Assert.Contains(Engine.Log, l => l.StartsWith("RestorePurchases FAIL. Not supported"));
        NoStore();
        Host.Start("Home");
        Do("click Levels", "wait 2", "click Restore");
        // Through Home and Levels, restore proceeds but grants nothing, so rmvd stays 0.
        Assert.Contains(Engine.Log, l => l.StartsWith("RestorePurchases continuing: True"));
        Assert.Equal(0, PlayerPrefs.GetInt("rmvd"));
        var iap = Get<IAPManager>("IAPManager");
        var paid = new PaidStore { listener = iap };
        paid.products.all.Add(new Product(new ProductDefinition(IAPManager.unlockFull, ProductType.NonConsumable)));
        // Initializing with PaidStore as both controller and extension provider lets BuyRAds
        // finish: rmvd becomes 1, Buy hides and Pack3Text shows "1".
        iap.OnInitialized(paid, paid);
        iap.BuyRAds();
        Assert.Equal(1, PlayerPrefs.GetInt("rmvd"));
        Assert.Equal("purchasing completed", Text("ResultText"));
        Assert.False(Engine.Find("Buy").activeSelf);
        Assert.Equal("1", Text("Pack3Text"));
    }

    [Fact]
    public void TutorialPanelFadesInAndOutShowsTheLanguageAndGoesBack()
    {
        Host.Start("1.1");
        PlayerPrefs.SetInt("LangState", 1);
        Engine.LoadScene("1.1");
        // The group is fetched before running so its alpha can be watched: it reaches 1 within one
        // second and falls to 0 six seconds later.
        var cg = Get<CanvasGroup>("Tuto");
        Engine.Run(1);
        Assert.Equal("Taşı hedeflerine götür.", Text("TutoText"));
        Assert.True(cg.alpha >= 1);
        Engine.Run(6);
        Assert.True(cg.alpha <= 0);
        // Calls MainM on the escape's tts object directly, which loads the level select within a
        // second.
        Engine.Find("TutoEscape").GetComponent<Escape>().tts.MainM();
        Engine.Run(1);
        Assert.Equal("Lvls", Engine.ActiveScene);
        PlayerPrefs.SetInt("From", 1);
        PlayerPrefs.SetInt("LangState", 3);
        Engine.LoadScene("1.1");
        // Setting end skips the fade, and the text follows language state 3 on the reload with
        // From = 1.
        Get<Tutos>("Tuto").end = true;
        Engine.Run(1);
        Assert.Equal("把棋子移到目标上。", Text("TutoText"));
    }
}
