/*
 * Boots the game in demo, convention and GOG modes and checks what each mode shows, how the demo
 * ends, where achievements are recorded and what the screenshot menu commands write. Play loads
 * through the menu instead of Island: it boots, resets the state, saves slot1 with the setup
 * applied, then clicks Play and Slot1. Count and Shown read the Out log and the scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameState;

// The demo and Christmas flavours, achievements through the platform stand-ins, the screenshot tools.
public class FlavourTests : HostTest
{
    /// <summary>
    /// Counts literal matches, so log lines from several boots in one test add up.
    /// </summary>
    private int Count(string text) { return Regex.Matches(Out, Regex.Escape(text)).Count; }
    private static bool Shown(string name) { return GameObject.Find(name) != null; }

    // Island() with the convention and GOG switches too.
    private void Play(Action<GameState> setup, bool demo = false, bool convention = false, bool gog = false)
    {
        Boot(demo, convention, gog);
        Do("wait 5");
        Host.state.Reset();
        Host.state.stage = Stage.didIntro;
        setup?.Invoke(Host.state);
        Host.state.Save("slot1");
        Do("click Play", "click Slot1", "wait 3");
    }

    [Fact]
    public void Demo_WallsShow_EndWallFreezesAndOpensTheEndWindow_ThatDeletesTheSave_AndGoesBackToTheMenu()
    {
        Boot(demo: true);
        Do("wait 5");
        Assert.True(Shown("DemoBadge"));
        Island(s => s.playerPosition = new Vector3(0, 0, -54), demo: true);
        Assert.True(Shown("DemoWalls") && Shown("DemoCanvas") && Shown("DrawbridgeGrid") && Shown("RobinDemo"));
        // Walking back from z = -54 reaches the end wall, which opens the end window, freezes the
        // player at the demo's end position and deletes the slot1 save.
        Do("move 0 -1 3");
        var end = Game.activeWindow;
        Assert.IsType<WindowEndDemo>(end);
        Assert.True(Game.player.freeze && Game.player.controller.freeze);
        Assert.True(Vector3.Distance(Game.refs.demo.endPlayerPosition.position, Game.player.transform.position) < 0.01f);
        Assert.False(File.Exists(Path.Combine(data, "slot1.save")));
        Do("click WishlistDemo");
        Assert.Matches(@"\[url\] https://\S+", Out);
        Do("click Continue");
        Assert.Null(Game.activeWindow);
        Assert.False(Game.player.freeze || Game.player.controller.freeze);
        // The scene is still Game after 140 seconds and is Menu ten seconds later.
        Do("move 0 -1 3", "wait 140");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Do("wait 10");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Demo_ConventionEndsAfter30Minutes_WithoutWishlist_OutsideTheDemoNoWallsAndNoDemoQuest()
    {
        // Playtime one second past 30 minutes at load opens the end window at once, and convention
        // mode hides the wishlist button.
        Play(s => s.playtime = 30 * 60 + 1, demo: true, convention: true);
        Assert.IsType<WindowEndDemo>(Game.activeWindow);
        Assert.False(Shown("WishlistDemo"));

        // Outside the demo, a demo quest in the save is not started and no demo objects appear.
        Island(s => s.quests.Add(new QuestState(Quest.Id.demoQuest)));
        Assert.False(Shown("DemoWalls") || Shown("DemoCanvas") || Shown("DrawbridgeGrid") || Shown("RobinDemo"));
        Assert.False(Game.quest.isStarted(Quest.Id.demoQuest));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Christmas_DecorationsSantaAndGiftsShowOnlyInTheFlavour_TheTreeOnceTheGiftsAreFound(bool christmas)
    {
        var now = DateTime.Now;
        Boot();
        Do("wait 5");
        Assert.Equal(now.Month == 12 || now.Month == 1 && now.Day < 15, Host.flavour.christmas);
        // Sets the flavour on every scene load, so the island loads with this case's value. The
        // handler is removed in finally, so later loads keep the date rule.
        Action<Scene, LoadSceneMode> season = (s, m) => Host.flavour.christmas = christmas;
        SceneManager.sceneLoaded += season;
        try { Island(); }
        finally { SceneManager.sceneLoaded -= season; }
        Assert.Equal(christmas, Shown("Garlands"));
        Assert.Equal(christmas, Shown("Santa"));
        Assert.Equal(christmas, Shown("ChristmasGifts"));
        var tree = Game.buildings.OfType<ChristmasTree>().Single();
        Assert.False(tree.IsAvailable());
        Game.state.quests.Add(new QuestState(Quest.Id.findChristmasGifts, true));
        Assert.True(tree.IsAvailable());
    }

    [Fact]
    public void Achievements_AreStoredOnceThroughSteamOrGog_AndNeverInTheDemo()
    {
        // PEW_MASTER is logged once after two presses from a pew count of 199.
        Play(s => s.pewCount = 199);
        Do("press Action", "press Action", "wait 0.5");
        Assert.Equal(1, Count("[achievement] PEW_MASTER"));
        Assert.Contains("PEW_MASTER", SteamUserStats.Stored);

        Play(s => s.pewCount = 199, gog: true);
        Do("press Action", "press Action", "wait 0.5");
        // The log runs across boots, so the GOG run brings the total to 2 while Steam's list stays
        // empty.
        Assert.Equal(2, Count("[achievement] PEW_MASTER"));
        Assert.Contains("PEW_MASTER", GogGalaxyManager.Instance.Stored);
        Assert.Empty(SteamUserStats.Stored);

        Play(s => s.pewCount = 199, demo: true);
        Do("press Action", "press Action", "wait 0.5");
        // The demo run adds no achievement.
        Assert.Equal(2, Count("[achievement]"));
    }

    [Fact]
    public void ScreenshotTools_WriteBlankPngs_NamedAndPlacedAsTheirCodeSays()
    {
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            // The captures land under data and the current directory is restored in finally.
            Directory.SetCurrentDirectory(data);
            Island();
            Do("menu CaptureScreenshot Capture", "menu BuildingScreenshot Capture");
            var shot = Directory.GetFiles(data, "*.png", SearchOption.AllDirectories).Single(f => !f.Contains("Assets"));
            Assert.Matches(@"\d{4}-\d\d-\d\d \d\d-\d\d-\d\d\.png$", shot);
            var names = Directory.GetFiles(Path.Combine(data, "Assets/GUI/Buildings")).Select(Path.GetFileNameWithoutExtension);
            // One building capture per building, named after that building.
            Assert.Equal(Game.buildings.Select(b => b.name).OrderBy(n => n), names.OrderBy(n => n));
            // The first four bytes are the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
    }
}
