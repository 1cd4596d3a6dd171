/*
 * Exercises GameState's save, load and reset directly, without booting the host. The constructor
 * points Application.persistentDataPath at a fresh temporary folder, and Dispose restores the path
 * and deletes the folder, so slot files from different tests never collide. Save writes the state
 * as JSON passed through EncryptDecrypt with key 159. Load applies a slot's JSON over the existing
 * object and takes the requested slot name. Reset returns a state to new-game values while keeping
 * its list objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Game;

// GameState: save slots as XOR-ed JSON under Application.persistentDataPath, Load overwrite, Reset.
public class GameStateTests : IDisposable
{
    /// <summary>
    /// Kept so that Dispose can put back the path the rest of the program sees.
    /// </summary>
    readonly string oldPath = Application.persistentDataPath;
    /// <summary>
    /// A folder unique to each test instance, so repeated or parallel runs never read each other's
    /// slots.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "gamestate-tests-" + Guid.NewGuid().ToString("N"));
    readonly GameState state;

    public GameStateTests()
    {
        // Clears engine state left by any earlier test before this test sets up its own folder.
        Engine.Reset();
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        state = ScriptableObject.CreateInstance<GameState>();
        // Reset gives the new instance its default values and empty lists before the tests fill
        // it.
        state.Reset();
    }

    public void Dispose()
    {
        Application.persistentDataPath = oldPath;
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Save_WritesAnXoredFile_LoadRestoresNestedState()
    {
        state.stage = GameState.Stage.didTurtleRock;
        state.didTutorial = true;
        state.map = Game.Map.mine;
        state.playerPosition = new Vector3(1, 2, 3);
        state.skills.Add(Game.SkillID.camping);
        state.quests.Add(new GameState.QuestState(Quest.Id.findCamps, true));
        state.npcs.Add(new GameState.NpcState { name = "Annie", mode = Npc.Modes.sleeping, position = new Vector3(4, 5, 6), inventory = new List<ItemType> { ItemType.snack } });
        var camp = new GameState.CampState { id = Camp.Id.blackTower, fireFuel = 0.5f };
        camp.buildings.Add(new GameState.BuildingState { type = Buildable.Type.tent, rotation = new Quaternion(0, 1, 0, 0) });
        state.camps.Add(camp);
        state.saveName = "Trip";
        // The slot is written as slot1.save inside persistentDataPath, the file read back just
        // below.
        state.Save("slot1");

        string raw = File.ReadAllText(Path.Combine(dir, "slot1.save"));
        // The raw file must not show the plain save name, while applying EncryptDecrypt again with
        // the same key 159 gives the JSON back, so the transform undoes itself.
        Assert.DoesNotContain("Trip", raw);
        Assert.Contains("\"saveName\":\"Trip\"", state.EncryptDecrypt(raw, 159));

        // A separate instance shows that the values come from the file and not from the object
        // that saved them.
        var loaded = ScriptableObject.CreateInstance<GameState>();
        loaded.Load("slot1");
        Assert.Equal(GameState.Stage.didTurtleRock, loaded.stage);
        Assert.True(loaded.didTutorial);
        Assert.Equal(Game.Map.mine, loaded.map);
        Assert.Equal(new Vector3(1, 2, 3), loaded.playerPosition);
        Assert.Equal(new[] { Game.SkillID.camping }, loaded.skills);
        Assert.Equal((Quest.Id.findCamps, true), (loaded.quests[0].id, loaded.quests[0].completed));
        var npc = Assert.Single(loaded.npcs);
        Assert.Equal(("Annie", Npc.Modes.sleeping, new Vector3(4, 5, 6)), (npc.name, npc.mode, npc.position));
        Assert.Equal(new[] { ItemType.snack }, npc.inventory);
        Assert.Equal((Camp.Id.blackTower, 0.5f), (loaded.camps[0].id, loaded.camps[0].fireFuel));
        Assert.Equal(Buildable.Type.tent, loaded.camps[0].buildings[0].type);
        // Quaternion(0, 1, 0, 0) has y = 1, so this checks that a list nested inside another list
        // (camp, then its buildings) survives the round trip.
        Assert.Equal(1f, loaded.camps[0].buildings[0].rotation.y);
        // Load sets slotName to the requested slot, and lastSaveTime equals the value Save
        // stamped.
        Assert.Equal(("slot1", state.lastSaveTime), (loaded.slotName, loaded.lastSaveTime));
    }

    [Fact]
    public void Load_OverwritesOnlyFieldsInTheFile_AndTakesTheRequestedSlotName()
    {
        // The file holds only level and a different slotName, written to the same path that Load
        // reads for "old".
        File.WriteAllText(state.GetSaveSlotPath("old"), state.EncryptDecrypt("{\"level\":7,\"slotName\":\"other\"}", 159));
        state.saveName = "Mine";
        state.inventory.Add(ItemType.coin);

        // Fields missing from the JSON keep their values (saveName, inventory) and fields present
        // are overwritten (level). slotName becomes the requested "old" even though the file says
        // "other".
        state.Load("old");
        Assert.Equal(7, state.level);
        Assert.Equal("old", state.slotName);
        Assert.Equal("Mine", state.saveName);
        Assert.Equal(new[] { ItemType.coin }, state.inventory);

        state.Load("missing");   // no file: nothing changes
        Assert.Equal(7, state.level);
    }

    [Fact]
    public void Reset_StartsANewGame_ClearingListsInPlace()
    {
        // Keeping the list reference checks that Reset clears the list in place instead of
        // replacing it.
        var items = state.inventory;
        items.Add(ItemType.coin);
        state.npcs.Add(new GameState.NpcState());
        state.stage = GameState.Stage.didOutro;
        state.dayProgression = 0.9f;
        state.level = 5;
        state.map = Game.Map.mine;
        // Reset copies Application.version into state.version, so the value 9.9 set here shows up
        // below.
        Application.version = "9.9";

        state.Reset();
        Assert.Same(items, state.inventory);
        Assert.Empty(items);
        Assert.Empty(state.npcs);
        Assert.Equal((GameState.Stage.notStarted, 0.2f, 0, Game.Map.mainIsland), (state.stage, state.dayProgression, state.level, state.map));
        // The spawn position and the default slot and save names are fixed values set by Reset.
        Assert.Equal(new Vector3(3.02f, 0, -5.831f), state.playerPosition);
        Assert.Equal(("game", "My Game", "9.9"), (state.slotName, state.saveName, state.version));
        // startTime is stored as a round-trip date string that DateTime can parse back.
        Assert.True(DateTime.TryParse(state.startTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out _));
    }
}
