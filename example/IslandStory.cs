// The island's story: the intro, Turtle Rock and outro cinematics with Nanna and the end-game trigger, the
// scripted and plain villagers, the object quests and the fun objects, laid out on a grid east of the start.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using static Game;

public static partial class IslandScene
{
    static int storySlot;

    // The next free spot of the story grid, 7 m apart so no two triggers touch.
    static Vector3 At() { int i = storySlot++; return new Vector3(35 + 7 * (i % 10), 0, 10 + 7 * (i / 10)); }

    // A volume the player walks into, on Ignore Raycast so the player's surface checks pass through it.
    static BoxCollider Volume(Component c)
    {
        c.gameObject.layer = 2;
        var box = c.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3, 3, 3);
        return box;
    }

    static GameObject Spot(string name, Vector3 position) { return Make.Obj(name, null, position); }

    static PlayableDirector Director(string name, Transform parent, float seconds)
    {
        var d = Make.Add<PlayableDirector>(name, parent);
        d.duration = seconds;
        return d;
    }

    // An object the player talks to: a trigger, its Interactable with its dialogue script, then the script T.
    static T Thing<T>(string name, string dialogue, Vector3? position = null, Transform parent = null) where T : Component
    {
        var go = Make.Obj(name, parent, position ?? At());
        go.layer = 2;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1f;
        var inter = go.AddComponent<Interactable>();
        inter.dialogue = Make.Dialogue(dialogue);
        inter.captionBlock = "caption";
        return go.AddComponent<T>();
    }

    static T Pickup<T>(string name, string dialogue, Vector3? position, params ItemType[] content) where T : Item
    {
        var item = Thing<T>(name, dialogue, position);
        item.content = new List<ItemType>(content);
        return item;
    }

    static T Villager<T>(string name, Vector3? position = null) where T : Npc
    {
        var npc = Make.Villager<T>(name, position ?? At());
        npc.GetComponent<Interactable>().captionPosition = Make.Obj("CaptionPosition", npc.transform, npc.transform.position + Vector3.up * 2.2f).transform;
        return npc;
    }

    static partial void Story(Game game, Transform canvas)
    {
        storySlot = 0;

        // Cinematics: the intro at the start, Turtle Rock and Pilgrim Peak triggers, the end-game trigger.
        var nanna = Villager<Nanna>("Nanna", new Vector3(3, 0, -13));
        nanna.IntroPosition = Spot("NannaIntroSpot", new Vector3(3, 0, -13));
        var intro = Make.Add<CinematicIntro>("CinematicIntro");
        intro.playableDirector = Director("IntroTimeline", intro.transform, 5f);
        intro.skipIntro = Make.Text("SkipIntro", intro.transform, "Press $clearKey to skip");
        intro.nanna = nanna;
        var turtleRock = Make.Add<CinematicTurtleRock>("CinematicTurtleRock", null, At());
        Volume(turtleRock);
        turtleRock.playableDirector = Director("TurtleRockTimeline", turtleRock.transform, 5f);
        turtleRock.soundVolume = 1f;
        nanna.turtleRockPosition = Spot("NannaTurtleRockSpot", turtleRock.transform.position + new Vector3(0, 0, 3.5f));
        var outro = Make.Add<CinematicOutro>("CinematicOutro", null, At());
        Volume(outro);
        outro.playableDirector = Director("OutroTimeline", outro.transform, 6f);
        outro.nanna = nanna.gameObject;
        outro.cam = Make.Add<Camera>("OutroCamera", outro.transform);
        nanna.OutroPosition = Spot("NannaOutroSpot", outro.transform.position + new Vector3(0, 0, 3.5f));
        var endGame = Make.Add<EndGameTrigger>("EndGameTrigger").gameObject;
        endGame.SetActive(false);
        // The balloon comes from the rides hook (built after this one); the outro timeline's last track enables the end-game trigger.
        Action<EnginePhase> timeline = null;
        timeline = phase =>
        {
            if (!outro) { Engine.Phase -= timeline; return; }
            if (phase != EnginePhase.EarlyUpdate) return;
            if (!outro.hotAirBalloon) outro.hotAirBalloon = game.refs.hotAirBalloon;
            var d = outro.playableDirector;
            if (d.time >= d.duration && !endGame.activeSelf && game.state.stage == GameState.Stage.didTurtleRock) endGame.SetActive(true);
        };
        Engine.Phase += timeline;

        // Scripted villagers and what their quests move or show.
        var adriana = Villager<Adriana>("Adriana");
        adriana.hideSpot = Spot("AdrianaHideSpot", At()).transform;
        adriana.cache = Spot("AdrianaCache", adriana.transform.position + Vector3.right);
        adriana.cache.SetActive(false);
        adriana.camp = UnityEngine.Object.FindObjectOfType<Camp>();
        Villager<Chen>("Chen");
        Villager<Lin>("Lin");
        var hugo = Villager<Hugo>("Hugo");
        hugo.brokenWagon = Spot("BrokenWagon", hugo.transform.position + new Vector3(0, 0, 3));
        hugo.fixedWagon = Spot("FixedWagon", hugo.transform.position + new Vector3(0, 0, 3));
        hugo.oilCanInteractable = Pickup<Item>("OilCan", "OilCan", null, ItemType.oilCan).GetComponent<Interactable>();
        var robin = Villager<Robin>("Robin");
        robin.crown = Make.Obj("RobinCrown", robin.transform, robin.transform.position + Vector3.up * 1.9f);
        Pickup<Item>("Crown", "Crown", null, ItemType.crown);
        var bridge = Make.Add<Drawbridge>("Drawbridge", null, At());
        bridge.animator = bridge.gameObject.AddComponent<Animator>();
        bridge.questID = Quest.Id.bringCrown;
        Villager<Stuart>("Stuart");
        var talia = Villager<Talia>("Talia");
        talia.idlePosition = Spot("TaliaIdleSpot", talia.transform.position + new Vector3(0, 0, 3)).transform;
        Villager<Willie>("Willie");
        Villager<Santa>("Santa");
        var barrel = Villager<MrBarrel>("MrBarrel");
        barrel.destinationCollider = Volume(Spot("MrBarrelDestination", barrel.transform.position + new Vector3(0, 0, 3)).transform);
        Villager<Baby>("Baby").attentionSpan = 5f;
        Villager<Franky>("Franky").ticketCost = 1;
        Villager<Eddy>("Eddy"); Villager<Fifi>("Fifi"); Villager<Flo>("Flo"); Villager<Gus>("Gus"); Villager<Jam>("Jam"); Villager<Jen>("Jen");
        Villager<Jerry>("Jerry"); Villager<Kate>("Kate"); Villager<Lisa>("Lisa"); Villager<Meg>("Meg"); Villager<Miko>("Miko"); Villager<Patra>("Patra");
        Villager<Paula>("Paula"); Villager<Sam>("Sam"); Villager<Tiago>("Tiago"); Villager<Zo>("Zo"); Villager<Doudlie>("Doudlie"); Villager<Felicia>("Felicia");

        // Dima's boat toy: taking it angers him, the resources make a new one, then he goes to play.
        var dima = Villager<Dima>("Dima");
        dima.playPosition = Spot("DimaPlaySpot", dima.transform.position + new Vector3(0, 0, 4)).transform;
        var boatNew = Make.Add<BoatToyNew>("BoatToyNew", null, dima.playPosition.position);
        dima.newBoat = boatNew.gameObject;
        Pickup<BoatToy>("BoatToy", "BoatToy", null).owner = dima;
        At();
        var resources = Pickup<NewBoatResources>("NewBoatResources", "NewBoatResources", null, ItemType.wood, ItemType.fabric);
        resources.dima = dima;
        resources.boatToyNew = boatNew;
        dima.newBoatResources = resources;

        // Letter, post box, cable car note, snow flowers, well.
        Pickup<LostLetter>("LostLetter", "LostLetter", null, ItemType.lostLetter);
        Thing<PostBox>("PostBox", "PostBox");
        Pickup<CableCarNote>("CableCarNote", "CableCarNote", null, ItemType.cableCarNote);
        for (int i = 1; i <= 5; i++) Pickup<RareFlower>("RareFlower" + i, "RareFlower", null, ItemType.rareFlower);
        Thing<Well>("Well", "Well").gains = new List<ItemType> { ItemType.coin, ItemType.coin, ItemType.coin, ItemType.coin, ItemType.coin };

        // The mountain heart: the cave's approach, the crystal riddle behind its field, the heart and the monolith.
        Thing<FindHeartStartQuest>("FindHeartStartQuest", "FindHeartStartQuest");
        var riddle = Make.Add<MountainHeartRiddle>("MountainHeartRiddle", null, At());
        riddle.magneticfield = Make.Obj("MagneticField", riddle.transform, riddle.transform.position);
        riddle.magneticfield.AddComponent<ParticleSystem>();
        riddle.mountainHeartRiddleClue = Make.Obj("RiddleClue", riddle.transform, riddle.transform.position);
        riddle.solvedAudio = riddle.gameObject.AddComponent<AudioSource>();
        riddle.talia = talia;
        var heart = Pickup<MountainHeart>("MountainHeart", "MountainHeart", riddle.transform.position, ItemType.mountainHeart);
        heart.dialogueBlock = "found";
        heart.talia = talia;
        heart.taliaEndPosition = Spot("TaliaHeartSpot", riddle.transform.position + new Vector3(0, 0, 3)).transform;
        riddle.mountainHeart = heart;
        float[] notes = { 0, -3, 4, 5, 7 };
        for (int i = 0; i < notes.Length; i++)
        {
            var crystal = Thing<CrystalInteraction>("Crystal" + (i + 1), "Crystal");
            crystal.gameObject.AddComponent<AudioSource>();
            crystal.pointLight = Make.Add<Light>("PointLight", crystal.transform);
            crystal.note = notes[i];
            crystal.mountainHeartRiddle = riddle;
        }
        var monolith = Thing<MountainHeartMonolith>("MountainHeartMonolith", "MountainHeartMonolith");
        monolith.mountainHeartRepaired = Director("HeartTimeline", monolith.transform, 3f);
        monolith.talia = talia;
        monolith.TaliaEndPosition = Spot("TaliaMonolithSpot", monolith.transform.position + new Vector3(0, 0, 3)).transform;
        Make.Fill(monolith);

        // The book of the Black Tower and the gem's pedestal.
        var book = Thing<BookGemOfBlackTower>("BookGemOfBlackTower", "BookGemOfBlackTower");
        book.gameObject.AddComponent<MeshRenderer>();
        book.block = "bookClosed";
        book.closedBook = Make.Obj("ClosedBook", book.transform);
        var gem = Pickup<GemOfBlackTowerItem>("GemOfBlackTowerItem", "GemOfBlackTowerItem", null);
        gem.gemOfBlackTower = book;
        gem.dialogueBlock = "pedestal";
        gem.targetBlockName = "won";

        // Lanterns, Christmas gifts and decorations.
        for (int i = 1; i <= 5; i++)
        {
            var lantern = Pickup<Lantern>("Lantern" + i, "Lantern", null);
            lantern.firefly = Make.Obj("LanternFirefly" + i, lantern.transform, lantern.transform.position + Vector3.up);
        }
        var gifts = Make.Obj("ChristmasGifts");
        for (int i = 1; i <= 10; i++)
            Pickup<ChristmasGift>("ChristmasGift" + i, "ChristmasGift", null, ItemType.christmasGift).transform.SetParent(gifts.transform);
        Make.Add<ChristmasGiftsVisibility>("ChristmasGiftsVisibility").gifts = gifts;
        Make.Add<ChristmasDecorations>("ChristmasDecorations").decorations = Make.Obj("Garlands");

        // Fun objects.
        var canon = Thing<Canon>("Canon", "Canon");
        canon.tip = Make.Obj("Tip", canon.transform, canon.transform.position + Vector3.up * 2).transform;
        canon.animator = canon.gameObject.AddComponent<Animator>();
        canon.audioSourceFire = canon.gameObject.AddComponent<AudioSource>();
        canon.canonFireFX = Engine.Prefab("CanonFireFX");
        canon.poofFX = game.refs.poofFX;
        var fuse = Thing<CanonFuse>("CanonFuse", "CanonFuse", canon.transform.position + new Vector3(3.5f, 0, 3.5f));
        fuse.block = "hint";
        fuse.canon = canon;
        fuse.CanonFuseFX = Engine.Prefab("CanonFuseFX");
        canon.canonFuse = fuse;
        var guitar = Thing<Guitar>("Guitar", "Guitar");
        guitar.audioSource = guitar.gameObject.AddComponent<AudioSource>();
        var ball = Thing<Ball>("Ball", "Ball");
        ball.rb = ball.gameObject.AddComponent<Rigidbody>();
        ball.rb.isKinematic = true;
        ball.kickForce = 300f;
        var sign = Thing<DirectionSign>("DirectionSign", "DirectionSign");
        sign.directionA = "camp_sunshineCove";
        sign.directionB = "camp_turtleRock";
        sign.directionC = "camp_pilgrimsPeak";
        sign.directionD = "camp_lighthouseBay";
        Make.Fill(sign).arrowD.SetActive(false);
        Thing<Milestone>("Milestone", "Milestone").caption = "Pilgrim's Peak 2 km";
        var telescope = Thing<Dialoguable>("Telescope", "Telescope");
        telescope.gameObject.AddComponent<InteractionAchievement>().achievement = "TELESCOPE";
    }
}
