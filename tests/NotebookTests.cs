/*
 * Opens the notebook through the host's press and click commands on an island prepared by
 * HostTest.Island, then reads the open window and its rows. Find, Rows and Active look at whatever
 * the game shows at that moment. Camps gives the save a record for each camp id. Page opens the
 * notebook and turns a set number of pages: 1 is the inventory, 3 the quests and 4 the skills.
 * Each test shapes the save through the Island callback before the slot is loaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The notebook's cover and pages, the inventory, map and skills pages, skill effects, and the page rules.
public class NotebookTests : HostTest
{
    /// <summary>
    /// If no object has the name, GameObject.Find gives null and the GetComponent call throws, so a
    /// missing element fails the test at the lookup.
    /// </summary>
    private static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    private static T[] Rows<T>() where T : Component { return Game.activeWindow.GetComponentsInChildren<T>(); }
    /// <summary>
    /// Null when no window is open, which the tests use to mean the notebook is closed.
    /// </summary>
    private static string Active { get { return Game.activeWindow ? Game.activeWindow.name : null; } }

    // Every camp known to the save (as the island's camps record them), the given ones discovered.
    private static void Camps(GameState s, params Camp.Id[] discovered)
    {
        // Each value of Camp.Id gets a record, so the map page has the full list and only the ids
        // passed in count as discovered.
        foreach (Camp.Id id in System.Enum.GetValues(typeof(Camp.Id)))
            s.camps.Add(new GameState.CampState { id = id, discovered = discovered.Contains(id) });
    }

    /// <summary>
    /// Each NextPage press moves one page past the cover, and the wait lets the page draw its rows.
    /// </summary>
    private void Page(int turns) { Do("press Menu"); for (int i = 0; i < turns; i++) Do("press NextPage"); Do("wait 0.1"); }

    [Fact]
    public void Notebook_CoverBadgesAndPageTurns_CancelMapKeys_AndMenuButtonSaves()
    {
        // Two skill points light the cover badge, and eight tractor wheels are heavy enough for
        // the cover to show WarningWeight.
        Island(s => { s.skillPoints = 2; Camps(s); s.inventory.AddRange(Enumerable.Repeat(Game.ItemType.tractorWheel, 8)); });
        Do("press Menu");
        Assert.Equal("WindowNotebookCover", Active);
        Assert.True(GameObject.Find("SkillPointsBadge").activeSelf);
        Assert.Equal("2", Find<Text>("SkillPoints").text);
        Assert.NotNull(GameObject.Find("WarningWeight"));
        var pages = new List<string> { Active };
        // Four NextPage presses walk from the cover through inventory, map and quests to skills.
        for (int i = 0; i < 4; i++) { Do("press NextPage"); pages.Add(Active); }
        Assert.Equal(new[] { "WindowNotebookCover", "WindowNotebookInventory", "WindowNotebookMap", "WindowNotebookQuests", "WindowNotebookSkills" }, pages);
        // NextPage on the skills page followed by PreviousPage ends on quests.
        Do("press NextPage", "press PreviousPage");
        Assert.Equal("WindowNotebookQuests", Active);
        Do("press UICancel");
        Assert.Null(Active);
        // Map opens straight at the map page and closes the notebook when pressed again, and Menu
        // toggles the same way.
        Do("press Map");
        Assert.Equal("WindowNotebookMap", Active);
        Do("press Map");
        Assert.Null(Active);
        Do("press Menu", "press Menu");
        Assert.Null(Active);

        Game.state.inventory.Add(Game.ItemType.wood);
        // Going back to the main menu saves slot 1, so the wood added just before is in the file.
        Do("press Menu", "click MainMenu", "wait 3");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        var saved = ScriptableObject.CreateInstance<GameState>();
        // ReadSlot returns the slot's JSON, which FromJsonOverwrite applies over a blank state.
        JsonUtility.FromJsonOverwrite(Host.state.ReadSlot("slot1"), saved);
        Assert.Contains(Game.ItemType.wood, saved.inventory);
    }

    [Fact]
    public void InventoryPage_RowsWithCounts_TwelveOnTheLeft_RedWeight_ViewerRemovesOnlyRemovables()
    {
        // The first 14 item types plus five tractor wheels and one more wood make 14 distinct
        // rows: the left list holds 12 and the other 2 go to the right.
        var kinds = System.Enum.GetValues(typeof(Game.ItemType)).Cast<Game.ItemType>().Take(14);
        Island(s => { s.inventory.AddRange(kinds); s.inventory.AddRange(Enumerable.Repeat(Game.ItemType.tractorWheel, 5)); s.inventory.Add(Game.ItemType.wood); });
        Page(1);
        var page = (WindowNotebookInventory)Game.activeWindow;
        Assert.Equal((12, 2), (page.listLeft.childCount, page.listRight.childCount));
        // Wood counts both the wood from the first 14 types and the one added, and tractor wheel
        // counts its own entry plus the five added.
        Assert.Equal("Wood (2x)", Rows<UiItemInventory>()[1].titleField.text);
        Assert.Equal("Tractor wheel (6x)", Rows<UiItemInventory>().Single(r => r.titleField.text.StartsWith("Tractor")).titleField.text);
        // 277 of the 300 limit is shown in the danger colour; after one wood is removed it reads
        // 272, so one wood weighs 5.
        Assert.Equal("277/300", page.weightText.text);
        Assert.Equal(Game.refs.colors.danger, page.weightText.color);

        // The clicked row's item cannot be removed, so RemoveItem shows WindowNotRemovable instead
        // of a confirm window.
        Do("click ItemRow", "click RemoveItem");
        Assert.Equal("WindowNotRemovable", Active);
        Do("click NotRemovableOk", "click CloseItem");
        Rows<UiItemInventory>()[1].button.Press();
        Do("click RemoveItem");
        Assert.Equal("WindowRemoveConfirm", Active);
        // No leaves the inventory alone; a second RemoveItem followed by Yes drops one of the two
        // woods.
        Do("click RemoveConfirmNo", "click RemoveItem", "click RemoveConfirmYes");
        Assert.Equal(1, Game.state.inventory.Count(i => i == Game.ItemType.wood));
        Do("click CloseItem", "wait 0.1");
        Assert.Equal("Wood", Rows<UiItemInventory>()[1].titleField.text);
        Assert.Equal("272/300", page.weightText.text);
    }

    [Fact]
    public void InventoryPage_GroupsByTypeInTheScenesOrder_UnlistedTypesLastAsCarried()
    {
        // Rows follow a fixed type order whatever the order items were added in, and a type
        // outside that order, here the lost letter, comes last.
        Island(s => s.inventory.AddRange(new[] { Game.ItemType.crown, Game.ItemType.snack, Game.ItemType.wood, Game.ItemType.lostLetter, Game.ItemType.coin, Game.ItemType.wood, Game.ItemType.crown }));
        Page(1);
        Assert.Equal(new[] { "Coin", "Wood (2x)", "Snack", "Crown (2x)", "Lost letter" }, Rows<UiItemInventory>().Select(r => r.titleField.text));
    }

    [Fact]
    public void MapPage_ListsDiscoveredCampsAndPins_SurveyingMarker_MineExitLeadsOutside()
    {
        // Park and atoll are discovered and surveying is owned, which shows the mapSkilled marker
        // on a discovered pin; turtle rock is undiscovered, so its icon stays hidden.
        Island(s => { Camps(s, Camp.Id.park, Camp.Id.atoll); s.skills.Add(Game.SkillID.surveying); });
        Do("press Map");
        Assert.Equal(new[] { "Atoll", "Park" }, Rows<UiItemCamp>().Select(r => r.title.text).OrderBy(t => t));
        Assert.False(GameObject.Find("noCampFound"));
        Assert.True(Find<UiPinCamp>("Pinatoll").icon.gameObject.activeSelf);
        Assert.True(Find<UiPinCamp>("Pinatoll").mapSkilled.enabled);
        Assert.False(Find<UiPinCamp>("PinturtleRock").icon.gameObject.activeSelf);
        Vector3 p = Game.player.transform.position;
        // The marker maps world x from -75..75 to -190..190 and z from -20..230 to -277.5..277.5;
        // for example x = 0 gives 0, and z = 105, the middle of its range, gives 0.
        Assert.Equal(new Vector3(p.x.Remap(-75, 75, -190, 190), p.z.Remap(-20, 230, -277.5f, 277.5f), 0), GameObject.Find("flintHead").transform.localPosition);

        // A second Island call reboots into a save on the mine map, where no camps are listed and
        // ExitMine leads back to the island at a fixed spot.
        Island(s => { Camps(s); s.map = Game.Map.mine; });
        Assert.Equal("Mine", SceneManager.GetActiveScene().name);
        Do("press Map");
        Assert.Empty(Rows<UiItemCamp>());
        Assert.NotNull(GameObject.Find("noCampInMine"));
        Do("click ExitMine", "wait 3");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(-51.6f, 176.45f, 0), new Vector3(Game.player.transform.position.x, Game.player.transform.position.z, 0));
    }

    [Fact]
    public void MapPage_WithoutCampsShowsItsMessage()
    {
        // With no camp discovered, the page shows its message and no player marker.
        Island(s => Camps(s));
        Do("press Map");
        Assert.NotNull(GameObject.Find("noCampFound"));
        Assert.Null(GameObject.Find("flintHead"));
    }

    [Fact]
    public void SkillsPage_RowsCostConfirmBuy_TooExpensive_ToggleOwned_AllSkillsAchievement()
    {
        // With two points and athletism already owned, camping costs 1 and shows in grey, while
        // chef's cost shows in the danger colour, and pressing chef after one point is spent gives
        // WindowTooExpensive.
        Island(s => { s.skillPoints = 2; s.skills.Add(Game.SkillID.athletism); });
        Page(4);
        var rows = Rows<UiSkill>();
        UiSkill Row(Game.SkillID id) => rows.Single(r => r.skill.id == id);
        Assert.Equal(("Camping", "Build tents and basic camp buildings", "1"), (Row(Game.SkillID.camping).title.text, Row(Game.SkillID.camping).description.text, Row(Game.SkillID.camping).skillPoints.text));
        Assert.Equal((Game.refs.colors.grey, Game.refs.colors.danger), (Row(Game.SkillID.camping).skillPoints.color, Row(Game.SkillID.chef).skillPoints.color));

        // Confirming the purchase spends camping's 1 point (2 becomes 1) and ticks its row.
        Row(Game.SkillID.camping).button.Press();
        Do("wait 0.1");
        Assert.Equal("WindowSkillConfirm", Active);
        Do("click SkillConfirmYes", "wait 0.1");
        Assert.Equal(1, Game.state.skillPoints);
        Assert.Contains(Game.SkillID.camping, Game.state.skills);
        Assert.True(Row(Game.SkillID.camping).GetComponentInChildren<UiCheckmark>().check.activeSelf);
        Row(Game.SkillID.chef).button.Press();
        Do("wait 0.1");
        Assert.Equal("WindowTooExpensive", Active);
        Do("click TooExpensiveOk");

        // An owned skill opens the viewer: toggling it off sets disableAthlete and shows a cross,
        // and toggling it on clears the flag and shows the tick again.
        Row(Game.SkillID.athletism).button.Press();
        Do("wait 0.1");
        Assert.Equal("WindowSkillViewer", Active);
        Do("toggle SkillActive off");
        Assert.True(Game.state.disableAthlete);
        var mark = Row(Game.SkillID.athletism).GetComponentInChildren<UiCheckmark>();
        Assert.True(mark.cross.activeSelf);
        Do("toggle SkillActive on");
        Assert.False(Game.state.disableAthlete);
        Assert.True(mark.check.activeSelf);
        Do("click CloseSkill");

        // Owning every skill except wood work and then buying it triggers ALL_SKILLS.
        Game.state.skills = Game.skills.Select(d => d.id).Where(id => id != Game.SkillID.woodWork).ToList();
        Row(Game.SkillID.woodWork).button.Press();
        Do("wait 0.1", "click SkillConfirmYes", "wait 0.1");
        Assert.Contains("[achievement] ALL_SKILLS", Out);
    }

    [Fact]
    public void SkillsPage_InTheDemo_LockedSkillsAreNotAvailable()
    {
        // In the demo, salesmanship is locked: its description says so, pressing it opens
        // WindowNotAvailable, and all 5 points stay.
        Island(s => s.skillPoints = 5, demo: true);
        Page(4);
        var salesmanship = Rows<UiSkill>().Single(r => r.skill.id == Game.SkillID.salesmanship);
        Assert.Equal("Not available in the demo", salesmanship.description.text);
        salesmanship.button.Press();
        Do("wait 0.1");
        Assert.Equal("WindowNotAvailable", Active);
        Assert.Equal(5, Game.state.skillPoints);
    }

    [Fact]
    public void Skills_InPlay_NightTorchBackpackingAndExplorationView()
    {
        // With night, backpacking and exploration owned, after 5 s the torch intensity is 1.6, the
        // weight limit is 1000 and the backpack is shown.
        Island(s => { s.skills.AddRange(new[] { Game.SkillID.night, Game.SkillID.backpacking, Game.SkillID.exploration }); s.disableBirdsEye = false; });
        Do("wait 5");
        var follow = Game.cameraFollow;
        Assert.Equal(1.6f, Game.player.torch.lightIntensity);
        Assert.Equal(1000, Game.player.maxWeight);
        Assert.True(Game.player.backpack.activeSelf);
        // With exploration and the bird's-eye view, the camera sits 1.4 times its base offset
        // distance; turning the view off returns it to the base distance, checked to one decimal
        // place.
        Assert.Equal(1.4f * follow.offset.magnitude * follow.offsetFactor, follow.offsetter.transform.localPosition.magnitude, 1);
        Game.state.disableBirdsEye = true;
        Do("wait 5");
        Assert.Equal(follow.offset.magnitude * follow.offsetFactor, follow.offsetter.transform.localPosition.magnitude, 1);
    }

    [Fact]
    public void QuestsPage_MaintainParkShowsTheRepairedShareOfTheLamps()
    {
        Island(s =>
        {
            // Lamp 2 starts repaired. The quest title shows the rounded share of Repairable
            // objects collected, and repairing lamp 1 with one metal raises the count to two.
            s.quests.Add(new GameState.QuestState(Quest.Id.maintainPark));
            s.items.Add(new GameState.ItemState { name = "ParkLamp2", collected = true });
        });
        var lamps = Object.FindObjectsOfType<Repairable>();
        // The share is recomputed from the live lamp states, so it follows each change; with 4
        // lamps and 1 repaired, for example, it would read 25%.
        string Share() => "Maintain the park (" + Mathf.Round(100f * lamps.Count(l => l.state.collected) / lamps.Length) + "%)";
        Page(3);
        Assert.Equal(Share(), Rows<UiItemQuest>().Single().title.text);
        Do("press UICancel");
        Game.state.inventory.Add(Game.ItemType.metal);
        Do("walkto ParkLamp1", "press Action", "wait 0.5");
        Assert.True(GameObject.Find("ParkLamp1").GetComponent<Repairable>().repairedObject.activeSelf);
        Assert.DoesNotContain(Game.ItemType.metal, Game.state.inventory);
        Page(3);
        Assert.Equal(2, lamps.Count(l => l.state.collected));
        Assert.Equal(Share(), Rows<UiItemQuest>().Single().title.text);
    }
}
