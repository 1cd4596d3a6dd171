/*
 * Drives the running game through HostTest's Island setup and Do command strings, then checks
 * GameState, HUD objects and the Out log. Build and Day fill the GameState handed to Island's
 * setup, and Edit opens a building's edit menu by walking to its title object. The last tests call
 * camp, workshop, building and villager methods directly on the loaded objects instead of going
 * through input.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// Camps found, built in, buildings edited, camp life; then the camp, workshop, building and villager rules.
public class CampTests : HostTest
{
    /// <summary>
    /// Reference point for Sunshine Cove. Buildings stand at offsets from it, and expected
    /// positions are worked out from those offsets: the balloon's cove + (4, 4, 7) is 4 up and 1
    /// forward of the campfire at cove + (4, 0, 6).
    /// </summary>
    private static readonly Vector3 cove = new Vector3(10, 0, 18);
    /// <summary>
    /// Looked up again on each access, so it follows the camp list of the latest island load. It is
    /// null if no camp has that id.
    /// </summary>
    private Camp Cove { get { return Game.camps.Find(c => c.id == Camp.Id.sunshineCove); } }

    /// <summary>
    /// Reuses the camp state with that id if there is one, so calls for the same camp append in
    /// call order and buildings[0] is the first built. The coins become the building's own
    /// inventory.
    /// </summary>
    private static void Build(GameState s, Camp.Id id, Buildable.Type type, Vector3 at, params ItemType[] coins)
    {
        var camp = s.camps.Find(c => c.id == id);
        if (camp == null) s.camps.Add(camp = new GameState.CampState { id = id, discovered = true });
        camp.buildings.Add(new GameState.BuildingState { type = type, active = true, position = at, rotation = Quaternion.identity, inventory = coins.ToList() });
    }

    private static void Day(GameState s, float day, Vector3 player, params ItemType[] inventory)
    {
        s.dayProgression = day;
        s.playerPosition = player;
        // Appends to the bag rather than replacing it.
        s.inventory.AddRange(inventory);
    }

    private void Edit(string building, string button)
    {
        // Steps back, walks within 10 units of the building's title object, opens it with Action,
        // then clicks the edit button. The waits give each window time to open before the next
        // input.
        Do("move 0 -1 1", "walkto " + building + "(Clone) 10", "press Action", "wait 1.2", "click " + button, "wait 0.5");
    }

    [Fact]
    public void DiscoverCamps_FirstGivesXpStockAndTheTutorialEnd_LeavingHides_TheLastCompletesFindCamps()
    {
        Island(s => { Day(s, 0.4f, new Vector3(10, 0, 4)); s.quests.Add(new GameState.QuestState(Quest.Id.findSunshineCove)); });
        Do("walkto Camp_sunshineCove 10", "wait 1", "press Action", "press Action", "press Action", "wait 1");
        // Two grants of 50 and 75 for this first camp; the same pair is added again when the last
        // camp is found.
        Assert.Equal(50 + 75, Game.state.experience);
        Assert.Equal(Cove.startStock, Cove.state.stock);
        Assert.True(Game.quest.isCompleted(Quest.Id.findSunshineCove));
        Assert.True(Game.quest.isStarted(Quest.Id.findCamps) && Game.state.didTutorial);
        Assert.Contains("[caption Player] My first camp!", Out);
        Assert.True(Game.hud.campInfos.gameObject.activeSelf && Game.hud.resourcesContainer.activeSelf);
        Assert.Equal("Sunshine Cove", Game.hud.campInfos.campName.text);
        Do("show");
        Assert.Contains("hud: coinsText 0", Out);

        // Marks every camp except Western Creek as found, so walking there finds the last one.
        foreach (var c in Game.camps.Where(c => c.id != Camp.Id.westernCreek)) c.state.discovered = true;
        Do("move 0 -1 4", "show");
        Assert.False(Game.hud.campInfos.gameObject.activeSelf || Game.hud.resourcesContainer.activeSelf);
        // Only the latest HUD dump is searched, because the earlier dump at the camp printed
        // coinsText.
        Assert.DoesNotContain("coinsText", Out.Substring(Out.LastIndexOf("hud:")));
        Do("walkto Camp_westernCreek 40", "wait 2");
        Assert.Contains("[message] New camp found: Western Creek / Your map has been updated", Out);
        Assert.True(Game.quest.isCompleted(Quest.Id.findCamps));
        Assert.Equal(50 + 75 + 50 + 75, Game.state.experience);
    }

    [Fact]
    public void Workshop_ListsARole_BuildsFollowingThePlayer_PaysOnlyOncePlaced_DismissPaysNothing()
    {
        Island(s => { Day(s, 0.4f, new Vector3(10, 0, 4), ItemType.wood, ItemType.wood, ItemType.wood, ItemType.fabric, ItemType.fabric); Build(s, Camp.Id.sunshineCove, Buildable.Type.bench, cove + new Vector3(6, 0, 6)); });
        // Picks a rest building and dismisses it with Clear. The single building and the untouched
        // five items show that nothing was placed or paid.
        Do("walkto Workshop_sunshineCove 15", "press Action", "wait 0.5", "click TabRest", "click UiBuilding(Clone)", "move 1 0 1", "press Clear", "wait 0.2");
        Assert.Single(Cove.state.buildings);
        Assert.Single(Object.FindObjectsOfType<Buildable>());
        Assert.Equal(5, Game.state.inventory.Count);

        Do("move 0 -1 2", "walkto Workshop_sunshineCove 15", "press Action", "wait 0.5");
        var ws = Game.windowCamp;
        Assert.Same(ws, Game.activeWindow);
        Do("click TabSleep");
        var rows = ws.buildingsList.GetComponentsInChildren<UiBuilding>();
        Assert.Equal(new[] { Buildable.Type.tent, Buildable.Type.cabin, Buildable.Type.bungalow, Buildable.Type.teepee }, rows.Select(r => r.building.type));
        Assert.Equal(Color.white, rows[0].icon.color);
        Assert.NotEqual(Color.white, rows[1].icon.color);
        Assert.Equal("Tent", ws.buildingName.text);

        Do("click UiBuilding(Clone)", "wait 0.2", "move 1 0 1.5");
        var tent = Object.FindObjectsOfType<Buildable>().Single(b => b.type == Buildable.Type.tent);
        // The offset between the player and the held tent must stay within 0.1 after another move,
        // so the tent travels with the player.
        Vector3 offset = Game.player.transform.position - tent.transform.position;
        Do("move 1 0 1");
        Assert.True(Vector3.Distance(offset, Game.player.transform.position - tent.transform.position) < 0.1f);
        Assert.DoesNotContain(Cove.state.buildings, b => b.type == Buildable.Type.tent);
        // The tent is written to the camp state only after this press, move and press sequence.
        Do("press Action", "move 1 0 0.5", "press Action", "wait 0.5");
        Assert.Contains(Cove.state.buildings, b => b.type == Buildable.Type.tent && b.active);
        // Turned with the player beside it, the tent's trigger is no wall to walking away; its body stops them at its prompt.
        Vector3 at = Game.player.transform.position;
        foreach (var m in new[] { "move 1 0 0.5", "move -1 0 0.5", "move 0 -1 0.5" })
        {
            // Each direction starts from the same spot, so each move is checked on its own.
            Game.player.transform.position = at;
            Do(m);
            Assert.True(Vector3.Distance(at, Game.player.transform.position) > 0.5f, m);
        }
        // Starting 3 units in front along z and walking 2, the player must stop more than 1 unit
        // short of the tent yet still have it as an interaction candidate.
        Game.player.transform.position = tent.transform.position - new Vector3(0, 0, 3);
        Do("move 0 1 2");
        Assert.True(tent.transform.position.z - Game.player.transform.position.z > 1f);
        Assert.Contains(tent.GetComponent<Interactable>(), Game.player.interactableCandidates);
        // Three wood and two fabric, less the tent's cost, leave one wood. The tent therefore took
        // two wood and both fabric, and placing it gave 20 experience.
        Assert.Equal(new[] { ItemType.wood }, Game.state.inventory);
        Assert.Equal(20, Game.state.experience);
    }

    [Fact]
    public void EditBuildings_Collect_Fire_Refill_Balloon_Recycle()
    {
        Island(s =>
        {
            Day(s, 0.4f, cove + new Vector3(0, 0, 2), ItemType.wood);
            s.skills.Add(SkillID.recycling);
            s.quests.Add(new GameState.QuestState(Quest.Id.meetAtPilgrimPeak, true));
            Build(s, Camp.Id.sunshineCove, Buildable.Type.table, cove + new Vector3(-4, 0, 6), ItemType.coin, ItemType.coin);
            Build(s, Camp.Id.sunshineCove, Buildable.Type.campfire, cove + new Vector3(4, 0, 6));
        });
        Edit("building_table_title", "EditCollect");
        // Collect moves the table's two coins into the bag and empties the table.
        Assert.Equal(2, Game.state.inventory.Count(i => i == ItemType.coin));
        Assert.Empty(Cove.state.buildings[0].inventory);
        Assert.Contains("[achievement] KA_CHING", Out);

        Edit("building_campfire_title", "EditRefill");
        // Refill moves the player's only wood into the camp stock; Fire then burns that stock to
        // fill the fuel above 0.9.
        Assert.Equal(new[] { ItemType.wood }, Cove.state.stock);
        Assert.DoesNotContain(ItemType.wood, Game.state.inventory);
        Edit("building_campfire_title", "EditFire");
        Assert.True(Cove.state.fireBurning && Cove.state.fireFuel > 0.9f);
        Assert.Empty(Cove.state.stock);
        // Runs only when the scene has a balloon.
        if (Game.refs.hotAirBalloon)
        {
            Edit("building_campfire_title", "EditBalloon");
            Assert.True(Vector3.Distance(Game.refs.hotAirBalloon.transform.position, cove + new Vector3(4, 4, 7)) < 0.01f);
        }

        Edit("building_table_title", "EditRecycle");
        Assert.DoesNotContain(Cove.state.buildings, b => b.type == Buildable.Type.table);
        // The refilled wood has already burned, so both wood counted here come from recycling the
        // table.
        Assert.Equal(2, Game.state.inventory.Count(i => i == ItemType.wood));
    }

    [Fact]
    public void EditBuildings_SleepAtNight_Swing_Trade_MoveBusy()
    {
        Island(s =>
        {
            Day(s, 0.9f, cove + new Vector3(0, 0, 2), ItemType.coin, ItemType.coin, ItemType.coin);
            s.skills.Add(SkillID.salesmanship);
            Build(s, Camp.Id.sunshineCove, Buildable.Type.tent, cove + new Vector3(-4, 0, 6));
            Build(s, Camp.Id.sunshineCove, Buildable.Type.swing, cove + new Vector3(4, 0, 6));
            Build(s, Camp.Id.sunshineCove, Buildable.Type.marketplace, cove + new Vector3(0, 0, 8));
        });
        Edit("building_tent_title", "EditSleep");
        Do("wait 6");
        // Sleeping ends with time at normal speed and the day moved from 0.9 to 1.15, the next
        // day's 0.15.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1.15f, Game.state.dayProgression % 10f, 2);

        Game.state.dayProgression = 1.4f;
        Edit("building_swing_title", "EditUse");
        var swing = Object.FindObjectsOfType<Hammock>().Single();
        // Using the swing parents the player to its first spot. Five seconds later the player is
        // unparented and set near that spot's spawn point.
        Assert.Same(swing.spots[0].transform, Game.player.transform.parent);
        Do("wait 5");
        Assert.Null(Game.player.transform.parent);
        Assert.True(Vector3.Distance(swing.spots[0].spawn.position, Game.player.transform.position) < 0.5f);

        Edit("building_marketplace_title", "EditTrade");
        Assert.Equal("WindowMarketplace", Game.activeWindow.name);
        Do("click BuyWood");
        // Three coins less two for the wood leave one. Selling the wood back returns the count to
        // three, so wood costs two coins either way here.
        Assert.Equal(1, Game.state.inventory.Count(i => i == ItemType.coin));
        Assert.Contains(ItemType.wood, Game.state.inventory);
        Do("click SellWood", "click CloseMarketplace", "click EditCancel");
        Assert.Equal(3, Game.state.inventory.Count(i => i == ItemType.coin));
        // A bag at 294/300: metal (8) does not fit and costs nothing; at 296 mushrooms (2) fit where wood (5) would not.
        Game.state.inventory.AddRange(Enumerable.Repeat(ItemType.wood, 58).Append(ItemType.coin));
        Edit("building_marketplace_title", "EditTrade");
        Do("click BuyMetal");
        Assert.Contains("[notification] You are carrying too much", Out);
        // The refused purchase takes none of the four coins.
        Assert.Equal(4, Game.state.inventory.Count(i => i == ItemType.coin));
        Game.state.inventory.Add(ItemType.mushrooms);
        Do("click BuyMushrooms", "click CloseMarketplace", "click EditCancel");
        Assert.Equal(2, Game.state.inventory.Count(i => i == ItemType.mushrooms));

        var tent = Object.FindObjectsOfType<Buildable>().Single(b => b.type == Buildable.Type.tent);
        // With a camper as the tent's occupant, the move is refused.
        tent.spots[0].occupant = Cove.campers[0];
        Edit("building_tent_title", "EditPlace");
        Assert.Contains("[notification] Someone is using this building", Out);
        // A move dismissed puts the tent back as it stood.
        tent.spots[0].occupant = null;
        Edit("building_tent_title", "EditPlace");
        Do("move 1 0 0.5", "press Clear", "wait 0.5");
        // The tent is back at the position and rotation set by Build.
        Assert.Equal(cove + new Vector3(-4, 0, 6), tent.transform.position);
        Assert.True(tent.transform.rotation == Quaternion.identity);
    }

    [Fact]
    public void CampLife_ACamperRestingOnTheGroundPausedByThePlayer_KeepsOneRoutine()
    {
        Island(s =>
        {
            Day(s, 0.4f, new Vector3(10, 0, -20));
            s.camps.Add(new GameState.CampState { id = Camp.Id.sunshineCove, discovered = true });
            s.npcs.Add(new GameState.NpcState { name = "Camper2", spawned = true, energy = 0, satiety = 3, happiness = 5, position = cove, rotation = Quaternion.identity, dialogueBlock = "default" });
        });
        var camper = Cove.campers[1];
        // Waits up to ten seconds for the camper, which starts with no energy, to sit down.
        for (int i = 0; i < 10 && camper.state.mode != Npc.Modes.sitting; i++) Do("wait 1");
        // Standing 1.5 units in front for a second pauses the camper; moving away lets it resume.
        Game.player.transform.position = camper.transform.position + new Vector3(0, 0, -1.5f);
        Do("wait 1");
        Game.player.transform.position = new Vector3(10, 0, -20);
        Do("wait 1");
        // One routine goes to sleep once a night: one sleepless complaint, one point of happiness.
        Game.state.dayProgression = 0.95f;
        Do("wait 90");
        // Five less one point shows that the pause left a single routine.
        Assert.Equal(4f, camper.state.happiness);
    }

    [Fact]
    public void CampLife_FireBurnsTheStock_CampersSpawnAndEatAndSleep()
    {
        Island(s =>
        {
            Day(s, 0.4f, new Vector3(10, 0, -20));
            Build(s, Camp.Id.sunshineCove, Buildable.Type.tent, cove + new Vector3(-4, 0, 0));
            Build(s, Camp.Id.sunshineCove, Buildable.Type.table, cove + new Vector3(4, 0, 0));
            var camp = s.camps[0];
            camp.fireBurning = true;
            // Fuel just above zero with one wood in stock: the fire takes that wood as soon as the
            // fuel runs out.
            camp.fireFuel = 0.0001f;
            camp.stock.Add(ItemType.wood);
        });
        Do("wait 0.1");
        Assert.Empty(Cove.state.stock);
        Assert.True(Cove.state.fireBurning && Cove.state.fireFuel > 0.9f);
        // The stock is now empty, so running out of fuel puts the fire out.
        Cove.state.fireFuel = 0.000001f;
        Do("wait 0.1");
        Assert.False(Cove.state.fireBurning);
        Assert.Contains("[notification] The fire of Sunshine Cove ran out of wood", Out);

        // Fifty seconds give the first camper time to arrive.
        Do("wait 50");
        var camper = Cove.campers[0];
        Assert.True(camper.gameObject.activeSelf && camper.state.spawned);
        Assert.Contains("[notification] A new camper arrived at Sunshine Cove", Out);
        Assert.Equal(0.5f, Cove.happiness, 2);

        camper.state.satiety = 0;
        // Waits up to 30 seconds for satiety to reach 1, then 3 more seconds for the table's
        // inventory to fill.
        for (int i = 0; i < 30 && camper.state.satiety < 1; i++) Do("wait 1");
        Do("wait 3");
        var table = Object.FindObjectsOfType<Buildable>().Single(b => b.type == Buildable.Type.table);
        Assert.NotEmpty(table.state.inventory);
        Assert.Equal(1f, camper.state.happiness);

        Game.state.dayProgression = 0.95f;
        // Allows up to 40 seconds at night for the camper to go to sleep.
        for (int i = 0; i < 40 && camper.state.mode != Npc.Modes.sleeping; i++) Do("wait 1");
        Assert.Equal(Npc.Modes.sleeping, camper.state.mode);
    }

    [Fact]
    public void CampRules_RequiredBuildingsAddSpawnedWishes_CompletedNeedsEveryCamper()
    {
        Island(s => Build(s, Camp.Id.sunshineCove, Buildable.Type.tent, cove));
        var camp = Cove;
        // With no camper spawned, only a sleep building is required and the tent meets it, yet the
        // camp is not complete.
        Assert.Equal(new[] { Buildable.Role.sleep }, camp.GetRequiredBuildings());
        Assert.True(camp.HasRequiredBuildings());
        Assert.False(camp.isCompleted());
        camp.campers[0].state.spawned = true;
        // A spawned camper adds an eat requirement that the tent alone does not meet.
        Assert.Equal(new[] { Buildable.Role.sleep, Buildable.Role.eat }, camp.GetRequiredBuildings());
        Assert.False(camp.HasRequiredBuildings());
        camp.state.buildings.Add(new GameState.BuildingState { type = Buildable.Type.table });
        camp.campers[1].state.spawned = true;
        // Even with the table added, the second spawned camper leaves the requirements unmet until
        // the bench and radio are added.
        Assert.False(camp.HasRequiredBuildings());
        camp.state.buildings.Add(new GameState.BuildingState { type = Buildable.Type.bench });
        camp.state.buildings.Add(new GameState.BuildingState { type = Buildable.Type.radio });
        Assert.True(camp.isCompleted());
    }

    [Fact]
    public void WorkshopRules_SelectChecksSkillsCostMaximumThenBuildings_CostShowsShortItemsInRed()
    {
        Island(s => { Build(s, Camp.Id.sunshineCove, Buildable.Type.table, cove); Build(s, Camp.Id.sunshineCove, Buildable.Type.radio, cove + Vector3.right * 3); });
        var ws = Game.windowCamp;
        ws.activeCamp = Cove;
        Buildable B(Buildable.Type t) => Game.buildings.Find(b => b.type == t);
        // Notes the notification container's child count, calls OnSelect, then returns the text of
        // the child at that index. It relies on OnSelect appending one notification.
        string Note(Buildable.Type t) { int n = Game.notificationsContainer.transform.childCount; ws.OnSelect(B(t)); return Game.notificationsContainer.transform.GetChild(n).GetComponent<Message>().text; }

        // The checks run in this order: skills, resources, the per-camp maximum, then required
        // buildings. Each step below clears one check to reach the next.
        Assert.Equal("You need more skills to build this", Note(Buildable.Type.foodTruck));
        Assert.False(ws.HasRequiredSkills(B(Buildable.Type.foodTruck)));
        Game.state.skills.Add(SkillID.blacksmith);
        Assert.Equal("You don't have the required resources", Note(Buildable.Type.foodTruck));
        // Twelve metal and eight wood pay for the food truck, leaving only the radio limit and the
        // ferris wheel's buildings to fail.
        Game.state.inventory.AddRange(Enumerable.Repeat(ItemType.metal, 12).Concat(Enumerable.Repeat(ItemType.wood, 8)));
        Assert.Equal("Only 1 of this building per camp", Note(Buildable.Type.radio));
        Assert.Equal("Build the required buildings first", Note(Buildable.Type.ferrisWheel));
        Assert.False(ws.HasRequiredBuildings(B(Buildable.Type.ferrisWheel)));
        Assert.True(ws.HasRequiredBuildings(B(Buildable.Type.foodTruck)));
        ws.OnSelect(B(Buildable.Type.foodTruck));
        Assert.True(ws.purchased);

        Game.state.inventory.Clear();
        Game.state.inventory.AddRange(new[] { ItemType.wood, ItemType.metal, ItemType.metal });
        // A cost of 2 wood and 2 metal against a bag of 1 wood and 2 metal: wood is short and
        // shown in red, metal is met and shown in black.
        Assert.Equal("<color='red'>2 Wood</color>, <color='black'>2 Metal</color>", ws.DrawCost(new List<ItemType> { ItemType.wood, ItemType.wood, ItemType.metal, ItemType.metal }));
    }

    [Fact]
    public void BuildingRules_StaySeatsTheVillagerInTheFirstFreeSpot_LeavePutsItAtTheSpawn()
    {
        Island(s => Build(s, Camp.Id.sunshineCove, Buildable.Type.bench, cove));
        var bench = Object.FindObjectsOfType<Buildable>().Single();
        var (a, b) = (Cove.campers[0], Cove.campers[1]);
        Assert.True(bench.NobodyIn());
        bench.Stay(a);
        // Spot 0 is taken, so the second villager goes to spot 1.
        bench.Stay(b);
        Assert.False(bench.NobodyIn());
        Assert.Same(bench.spots[1].transform, b.transform.parent);
        Assert.Same(bench, b.currentBuilding);
        bench.Leave(a);
        Assert.Null(a.transform.parent);
        Assert.Null(a.currentBuilding);
        // Leaving puts the villager at its spot's spawn and leaves the other occupant in place.
        Assert.Equal(bench.spots[0].spawn.position, a.transform.position);
        Assert.Same(b, bench.spots[1].occupant);
        bench.Leave(b);
        Assert.True(bench.NobodyIn());
    }

    [Fact]
    public void VillagerRules_EnergyDrainsOnlyIdling_SatietyAlwaysDrops_HappinessStaysInRange()
    {
        Island();
        var npc = Cove.campers[0];
        npc.state.energy = 1f;
        npc.state.satiety = 1f;
        npc.state.mode = Npc.Modes.idling;
        // Fifty idle updates take energy from 1 to 0.9 and satiety from 1 to 0.98, that is 0.002
        // and 0.0004 per call.
        for (int i = 0; i < 50; i++) npc.UpdateData();
        Assert.Equal(0.9f, npc.state.energy, 3);
        Assert.Equal(0.98f, npc.state.satiety, 3);
        npc.state.mode = Npc.Modes.sitting;
        npc.state.energy = 2.95f;
        for (int i = 0; i < 50; i++) npc.UpdateData();
        // While sitting, energy rises from 2.95 and stops at 3.
        Assert.Equal(3f, npc.state.energy);
        npc.state.satiety = 0.0001f;
        npc.UpdateData();
        Assert.Equal(0f, npc.state.satiety);

        npc.state.happiness = 19;
        npc.SetHappiness(5);
        // 19 + 5 is clamped to maxHappiness, and -30 to 0.
        Assert.Equal(Npc.maxHappiness, npc.state.happiness);
        npc.SetHappiness(-30);
        Assert.Equal(0f, npc.state.happiness);
    }
}
