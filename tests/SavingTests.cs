/*
 * Checks that slot 1 is written on a 30-second timer, on leaving to the menu and on a map change.
 * It also checks that loading the slot restores position, inventory and quests. Saved parses the
 * slot text into a fresh GameState, so checks read what was written, not the live state.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Autosave on the island, save when leaving to the menu and on a map change, full restore on load.
public class SavingTests : HostTest
{
    private GameState Saved()
    {
        var s = ScriptableObject.CreateInstance<GameState>();
        JsonUtility.FromJsonOverwrite(Game.state.ReadSlot("slot1"), s);
        return s;
    }

    [Fact]
    public void Island_AutosavesEvery30Seconds_SavesWhenLeaving_AndRestoresOnLoad()
    {
        Island();
        Do("move 1 0 2", "wait 1");
        Vector3 moved = Game.player.transform.position;
        Assert.True(moved.x > 3.5f);
        Do("wait 20");
        // A stored playtime under 20 at 21 s and at least 30 at 33 s places the timed save between
        // them.
        Assert.True(Saved().playtime < 20f);
        Do("wait 12");
        Assert.True(Saved().playtime >= 30f);

        Game.state.inventory.Add(Game.ItemType.wood);
        Game.state.quests.Add(new GameState.QuestState(Quest.Id.findCamps));
        Do("press Menu", "click MainMenu", "wait 3");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Contains(Game.ItemType.wood, Saved().inventory);

        Do("click Play", "click Slot1", "wait 3");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(Vector3.Distance(moved, Game.player.transform.position) < 0.5f);
        Assert.Contains(Game.ItemType.wood, Game.state.inventory);
        Assert.True(Game.quest.isStarted(Quest.Id.findCamps));
    }

    [Fact]
    public void MapChange_SavesTheNewMapBeforeLoadingIt()
    {
        NewGame();
        Game.LoadMap(Game.Map.mine);
        // The slot is read right after LoadMap, before any wait, so the new map must be written
        // before the scene loads.
        Assert.Equal(Game.Map.mine, Saved().map);
        Do("wait 3");
        Assert.Equal("Mine", SceneManager.GetActiveScene().name);
    }
}
