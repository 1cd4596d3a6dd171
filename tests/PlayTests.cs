/*
 * Plays on the island through input values, host commands and direct state changes. The tests
 * cover movement, talking, collecting, levels, quests, hints, cheats and the day cycle, then test
 * several components alone. P and C reach the player and its controller. Hold sets the Move input
 * and runs the host for the given seconds, Release zeroes it, and Teleport moves the player and
 * runs a tenth of a second so the controller can update its mode. Count counts exact occurrences
 * of a text in the output. Named finds a component by object name across Engine.AllGameObjects
 * instead of GameObject.Find.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static PlayerController;

// Play on the island (move, talk, collect, levels, quests, hints, cheats, day and night), then their rules.
public class PlayTests : HostTest
{
    private Player P { get { return Game.player; } }
    private PlayerController C { get { return Game.player.controller; } }
    private void Hold(float x, float y, float s) { Game.inputs.SetValue("Move", new Vector2(x, y)); Host.Run(s); }
    private void Release() { Game.inputs.SetValue("Move", Vector2.zero); Host.Run(0.1f); }
    private void Teleport(Vector3 p) { P.transform.position = p; Host.Run(0.1f); }
    /// <summary>
    /// Escaping makes bracketed text such as [notification] match literally.
    /// </summary>
    private int Count(string text) { return Regex.Matches(Out, Regex.Escape(text)).Count; }
    /// <summary>
    /// First throws if no object has the name.
    /// </summary>
    private static T Named<T>(string name) where T : Component { return Engine.AllGameObjects.First(g => g.name == name).GetComponent<T>(); }

    [Fact]
    public void MoveWalksSwimsFalls_JumpsFromTheGround_AndTheCameraFollows()
    {
        Island();
        var start = P.transform.position;
        // Half a second of walking moves the player more than one unit along x, and the saved
        // playerPosition follows the player.
        Hold(1, 0, 0.5f);
        Assert.Equal(Modes.walking, C.mode);
        Assert.True(P.transform.position.x > start.x + 1);
        Assert.True(Vector3.Distance(P.transform.position, Game.state.playerPosition) < 0.01f);
        // Walking acceleration is 4.8; athletism raises it to 6, and disableAthlete brings it back
        // to 4.8 even while the skill is owned.
        Assert.Equal(4.8f, C.acceleration.magnitude, 3);
        Game.state.skills.Add(Game.SkillID.athletism);
        Host.Run(0.1f);
        Assert.Equal(6f, C.acceleration.magnitude, 3);
        Game.state.disableAthlete = true;
        Host.Run(0.1f);
        Assert.Equal(4.8f, C.acceleration.magnitude, 3);
        Release();
        Assert.Equal(Modes.idling, C.mode);
        // Three seconds let the camera settle within 0.2 of the player.
        Host.Run(3);
        Assert.True(Vector3.Distance(Game.cameraFollow.transform.position, P.transform.position) < 0.2f);

        // A jump from the ground rises above 0.5 within 0.2 s, fires the jump trigger and plays
        // the Jump clip; two seconds later the player is back on the ground.
        Do("press Jump", "wait 0.2");
        float jump = P.transform.position.y;
        Assert.True(jump > 0.5f);
        Assert.Contains("jump", C.animator.triggerLog);
        Assert.Equal("Jump", P.playerAudioController.audioSource.clip.name);
        Do("wait 2");
        Assert.Equal(0f, P.transform.position.y, 3);
        Game.state.disableAthlete = false;
        // With athletism active again, the jump reaches at least 0.1 higher than the first one.
        Do("press Jump", "wait 0.2");
        Assert.True(P.transform.position.y > jump + 0.1f);
        Do("wait 2");
        // Jump is ignored both while the controller is frozen and while the notebook is open, so y
        // stays 0.
        C.freeze = true;
        Do("press Jump", "wait 0.2");
        C.freeze = false;
        Do("press Menu", "press Jump", "press Menu", "wait 0.2");
        Assert.Equal(0f, P.transform.position.y, 3);

        // This point is in water: standing still gives floating, and moving gives swimming at an
        // acceleration of 3.75.
        Teleport(new Vector3(-13, 0, -6));
        Assert.Equal(Modes.floating, C.mode);
        Hold(0, 1, 0.3f);
        Assert.Equal(Modes.swimming, C.mode);
        Assert.Equal(3.75f, C.acceleration.magnitude, 3);
        Release();
        // Five units up there is no ground under the player, so the mode is falling.
        Teleport(new Vector3(0, 5, 0));
        Assert.Equal(Modes.falling, C.mode);

        // From x = 600 the player is brought back to 499, and the camera stays at or below 500.
        Teleport(new Vector3(600, 0, 0));
        Host.Run(3);
        Assert.Equal(499f, P.transform.position.x, 3);
        Assert.True(Game.cameraFollow.transform.position.x <= 500f);

        Teleport(start);
        // Holding the left mouse button at (1900, 540) walks the player toward +x.
        Input.SetMousePosition(new Vector3(1900, 540, 0));
        Input.Press(KeyCode.Mouse0);
        Host.Run(0.5f);
        Input.Release(KeyCode.Mouse0);
        Assert.Equal(Modes.walking, C.mode);
        Assert.True(P.transform.position.x > start.x + 1);
    }

    [Fact]
    public void TalkToAVillager_PickAChoice_Dismiss_AndPew()
    {
        Island();
        // Walking up shows the greeting, and each Action moves the dialogue on until the choice
        // appears.
        Do("walkto Abott");
        Assert.Contains("[caption Abott] Hello there, newcomer!", Out);
        Do("press Action");
        Assert.Contains("[caption Abott] Welcome to the island! I am Abott. (Press ", Out);
        Do("press Action", "press Action");
        Assert.Contains("[caption Player] > Yes, I love it! / - Not really.", Out);
        // Moving down shifts the > marker to the second choice, and Action picks it.
        Do("move 0 -1 0.3");
        Assert.Contains("[caption Player] - Yes, I love it! / > Not really.", Out);
        Do("press Action");
        Assert.Contains("[caption Abott] The island will change your mind.", Out);
        Do("press Action", "wait 0.5");
        var abott = Named<Npc>("Abott");
        // Picking the second choice moves the villager's dialogue block to skeptic, marks them as
        // met and unfreezes the controller.
        Assert.Equal("skeptic", abott.state.dialogueBlock);
        Assert.True(abott.state.met);
        Assert.False(C.freeze);

        // Once the tutorial is done, walking up shows only the villager's name and Action gives
        // the skeptic line; Clear dismisses the caption without changing the block.
        Game.state.didTutorial = true;
        Do("move -1 0 1", "walkto Abott");
        Assert.Contains("[caption Abott] Abott", Out);
        Do("press Action");
        Assert.Contains("[caption Abott] Still not convinced? Wait for the stars tonight.\n", Out.Replace("\r", ""));
        Do("press Clear", "wait 0.2");
        Assert.Null(P.interactor);
        Assert.False(C.freeze);
        Assert.DoesNotContain(Object.FindObjectsOfType<Caption>(), c => c.text.StartsWith("Still"));
        Assert.Equal("skeptic", abott.state.dialogueBlock);

        // Action with nothing nearby says Pew; the counter starts at 198, so the second pew is the
        // 200th and gives PEW_MASTER.
        Teleport(new Vector3(40, 0, -40));
        Game.state.pewCount = 198;
        Do("press Action");
        Assert.Contains("[caption Player] Pew!", Out);
        Assert.DoesNotContain("PEW_MASTER", Out);
        Do("press Action");
        Assert.Contains("[achievement] PEW_MASTER", Out);
    }

    [Fact]
    public void CollectItems_UntilTooHeavy_FirefliesAtNight_AndRespawn()
    {
        Island(s =>
        {
            s.dayProgression = 0.5f;
            // Crates 02 to 20 are marked opened, so opening Crate01 makes twenty and gives
            // OPEN_20_CRATES.
            for (int i = 2; i <= 20; i++) s.items.Add(new GameState.ItemState { name = "Crate" + i.ToString("00"), collected = true });
        });
        // A coin gives +1 coin and 5 XP, disappears, and is saved as collected.
        Do("walkto Coin1", "press Action");
        Assert.Contains("[notification] +1 Coin", Out);
        Assert.Contains("[tooltip] +5 XP", Out);
        Assert.Null(GameObject.Find("Coin1"));
        Assert.True(Game.state.items.Find(i => i.name == "Coin1").collected);

        Do("walkto Crate01", "press Action");
        Assert.Contains("[notification] +1 Fabric", Out);
        Assert.Contains("[tooltip] +10 XP", Out);
        Assert.True(Named<Animator>("Crate01").GetBool("Opened"));
        Assert.Contains("[achievement] OPEN_20_CRATES", Out);

        Do("walkto Barrel", "press Action");
        Assert.Contains("[notification] +2 Metal", Out);
        Assert.False(GameObject.Find("Barrel").transform.Find("Cap").gameObject.activeSelf);
        Do("walkto BlowFlower", "press Action");
        Assert.False(GameObject.Find("BlowFlower").transform.Find("Head").gameObject.activeSelf);
        Do("walkto Apple", "press Action");
        Assert.Null(GameObject.Find("Apple"));
        Assert.Equal("Chewing", P.playerAudioController.audioSource.clip.name);

        // 58 more wood brings the player near the limit: the wood pile is refused and so is a
        // single coin, until backpacking lets the pile in.
        Game.state.inventory.AddRange(Enumerable.Repeat(Game.ItemType.wood, 58));
        Do("walkto WoodPile", "press Action");
        Assert.Contains("[notification] You are carrying too much", Out);
        Assert.NotNull(GameObject.Find("WoodPile"));
        Do("walkto Coin2", "press Action");
        Assert.NotNull(GameObject.Find("Coin2"));
        Assert.False(Game.state.items.Find(i => i.name == "Coin2").collected);
        Game.state.skills.Add(Game.SkillID.backpacking);
        Do("move 1 0 1", "walkto WoodPile", "press Action");
        Assert.Contains("[notification] +3 Wood", Out);
        Assert.Null(GameObject.Find("WoodPile"));
        // Adding a full day of progression and waiting respawns the wood pile.
        Game.state.dayProgression += 1f;
        Do("wait 1.5");
        Assert.NotNull(GameObject.Find("WoodPile"));

        // At about 1.5 the firefly is not interactable; at 1.95 it is, and it goes into the
        // inventory.
        Do("walkto Firefly1 3", "press Action");
        Assert.DoesNotContain(Game.ItemType.firefly, Game.state.inventory);
        Assert.False(Named<Interactable>("Firefly1").interactable);
        Game.state.dayProgression = 1.95f;
        Do("move 1 0 1", "walkto Firefly1", "press Action");
        Assert.Contains(Game.ItemType.firefly, Game.state.inventory);
        Assert.Null(GameObject.Find("Firefly1"));
        // Eaten again, the apple stays away through ten seconds of play but is back after 0.3 more
        // of day progression.
        Do("walkto Apple", "press Action", "wait 10");
        Assert.Null(GameObject.Find("Apple"));
        Game.state.dayProgression += 0.3f;
        Do("wait 1.5");
        Assert.NotNull(GameObject.Find("Apple"));
    }

    [Fact]
    public void ExperienceRaisesTheLevel_ShowsTheMessageLater_AndLaurelsAtTheLast()
    {
        // 95 XP plus the coin's 5 reaches level 1. The skill point arrives at once but the message
        // only after the delay, and the bar then reads 0 / 150XP.
        Island(s => s.experience = 95);
        Do("walkto Coin1", "press Action");
        Assert.Equal(1, Game.state.level);
        Assert.Equal(1, Game.state.skillPoints);
        Assert.DoesNotContain("[message] Level 1!", Out);
        Do("wait 1.2", "show");
        Assert.Contains("[message] Level 1! +1 skill points", Out);
        Assert.Contains("experienceText 0 / 150XP", Out);
        Assert.Contains("levelText 1", Out);
        Assert.DoesNotContain("coinsText", Out);
        Assert.Null(GameObject.Find("maxLevelReachedLaurels"));

        // At level 9 with 3995 XP, the coin's 5 XP gives level 10, the last, which brings
        // REACH_LEVEL_MAX, two skill points and the laurels.
        Game.state.level = 9;
        Game.state.experience = 3995;
        Do("walkto Coin2", "press Action", "wait 1.2");
        Assert.Equal(10, Game.state.level);
        Assert.Contains("[achievement] REACH_LEVEL_MAX", Out);
        Assert.Contains("[message] Level 10! +2 skill points", Out);
        Assert.NotNull(GameObject.Find("maxLevelReachedLaurels"));
    }

    [Fact]
    public void BeginAndCompleteQuests_OnceEach_AndAllQuestsAchievement()
    {
        Island();
        // Begin returns the quest the first time and null after that, and the save file read back
        // already holds the quest.
        Assert.NotNull(Game.quest.Begin(Quest.Id.findCamps));
        Do("wait 0.1");
        Assert.Contains("[message] New quest: Find the camps (press ", Out);
        Assert.Equal("NewQuest", Game.soundManager.audioSource.clip.name);
        var saved = ScriptableObject.CreateInstance<GameState>();
        JsonUtility.FromJsonOverwrite(Game.state.ReadSlot("slot1"), saved);
        Assert.Contains(saved.quests, q => q.id == Quest.Id.findCamps);
        Assert.Null(Game.quest.Begin(Quest.Id.findCamps));
        Assert.Single(Game.state.quests);

        Game.quest.Complete(Quest.Id.findCamps);
        Do("wait 0.1");
        Assert.Contains("[message] Quest completed: Find the camps", Out);
        // Completing findCamps gives 75 XP, starting from zero.
        Assert.Equal(75, Game.state.experience);
        // Every quest except the three left out is completed without the achievement; completing
        // snowman then gives FINISH_ALL_QUESTS, so demoQuest and findChristmasGifts are not needed
        // for it.
        foreach (Quest.Id id in System.Enum.GetValues(typeof(Quest.Id)))
            if (id != Quest.Id.demoQuest && id != Quest.Id.findChristmasGifts && id != Quest.Id.snowman) Game.quest.Complete(id);
        Assert.DoesNotContain("FINISH_ALL_QUESTS", Out);
        Game.quest.Complete(Quest.Id.snowman);
        Do("wait 0.1");
        Assert.Contains("[achievement] FINISH_ALL_QUESTS", Out);
    }

    [Fact]
    public void HintsComeEveryInterval_ButNotWithAWindowEarlyOrLate_AndTheIntervalGrows()
    {
        const string hint = "[notification] You are carrying too much";
        // 61 wood is heavy enough for the carrying-too-much hint, and the save starts at level 3
        // with progression 0.5.
        Island(s => { s.dayProgression = 0.5f; s.level = 3; s.inventory.AddRange(Enumerable.Repeat(Game.ItemType.wood, 61)); });
        // Ctrl+Alt+PageUp four times: time runs 5 times faster, and the hint timers (scaled twice) 25 times.
        Input.Press(KeyCode.LeftControl);
        Input.Press(KeyCode.LeftAlt);
        for (int i = 0; i < 4; i++) { Input.Press(KeyCode.PageUp); Host.Run(Engine.FrameTime); Input.Release(KeyCode.PageUp); }
        Input.ReleaseAll();
        Assert.Equal(5f, Time.timeScale);
        Do("wait 0.4");
        // One hint has appeared so far.
        Assert.Equal(1, Count(hint));
        // No further hint comes with the notebook open, at level 7, or at progression 0.3, so the
        // count is still one.
        Do("wait 2", "press Menu", "wait 4", "press Menu");
        Game.state.level = 7;
        Do("wait 4");
        Game.state.level = 3;
        Game.state.dayProgression = 0.3f;
        Do("wait 4");
        Assert.Equal(1, Count(hint));
        // At 1.5 hints resume, and the interval grows: one more after four seconds, none after the
        // next four, and one more after another four.
        Game.state.dayProgression = 1.5f;
        Do("wait 4");
        Assert.Equal(2, Count(hint));
        Do("wait 4");
        Assert.Equal(2, Count(hint));
        Do("wait 4");
        Assert.Equal(3, Count(hint));
    }

    /// <summary>
    /// Turns a spaced sequence into host commands: directions become 0.02-second moves, and any
    /// other word is pressed as an action with its first letter capitalised.
    /// </summary>
    private void Keys(string sequence)
    {
        foreach (var k in sequence.Split(' '))
            Do(k == "up" ? "move 0 1 0.02" : k == "down" ? "move 0 -1 0.02" : k == "left" ? "move -1 0 0.02" : k == "right" ? "move 1 0 0.02" : "press " + char.ToUpper(k[0]) + k.Substring(1));
    }

    [Fact]
    public void CheatSequencesWithAWindowOpen()
    {
        Island();
        const string konami = "up up down down left right left right jump action";
        // With no window open, the sequence is not recorded at all.
        Keys(konami);
        Assert.Empty(Game.cheats.keySequence);
        // With the notebook open, the Konami code gives 25 coins, and entering it again leaves the
        // count at 25.
        Do("press Menu");
        Keys(konami);
        Assert.Contains("[notification] Boom! Cheat Konami activated!", Out);
        Assert.Contains("[notification] KONAMI CODE: +25 COINS! Nice.", Out);
        Keys(konami);
        Assert.Equal(25, Game.state.inventory.Count(i => i == Game.ItemType.coin));
        // Each further sequence has its own effect: 25 wood, every skill, 10 skill points, a
        // hidden HUD, the black tower gem, the first camp discovered, and the balloon placed in
        // front of the player.
        Keys("down down up up action");
        Assert.Equal(25, Game.state.inventory.Count(i => i == Game.ItemType.wood));
        Keys("left right left right up jump");
        Assert.Equal(System.Enum.GetValues(typeof(Game.SkillID)).Length, Game.state.skills.Count);
        Keys("down up down up action");
        Assert.Equal(10, Game.state.skillPoints);
        Keys("left left left clear");
        Assert.True(Game.hud.hidden);
        Do("show");
        Assert.DoesNotContain("levelText", Out);
        Keys("right left right left jump");
        Assert.Contains(Game.ItemType.gemBlackTower, Game.state.inventory);
        Game.state.camps.Add(new GameState.CampState());
        Keys("right right left left action");
        Assert.True(Game.state.camps[0].discovered);
        Keys("up down up down jump");
        // The balloon is placed one unit ahead of the player and is checked after returning to the
        // menu and reloading, so its position is saved.
        Vector3 spot = P.transform.position + P.transform.forward;
        Do("click MainMenu", "wait 3", "click Play", "click Slot1", "wait 3");
        Assert.True(Vector3.Distance(spot, Game.refs.hotAirBalloon.transform.position) < 0.01f);
    }

    [Fact]
    public void DayAndNight_LightsLighthouseTrunksTorch_AndAWeek()
    {
        Island(s => s.dayProgression = 0.5f);
        float day = Game.state.dayProgression;
        // Twenty seconds add 0.01 to day progression, so a whole unit of progression takes about
        // 2000 seconds.
        Do("wait 20");
        Assert.Equal(0.01f, Game.state.dayProgression - day, 3);
        var lamp = Named<Light>("Lamp");
        var glow = Named<Light>("LampGlow");
        var spot = Named<Light>("Spot");
        var trunk = Named<GlowingTrunk>("GlowingTrunk");
        Assert.True(Game.weather.isDay);
        Assert.False(Game.weather.isEvening);
        Assert.False(lamp.enabled || glow.enabled || spot.enabled || trunk.on);
        var halo = Named<LightSwitch>("Lamp").halo;
        Assert.False(halo.activeSelf);
        Assert.False(P.torch.gameObject.activeSelf);

        // At 0.9 evening begins: the lamps, glow, spot, trunk and halo come on, the spot turns 10
        // degrees in one second, and the torch lights at 0.7, or at 1.6 once night is owned.
        Game.state.dayProgression = 0.9f;
        float turn = spot.transform.eulerAngles.y;
        Do("wait 1");
        Assert.False(Game.weather.isDay);
        Assert.True(Game.weather.isEvening);
        Assert.True(lamp.enabled && glow.enabled && spot.enabled && trunk.on);
        Assert.True(halo.activeSelf);
        Assert.Equal(2f, glow.intensity, 3);
        Assert.Equal(10f, Mathf.DeltaAngle(turn, spot.transform.eulerAngles.y), 1);
        Assert.True(P.torch.gameObject.activeSelf);
        Assert.Equal(0.7f, P.torch.flameLight.intensity, 3);
        Game.state.skills.Add(Game.SkillID.night);
        Do("wait 0.1");
        Assert.Equal(1.6f, P.torch.flameLight.intensity, 3);
        // At 1.1 neither the day flag nor the evening flag is set.
        Game.state.dayProgression = 1.1f;
        Do("wait 0.1");
        Assert.False(Game.weather.isDay || Game.weather.isEvening);

        // In a convention build, 5 s take progression from 6.997 to 7.002, and crossing 7 gives
        // SPEND_A_WEEK.
        Game.flavour.convention = true;
        Game.state.dayProgression = 6.997f;
        Do("wait 5");
        Assert.Equal(7.002f, Game.state.dayProgression, 3);
        Assert.Contains("[achievement] SPEND_A_WEEK", Out);
    }

    [Fact]
    public void Controller_AWallStopsWalking_ButNotFloatingOrFalling()
    {
        Island();
        // A 40-unit-wide wall just ahead stops walking: the controller flags the wall, idles and
        // zeroes its acceleration.
        var wall = Make.Add<BoxCollider>("TestWall", null, new Vector3(0, 1, 0));
        wall.size = new Vector3(40, 2, 0.5f);
        Teleport(new Vector3(0, 0, -1.2f));
        Hold(0, 1, 0.3f);
        Assert.True(C.collidingWall);
        Assert.Equal(Modes.idling, C.mode);
        Assert.Equal(Vector3.zero, C.acceleration);
        // A water collider under the player switches the mode to floating even against the wall.
        var water = Make.Add<BoxCollider>("TestWater", null, new Vector3(0, -0.4f, -1.2f));
        water.gameObject.tag = "Water";
        Host.Run(0.1f);
        Assert.Equal(Modes.floating, C.mode);
        Object.DestroyImmediate(water.gameObject);
        // Lifted to y = 3 with the wall moved up beside it, the player falls with zero
        // acceleration.
        P.transform.position = new Vector3(0, 3, -1.2f);
        wall.transform.position = new Vector3(0, 4, 0);
        Host.Run(0.1f);
        Assert.Equal(Modes.falling, C.mode);
        Assert.Equal(Vector3.zero, C.acceleration);
        Release();
    }

    [Fact]
    public void Interactable_NewestCandidateShowsItsCaption_AndHandsItBackOnExit()
    {
        Island();
        var coin = Named<Interactable>("Coin1");
        var apple = Named<Interactable>("Apple");
        // Candidates are ordered newest first, and only the newest shows its caption; when it
        // leaves, the caption passes to the next.
        coin.InteractionEnter();
        apple.InteractionEnter();
        Assert.Equal(new[] { apple, coin }, P.interactableCandidates);
        Assert.Null(coin.captionBox);
        Assert.NotNull(apple.captionBox);
        apple.InteractionExit();
        Assert.NotNull(coin.captionBox);
        Assert.Equal(new[] { coin }, P.interactableCandidates);
        // While the player is interacting with the coin, a new candidate is not added.
        P.interactor = coin;
        apple.InteractionEnter();
        Assert.Equal(new[] { coin }, P.interactableCandidates);
    }

    [Fact]
    public void Caption_ChoiceStepsEveryFifthOfASecond_AndClampsAtBothEnds()
    {
        Island();
        // After a 0.3 s pause, 0.1 s of down moves the choice to 1, another second stops it at the
        // last index 2, and a second of right brings it back to 0.
        var caption = Game.CreateCaption("", Vector3.zero);
        caption.DrawChoices(new List<string> { "a", "b", "c" });
        Host.Run(0.3f);
        Hold(0, -1, 0.1f);
        Assert.Equal(1, caption.choiceIndex);
        Hold(0, -1, 1);
        Assert.Equal(2, caption.choiceIndex);
        Assert.Contains("<color=green>- c", caption.text);
        Hold(1, 0, 1);
        Assert.Equal(0, caption.choiceIndex);
        Release();
    }

    [Fact]
    public void Item_RespawnsOnlyAfterItsDurationOfDayProgression()
    {
        Island(s => s.dayProgression = 0.5f);
        var wood = Named<Item>("WoodPile");
        Assert.Equal(1f, wood.state.collectTimestamp, 2);
        wood.state.collected = true;
        // Marked collected at 0.5, the pile is still collected at 1 but respawns and reactivates
        // at 1.01, so here it needs more than half a day.
        wood.state.collectTimestamp = 0.5f;
        wood.gameObject.SetActive(false);
        Game.state.dayProgression = 1f;
        wood.CheckRespawn();
        Assert.True(wood.state.collected);
        Game.state.dayProgression = 1.01f;
        wood.CheckRespawn();
        Assert.False(wood.state.collected);
        Assert.True(wood.gameObject.activeSelf);
    }

    [Fact]
    public void Cheats_MatchTheEndOfTheLast16Actions_OnlyWhenEnabledAndWithAWindow()
    {
        Island();
        var c = Game.cheats;
        // Two test cheats replace the list: up then jump gives 10 points, and a jump-only cheat is
        // disabled.
        c.cheats = new List<Cheats.Cheat>
        {
            new Cheats.Cheat { name = "Pts", id = Cheats.Id.skillPoints10, enabled = true, keySequence = new List<Cheats.ActionName> { Cheats.ActionName.up, Cheats.ActionName.jump } },
            new Cheats.Cheat { name = "Off", id = Cheats.Id.giveGem, enabled = false, keySequence = new List<Cheats.ActionName> { Cheats.ActionName.jump } },
        };
        // With no window open, the actions are not recorded and no points are given.
        c.RegisterAction(Cheats.ActionName.up);
        c.RegisterAction(Cheats.ActionName.jump);
        Assert.Empty(c.keySequence);
        Assert.Equal(0, Game.state.skillPoints);
        Game.menuWindow.Open();
        // With the menu open, down up jump up jump matches the up-jump ending twice, giving 20
        // points, and the disabled cheat never fires.
        foreach (var k in new[] { Cheats.ActionName.down, Cheats.ActionName.up, Cheats.ActionName.jump, Cheats.ActionName.up, Cheats.ActionName.jump })
            c.RegisterAction(k);
        Assert.Equal(20, Game.state.skillPoints);
        Assert.DoesNotContain(Game.ItemType.gemBlackTower, Game.state.inventory);
        // Twenty more actions leave only the last 16 in the sequence.
        for (int i = 0; i < 20; i++) c.RegisterAction(Cheats.ActionName.left);
        Assert.Equal(16, c.keySequence.Count);
    }

    [Fact]
    public void Weather_DayAbove022Daylight_EveningAfter085WhenDark()
    {
        Island();
        var w = Game.weather;
        w.fixedTime = true;
        w.dayCycle = false;
        (float light, float day, bool isDay, bool evening)[] cases = { (0.23f, 0.9f, true, false), (0.22f, 0.9f, false, true), (0.1f, 0.8f, false, false), (0.1f, 2.86f, false, true) };
        foreach (var (light, day, isDay, evening) in cases)
        {
            w.dayLight = light;
            Game.state.dayProgression = day;
            w.UpdateWeather();
            Assert.Equal(isDay, w.isDay);
            Assert.Equal(evening, w.isEvening);
        }
        // With the cycle on, UpdateWeather sets daylight from progression: 1 at 0.5 and 0 at 0.1.
        w.dayCycle = true;
        Game.state.dayProgression = 0.5f;
        w.UpdateWeather();
        Assert.Equal(1f, w.dayLight);
        Game.state.dayProgression = 0.1f;
        w.UpdateWeather();
        Assert.Equal(0f, w.dayLight);
    }
}
