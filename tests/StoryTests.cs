/*
 * Plays the story and side content with the player's own inputs. Go places the player at an
 * object, Talk presses Action through a dialogue and makes choices, and TalkTo combines the two.
 * Each test checks quest state, dialogue blocks, item counts from Count, object positions and
 * active flags, and the text log. Theory rows vary coins, items or the starting block so that each
 * dialogue branch is reached.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// The story's cinematics, the villagers' quests, the object quests and the fun objects on the island.
public class StoryTests : HostTest
{
    static GameState State { get { return Game.state; } }
    static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    static int Count(ItemType t) { return State.inventory.Count(i => i == t); }

    // Steps the player next to the named object, as a walk there would end.
    void Go(string name)
    {
        // The player spends 0.1 s 50 units above the target, then 0.2 s 1.5 units from it toward
        // negative z.
        var target = GameObject.Find(name).transform.position;
        Game.player.transform.position = target + new Vector3(0, 50, 0);
        Do("wait 0.1");
        Game.player.transform.position = target + new Vector3(0, 0, -1.5f);
        Do("wait 0.2");
    }

    // Talks with whatever the player faces: Action, then each line; a pick moves the menu down that many times.
    void Talk(params int[] picks)
    {
        Do("press Action");
        int k = 0;
        // Stops when the box or the interactor goes away, and after at most 40 rounds. Picks are
        // used in order, one per box with choices, and later choice boxes take the top option. For
        // example, TalkTo("Chen", 1) moves down once and takes the second option.
        for (int n = 0; n < 40 && Game.player.interactor && Game.player.interactor.dialogueBox; n++)
        {
            var box = Game.player.interactor.dialogueBox;
            if (box.choices.Count > 0 && k < picks.Length)
                for (int i = picks[k++]; i > 0; i--) Do("move 0 -1 0.25");
            Do("press Action", "wait 0.1");
        }
        Do("wait 1.2");
    }

    void TalkTo(string name, params int[] picks) { Go(name); Talk(picks); }

    /// <summary>
    /// Skipping the intro leaves the stage at didIntro. Talking, then 7 s, starts findSunshineCove
    /// and the move hint. Completing fixCableCar moves Nanna to the Turtle Rock spot with the
    /// midgame block. bringCrown moves her to the outro spot, and didOutro hides her.
    /// </summary>
    [Fact]
    public void NewGame_PlaysTheIntro_NannasTalk_QuestAndHint_ThenNannaMovesWithTheStory()
    {
        NewGame();
        Assert.NotNull(Game.currentCinematic);
        Do("wait 2", "press Clear", "wait 1");
        Assert.Null(Game.currentCinematic);
        Assert.Equal(GameState.Stage.didIntro, State.stage);
        Assert.Contains("[caption Nanna] There you are, my dear!", Out);
        Talk();
        Do("wait 7");
        Assert.True(Game.quest.isStarted(Quest.Id.findSunshineCove));
        Assert.Contains("[notification] Use the arrow keys or WASD to move", Out);

        var nanna = GameObject.Find("Nanna");
        Assert.Equal(GameObject.Find("NannaIntroSpot").transform.position, nanna.transform.position);
        Game.quest.Complete(Quest.Id.fixCableCar);
        Do("wait 0.1");
        Assert.Equal(GameObject.Find("NannaTurtleRockSpot").transform.position, nanna.transform.position);
        Assert.Equal("midgame", nanna.GetComponent<Npc>().state.dialogueBlock);
        Game.quest.Complete(Quest.Id.bringCrown);
        Do("wait 0.1");
        Assert.Equal(GameObject.Find("NannaOutroSpot").transform.position, nanna.transform.position);
        State.stage = GameState.Stage.didOutro;
        Do("wait 0.1");
        Assert.False(nanna.activeSelf);
    }

    /// <summary>
    /// The Turtle Rock trigger runs a cinematic that ends at didTurtleRock with meetAtPilgrimPeak
    /// begun. The outro trigger completes that quest and shows the balloon. A second cinematic
    /// follows the skip, after which the end trigger exists, the player is free and didOutro is
    /// also saved.
    /// </summary>
    [Fact]
    public void TurtleRock_ThenPilgrimPeak_PlayTheirCinematics_AndTheEndGameTriggerEndsTheStory()
    {
        Island();
        Go("CinematicTurtleRock");
        Assert.NotNull(Game.currentCinematic);
        Do("wait 5.5");
        Assert.Equal(GameState.Stage.didTurtleRock, State.stage);
        Assert.True(Game.quest.isStarted(Quest.Id.meetAtPilgrimPeak));

        Go("CinematicOutro");
        Assert.True(Game.quest.isCompleted(Quest.Id.meetAtPilgrimPeak));
        Assert.True(Game.refs.hotAirBalloon.gameObject.activeSelf);
        Do("wait 4", "press Clear", "wait 0.5");
        Assert.NotNull(Game.currentCinematic);
        Do("wait 2");
        Assert.True(GameObject.Find("EndGameTrigger"));
        Assert.Equal(GameState.Stage.didOutro, State.stage);
        Assert.False(Game.player.freeze);
        Assert.Equal(GameState.Stage.didOutro, Saved().stage);
    }

    GameState Saved()
    {
        var s = ScriptableObject.CreateInstance<GameState>();
        JsonUtility.FromJsonOverwrite(State.ReadSlot("slot1"), s);
        return s;
    }

    [Fact]
    public void VillagerQuests_PlayThroughTheirDialogues()
    {
        Island(s => s.inventory.AddRange(Enumerable.Repeat(ItemType.coin, 20)));
        // Adriana hides at her spot, is found there, and completes hide and seek.
        TalkTo("Adriana");
        Do("wait 1");
        Talk();
        Assert.Equal(GameObject.Find("AdrianaHideSpot").transform.position, GameObject.Find("Adriana").transform.position);
        Assert.True(Game.quest.isStarted(Quest.Id.hideAndSeek));
        TalkTo("Adriana");
        Assert.True(Game.quest.isCompleted(Quest.Id.hideAndSeek));

        // Hugo: the quest makes the oil can interactable, bringing it fixes the wagon.
        Assert.False(Get<Interactable>("OilCan").interactable);
        TalkTo("Hugo");
        // A cleared interactor shows that the conversation itself ended, not just its box.
        Assert.False(Game.player.interactor);
        Assert.True(Get<Interactable>("OilCan").interactable);
        TalkTo("OilCan");
        TalkTo("Hugo");
        Assert.True(Game.quest.isCompleted(Quest.Id.fixMineWagon));
        Assert.True(GameObject.Find("FixedWagon"));
        Assert.False(GameObject.Find("BrokenWagon"));

        // Talia walks back to her idle spot after the mission; Stuart and MrBarrel move on to their reminders.
        TalkTo("Talia");
        Do("wait 3");
        Assert.True(Vector3.Distance(GameObject.Find("TaliaIdleSpot").transform.position, GameObject.Find("Talia").transform.position) < 0.5f);
        TalkTo("Talia");
        Assert.False(Game.player.interactor);
        TalkTo("Stuart");
        Assert.True(Game.quest.isStarted(Quest.Id.findYellowBaron));
        TalkTo("MrBarrel");
        Assert.Equal("ongoingQuest", Get<Npc>("MrBarrel").state.dialogueBlock);

        // Dima: taking his boat angers him, the resources show, the new boat sends him to play.
        TalkTo("BoatToy");
        TalkTo("Dima");
        Assert.Equal("angry", Get<Npc>("Dima").state.dialogueBlock);
        // Angered within 6 units of the resources' spot: they show once the player walks away.
        Do("wait 0.2");
        Assert.Null(GameObject.Find("NewBoatResources"));
        Do("move -1 0 1");
        Assert.True(GameObject.Find("NewBoatResources"));
        // Using the resources sets fixedBoatToy and shows BoatToyNew. After the next talk and 3 s,
        // Dima's block is nearBoat.
        TalkTo("NewBoatResources");
        Assert.True(State.fixedBoatToy);
        Assert.True(GameObject.Find("BoatToyNew"));
        TalkTo("Dima");
        Do("wait 3");
        Assert.Equal("nearBoat", Get<Npc>("Dima").state.dialogueBlock);

        // Baby follows the player; a plain villager shows its caption, then its met caption.
        Go("Baby");
        // One second of walking right past the baby marks it collected. Eddy's greeting and
        // fishing line appear first, and after stepping away and back, the name caption shows.
        Do("move 1 0 1", "wait 0.5");
        Assert.True(Get<Baby>("Baby").collected);
        TalkTo("Eddy");
        Assert.Contains("[caption Eddy] Hello there!", Out);
        Assert.Contains("[caption Eddy] I fish at dawn.", Out);
        Do("move 0 -1 1");
        Go("Eddy");
        Assert.Contains("[caption Eddy] Eddy", Out);
    }

    /// <summary>
    /// Dismissing the count with Clear still sends Adriana to her hide spot and unfreezes the
    /// player.
    /// </summary>
    [Fact]
    public void Adriana_ADismissedCountStillHidesHer()
    {
        Island();
        TalkTo("Adriana");
        Do("press Clear", "wait 0.2");
        Assert.Equal(GameObject.Find("AdrianaHideSpot").transform.position, GameObject.Find("Adriana").transform.position);
        Assert.False(Game.player.controller.freeze);
    }

    /// <summary>
    /// With 20 coins, pick 0 pays ten and pick 1 bargains to eight. With 5 coins nothing is paid,
    /// no quest starts and Chen stays at default.
    /// </summary>
    [Theory]
    [InlineData(0, 20, 10, true)]   // ten coins
    [InlineData(1, 20, 12, true)]   // bargained to eight
    [InlineData(0, 5, 5, false)]    // short: "not enough coins", no quest
    public void Chen_SellsTheTreasureTip(int pick, int coins, int left, bool told)
    {
        Island(s => s.inventory.AddRange(Enumerable.Repeat(ItemType.coin, coins)));
        TalkTo("Chen", pick);
        Assert.Equal(left, Count(ItemType.coin));
        Assert.Equal(told, Game.quest.isStarted(Quest.Id.findTreasure));
        Assert.Equal(told ? "remindQuest" : "default", Get<Npc>("Chen").state.dialogueBlock);
    }

    /// <summary>
    /// Right answers pay 10, 50 and 100 in rounds default, quiz2 and quiz3. A wrong answer costs 10
    /// in the first round and all 100 in the last. In quiz2, 40 coins stay at 40 and the block
    /// becomes notFair.
    /// </summary>
    [Theory]
    [InlineData("default", 0, 0, 10, "quiz2")]
    [InlineData("default", 1, 15, 5, "quiz2")]
    [InlineData("quiz2", 0, 0, 50, "quiz3")]
    [InlineData("quiz2", 1, 40, 40, "notFair")]
    [InlineData("quiz3", 0, 0, 100, "last")]
    [InlineData("quiz3", 1, 100, 0, "last")]
    public void Lin_QuizWinsOrCosts_AndIsNotFairWhenShort(string round, int pick, int coins, int after, string next)
    {
        Island(s => s.inventory.AddRange(Enumerable.Repeat(ItemType.coin, coins)));
        // The round is set after the island loads, so each row starts mid-quiz.
        Get<Npc>("Lin").state.dialogueBlock = round;
        TalkTo("Lin", pick);
        Assert.Equal(after, Count(ItemType.coin));
        Assert.Equal(next, Get<Npc>("Lin").state.dialogueBlock);
    }

    /// <summary>
    /// Handing the crown back removes it from the inventory, shows RobinCrown, opens the drawbridge
    /// and sets questCompleted.
    /// </summary>
    [Fact]
    public void Robin_BeginsTheCrownQuest_ThenTheCrownOpensTheGate()
    {
        Island();
        TalkTo("Robin");
        Assert.False(Game.player.interactor);
        Assert.True(Game.quest.isStarted(Quest.Id.bringCrown));
        Assert.False(GameObject.Find("RobinCrown"));
        TalkTo("Crown");
        TalkTo("Robin");
        Assert.True(Game.quest.isCompleted(Quest.Id.bringCrown));
        Assert.DoesNotContain(ItemType.crown, State.inventory);
        Assert.True(GameObject.Find("RobinCrown"));
        Assert.True(Get<Animator>("Drawbridge").GetBool("Open"));
        Assert.Equal("questCompleted", Get<Npc>("Robin").state.dialogueBlock);
    }

    /// <summary>
    /// Seven fireflies keep the quest open and stay in the inventory. Eight complete it, are all
    /// taken, and give one nicePebble.
    /// </summary>
    [Theory]
    [InlineData(7, false)]
    [InlineData(8, true)]
    public void Willie_EightFirefliesCompleteHisQuest_ForANicePebble(int fireflies, bool done)
    {
        Island(s => { for (int i = 0; i < fireflies; i++) s.inventory.Add(ItemType.firefly); });
        TalkTo("Willie");
        Assert.True(Game.quest.isStarted(Quest.Id.findFireflies));
        TalkTo("Willie");
        Assert.Equal(done, Game.quest.isCompleted(Quest.Id.findFireflies));
        Assert.Equal(done ? 0 : fireflies, Count(ItemType.firefly));
        Assert.Equal(done ? 1 : 0, Count(ItemType.nicePebble));
    }

    /// <summary>
    /// Santa is active only while the gift quest is started or in the christmas flavour. He is then
    /// forced on so that every row can talk, and ten gifts complete the quest for 10 coins.
    /// </summary>
    [Theory]
    [InlineData(false, 0, "Ho ho ho! My gifts", false)]
    [InlineData(true, 3, "Did you find my ten gifts?", false)]
    [InlineData(true, 10, "All ten gifts!", true)]
    public void Santa_ShowsWhileTheGiftQuestIsOpen_AndTakesTenGifts(bool started, int gifts, string line, bool completed)
    {
        Island(s => { if (started) s.quests.Add(new GameState.QuestState(Quest.Id.findChristmasGifts)); for (int i = 0; i < gifts; i++) s.inventory.Add(ItemType.christmasGift); });
        // Engine.AllGameObjects is used because GameObject.Find cannot see Santa while he is
        // inactive.
        var santa = Engine.AllGameObjects.First(g => g.name == "Santa");
        Assert.Equal(started || Host.flavour.christmas, santa.activeSelf);
        santa.SetActive(true);
        TalkTo("Santa");
        Assert.Contains("[caption Santa] " + line, Out);
        Assert.Equal(completed, Game.quest.isCompleted(Quest.Id.findChristmasGifts));
        Assert.Equal(completed ? 10 : 0, Count(ItemType.coin));
    }

    [Fact]
    public void ObjectQuests_LetterNoteFlowersWellHeartAndLanterns()
    {
        Island();
        TalkTo("LostLetter");
        Assert.True(Game.quest.isStarted(Quest.Id.bringLetterBack));
        TalkTo("PostBox");
        Assert.True(Game.quest.isCompleted(Quest.Id.bringLetterBack));
        Assert.DoesNotContain(ItemType.lostLetter, State.inventory);
        TalkTo("CableCarNote");
        Assert.True(Game.quest.isStarted(Quest.Id.fixCableCar));
        for (int i = 1; i <= 5; i++)
        {
            TalkTo("RareFlower" + i);
            // isStarted turns false once the quest completes, so the check flips only at the fifth
            // flower.
            Assert.Equal(i < 5, Game.quest.isStarted(Quest.Id.findSnowFlowers));
        }
        Assert.True(Game.quest.isCompleted(Quest.Id.findSnowFlowers));
        TalkTo("Well");
        TalkTo("Well");
        // The well gives 5 coins over two uses. The monolith later adds 100, making 105.
        Assert.Equal(5, Count(ItemType.coin));

        // The mountain heart: the approach begins the quest, the field walls the heart off till the crystals' tune lifts it, the monolith mends it.
        Go("FindHeartStartQuest");
        Talk();
        Assert.True(Game.quest.isStarted(Quest.Id.findMountainHeart));
        Do("walkto MountainHeart 40");
        // While the magnetic field stands, the heart never becomes an interaction candidate, even
        // when the player walks to it.
        Assert.DoesNotContain(Get<Interactable>("MountainHeart"), Game.player.interactableCandidates);
        // The crystals play 2, 1, 2, 3, 4, and the 2 s wait comes before the field is checked.
        foreach (var c in new[] { 2, 1, 2, 3, 4 }) TalkTo("Crystal" + c);
        Do("wait 2");
        Assert.False(GameObject.Find("MagneticField"));
        Assert.Equal("solvedRiddle", Get<Npc>("Talia").state.dialogueBlock);
        Do("walkto MountainHeart 20");
        Talk();
        Assert.True(Game.quest.isCompleted(Quest.Id.findMountainHeart));
        Assert.Equal(GameObject.Find("TaliaHeartSpot").transform.position, GameObject.Find("Talia").transform.position);
        TalkTo("MountainHeartMonolith");
        Do("wait 8");
        Assert.True(State.fixedMountainHeart);
        Assert.Equal(105, Count(ItemType.coin));
        Assert.Equal("last", Get<Npc>("Talia").state.dialogueBlock);
        Assert.Contains("New building available: Crystals", Out);

        // At night the swarm gives Willie his eight fireflies and each lantern one more.
        State.dayProgression = 0.9f;
        TalkTo("Willie");
        // Each catch picks whichever firefly FindObjectsOfType lists first. Thirteen catches cover
        // Willie's eight and one for each of the five lanterns, leaving none.
        for (int i = 0; i < 13; i++) TalkTo(Object.FindObjectsOfType<Firefly>()[0].name);
        TalkTo("Willie");
        Assert.True(Game.quest.isCompleted(Quest.Id.findFireflies));
        for (int i = 1; i <= 5; i++) TalkTo("Lantern" + i);
        Assert.True(GameObject.Find("LanternFirefly5"));
        Assert.Equal(0, Count(ItemType.firefly));
        Assert.Contains("[achievement] FIREFLIES", Out);
    }

    [Fact]
    public void FindHeartStartQuest_DismissedStillBeginsTheQuest()
    {
        Island();
        Go("FindHeartStartQuest");
        // Clear straight after Action still starts the quest.
        Do("press Action", "press Clear", "wait 0.5");
        Assert.True(Game.quest.isStarted(Quest.Id.findMountainHeart));
    }

    /// <summary>
    /// Only the last notes matter. 0, -3, 4, 5 solves the riddle even after extra notes, while
    /// swapping the last two or dropping one leaves the field active.
    /// </summary>
    [Theory]
    [InlineData("0,-3,4,5", true)]
    [InlineData("7,7,0,-3,4,5", true)]
    [InlineData("0,-3,5,4", false)]
    [InlineData("0,-3,4", false)]
    public void Riddle_LiftsTheFieldWhenTheLastNotesAreTheTune(string notes, bool solved)
    {
        Island();
        var riddle = Get<MountainHeartRiddle>("MountainHeartRiddle");
        foreach (var n in notes.Split(',')) riddle.AddNote(int.Parse(n));
        Do("wait 2");
        Assert.Equal(!solved, riddle.magneticfield.activeSelf);
    }

    /// <summary>
    /// The book opens on the first talk, asks for the shovel, then for light, and gives the gem.
    /// The single coin is spent on the retry.
    /// </summary>
    [Fact]
    public void BookOfTheBlackTower_OpensTakesShovelAndLight_RetriesForACoin_AndGivesTheGem()
    {
        Island(s => s.inventory.Add(ItemType.coin));
        var book = Get<BookGemOfBlackTower>("BookGemOfBlackTower");
        Assert.True(book.closedBook.activeSelf);
        TalkTo("BookGemOfBlackTower");
        Assert.False(book.closedBook.activeSelf);
        Talk();
        Assert.Equal("getShovel", book.state.block);
        TalkTo("Shovel");
        TalkTo("BookGemOfBlackTower", 1);   // the shovel handed in, a wrong answer, a coin paid, the right answer
        Assert.Equal(0, Count(ItemType.shovel));
        Assert.False(book.lost);
        Assert.Equal("getLight", book.state.block);
        Assert.Equal(0, Count(ItemType.coin));
        TalkTo("CampingLantern");
        TalkTo("BookGemOfBlackTower");
        Assert.Equal("won", book.state.block);
        Assert.Equal(1, Count(ItemType.gemBlackTower));
        Go("GemOfBlackTowerItem");
        Assert.True(Get<Interactable>("GemOfBlackTowerItem").interactable);
    }

    [Theory]
    [InlineData(0, "gotLight")]    // without a coin the retry is refused: still lost, still at the checkpoint
    [InlineData(1, "won")]
    public void Book_PayingACoinRetriesFromTheCheckpoint(int coins, string block)
    {
        Island(s => { for (int i = 0; i < coins; i++) s.inventory.Add(ItemType.coin); });
        var book = Get<BookGemOfBlackTower>("BookGemOfBlackTower");
        // The book starts lost at the gotLight checkpoint. Both choice boxes take the top option.
        book.state.block = "gotLight";
        book.lost = true;
        TalkTo("BookGemOfBlackTower", 0, 0);
        Assert.Equal(block, book.state.block);
        Assert.Equal(coins == 0, book.lost);
    }

    /// <summary>
    /// Gifts appear whenever the quest is open. Garlands appear only in the christmas flavour.
    /// </summary>
    [Fact]
    public void ChristmasGifts_TenFoundAndHandedToSanta_CompleteTheQuest()
    {
        Island(s => s.quests.Add(new GameState.QuestState(Quest.Id.findChristmasGifts)));
        Assert.True(GameObject.Find("ChristmasGifts"));
        Assert.Equal(Host.flavour.christmas, GameObject.Find("Garlands") != null);
        for (int i = 1; i <= 10; i++) TalkTo("ChristmasGift" + i);
        Assert.Equal(10, Count(ItemType.christmasGift));
        Assert.Contains("That is the last gift!", Out);
        TalkTo("Santa");
        Assert.True(Game.quest.isCompleted(Quest.Id.findChristmasGifts));
    }

    /// <summary>
    /// Dima is seeded in the saved state at (100, 0, 100). Only angry or angry2 with an unfixed
    /// boat toy shows the resources.
    /// </summary>
    [Theory]
    [InlineData("default", false)]
    [InlineData("angry", true)]
    [InlineData("angry2", true)]
    [InlineData("angry", false, true)]
    public void NewBoatResources_ShowOnlyWhileDimaIsAngry_AndTheBoatIsNotFixed(string block, bool shown, bool fixedBoat = false)
    {
        Island(s => { s.fixedBoatToy = fixedBoat; s.npcs.Add(new GameState.NpcState { name = "Dima", spawned = true, dialogueBlock = block, position = new Vector3(100, 0, 100), rotation = Quaternion.identity }); });
        Assert.Equal(shown, GameObject.Find("NewBoatResources") != null);
    }

    /// <summary>
    /// The fuse lights on the second talk. The canon launches the player, who is back at y 0 after
    /// 9 s and can talk to Chen again. The guitar plays and the ball ends over 3 units further
    /// away. The sign omits Lighthouse Bay, and the drawbridge stays shut.
    /// </summary>
    [Fact]
    public void FunObjects_CanonGuitarBallSignsMilestoneDrawbridgeAndAchievements()
    {
        Island();
        TalkTo("CanonFuse");
        Assert.Contains("[caption CanonFuse] A fuse. Light it", Out);
        Assert.False(Get<CanonFuse>("CanonFuse").on);
        TalkTo("CanonFuse");
        Assert.True(Get<CanonFuse>("CanonFuse").on);
        Go("Canon");
        Do("press Action", "wait 3");
        Assert.Contains("Weeeee!!", Out);
        Assert.Contains("[achievement] ROCKETMAN", Out);
        Do("wait 6");
        Assert.Equal(0f, Game.player.transform.position.y, 2);
        Do("walkto Chen", "press Action", "wait 0.1");
        Assert.Contains("[caption Chen]", Out);

        TalkTo("Guitar");
        Assert.True(Get<AudioSource>("Guitar").isPlaying);
        Assert.Contains("[achievement] ROCKSTAR", Out);
        var ball = GameObject.Find("Ball").transform.position;
        Go("Ball");
        float reach = Vector3.Distance(ball, Game.player.transform.position);
        Do("press Action", "wait 2");
        Assert.True(Vector3.Distance(GameObject.Find("Ball").transform.position, Game.player.transform.position) > reach + 3);
        TalkTo("DirectionSign");
        Assert.Contains("Sunshine Cove", Out);
        Assert.Contains("Pilgrim's Peak", Out);
        Assert.DoesNotContain("Lighthouse Bay", Out);
        TalkTo("Milestone");
        Assert.Contains("Pilgrim's Peak 2 km", Out);
        TalkTo("Telescope");
        Assert.Contains("[achievement] TELESCOPE", Out);
        Assert.False(Get<Animator>("Drawbridge").GetBool("Open"));
    }
}
