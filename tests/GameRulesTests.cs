/*
 * Checks the game's rule helpers on the island that the base class loads in the constructor.
 * Translate fills bound key names and positional arguments into the current language's texts. The
 * inventory helpers check cost and weight and report through notifications. AddExperience raises
 * the level at once and shows its message later. Each test reads results from Game.state and from
 * the host's printed output, and notifications reach that output only after a host wait.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using Xunit;
using static Game;

// Game rules: translation, inventory and experience, on the island the host builds.
public class GameRulesTests : HostTest
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets its own boot, its own temporary
    /// data folder and a freshly loaded island, and the base Dispose resets the engine afterwards.
    /// </summary>
    public GameRulesTests() { Island(); }

    [Fact]
    public void Translate_FillsKeysFromTheBindings_ThenTheRestInOrder_AndLeavesUnknownSlugs()
    {
        // level_up takes its arguments in order: 3 fills the level and 2 the skill points.
        Assert.Equal("Level 3! +2 skill points", Game.Translate("level_up", 3, 2));
        // An unknown slug comes back unchanged instead of failing.
        Assert.Equal("no_such_slug", Game.Translate("no_such_slug"));
        // Rebinding the first binding of the Action input to the F key makes GetKeyName report
        // "F", which the translation below uses.
        InputActionRebindingExtensions.ApplyBindingOverride(Game.inputs.actions["Action"], 0, "<Keyboard>/f");
        Assert.Equal("F", Game.GetKeyName("Action"));
        // Overwriting the first English text puts both kinds of placeholder in it: $actionKey is
        // taken from the binding and $x from the first array argument, so the result is "Use F
        // then 7".
        Host.settings.texts[Settings.Languages.EN][0] = "Use $actionKey then $x";
        // The SLUG row holds the key for the same index, so translating that slug reaches the
        // overwritten English text.
        string slug = Host.settings.texts[Settings.Languages.SLUG][0];
        Assert.Equal("Use F then 7", Game.Translate(slug, new[] { "7" }));
    }

    [Fact]
    public void Inventory_CostWeightAddRemoveAndPurchase()
    {
        // Starting from an empty inventory makes the counts exact: after adding 3 coins, two coins
        // are affordable, coin plus wood is not, and four coins are not.
        Game.state.inventory.Clear();
        Assert.True(Game.AddInventory(ItemType.coin, 3));
        Assert.True(Game.CheckCost(new List<ItemType> { ItemType.coin, ItemType.coin }));
        Assert.False(Game.CheckCost(new List<ItemType> { ItemType.coin, ItemType.wood }));
        Assert.False(Game.CheckCost(4));
        // Removing -2 coins adds two, so 3 becomes 5.
        Assert.True(Game.RemoveInventory(ItemType.coin, -2));
        Assert.Equal(5, Game.state.inventory.Count);
        // Purchase(4) takes four of the five coins; Purchase(2) then fails with one coin left.
        Assert.True(Game.Purchase(4));
        Assert.False(Game.Purchase(2));
        Assert.Single(Game.state.inventory);
        // Notifications are printed only while the host runs, so this wait lets the queued ones
        // appear.
        Host.Execute("wait 0.1");
        Assert.Contains("[notification] +3 Coin", printed.ToString());
        Assert.Contains("[notification] -4 Coin", printed.ToString());
        Assert.Contains("[notification] Not enough resources", printed.ToString());

        float coin = Game.items.Find(i => i.type == ItemType.coin).weight;
        // The limit is three coins' weight, truncated to an int, so two coins pass the weight
        // check but adding three more to the one held is refused.
        Game.player.maxWeight = (int)(coin * 3);
        Assert.True(Game.CheckWeight(new List<ItemType> { ItemType.coin, ItemType.coin }));
        Assert.False(Game.AddInventory(ItemType.coin, 3));
        Host.Execute("wait 0.1");
        Assert.Contains("[notification] You are carrying too much", printed.ToString());
    }

    [Fact]
    public void Experience_LevelsUpWithItsSkillPointsASecondLater_AndStopsAtTheLastLevel()
    {
        // levels[1].experienceRequired is exactly enough to reach level 1 from the island's
        // starting level 0.
        int need = Game.levels[1].experienceRequired;
        Game.AddExperience(need);
        Assert.Equal(1, Game.state.level);
        Assert.Equal(Game.levels[1].skillPointsReward, Game.state.skillPoints);
        // The message is still missing at 0.5 s and printed by 1.5 s, so the level-up message
        // comes after a delay that falls between the two.
        Host.Execute("wait 0.5");
        Assert.DoesNotContain("[message] Level 1", printed.ToString());
        Host.Execute("wait 1");
        Assert.Contains("[message] Level 1!", printed.ToString());

        // Once the level is the last index, even a large gain of experience keeps it there.
        int last = Game.levels.Count - 1;
        Game.state.level = last;
        Game.AddExperience(100000);
        Assert.Equal(last, Game.state.level);
    }
}
