// The host's builder of the Game scene (the island): the Game managers, the player, the camera rig, the
// ground and the notebook cover with the settings window (shared with the Mine scene), then each area's
// objects: life around the start, the notebook pages, the camps, the story, the rides and tools.
using SplineMesh;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using static Cheats.ActionName;
using static Game;

public static class IslandScene
{
    /// <summary>
    /// Build runs its steps in an order the later ones depend on. Common makes the player, the rig
    /// and the cover that Notebook chains from. Camps must precede Story, since one villager takes
    /// the first Camp found in the scene. Rides comes last: it finds the outro cinematic, the
    /// drawbridge and the book that Story made, and walks the game.buildings list that Camps
    /// filled.
    /// </summary>
    public static void Build()
    {
        var game = Make.Managers();
        // With size (1000, 1, 1000) the ground's box spans y -1 to 0, and its play bounds are 998
        // m across.
        Common(game, new Vector3(1000, 1, 1000));
        // The HUD's parent is the canvas that every page, window and modal below is placed under.
        var canvas = game.hud.transform.parent;
        Life(game, canvas);
        Notebook(game, canvas);
        Camps(game, canvas);
        Story(game, canvas);
        Rides(game, canvas);
    }

    // What every playable map holds: a flat ground of the given size (top at y = 0), the player, the rig, the cover.
    public static void Common(Game game, Vector3 groundSize)
    {
        // Player must precede CameraRig, which reads game.player to set its follow target and to
        // place the main camera.
        Ground(game, groundSize);
        Player(game);
        CameraRig(game, new Vector3(0, 6, -8));
        var canvas = game.hud.transform.parent;
        var cover = Cover(canvas, game);
        // Both fields start as the cover; on the island Notebook later replaces mapWindow with the
        // map page, while a map that only calls Common keeps the cover in both.
        game.menuWindow = cover;
        game.mapWindow = cover;
    }

    public static Ground Ground(Game game, Vector3 size)
    {
        var ground = Make.Add<Ground>("Ground");
        // Worked example with size (1000, 1, 1000): bounds are centred at y 50 with height 200, so
        // they span y -50 to 150 and -499 to 499 on x and z, one metre inside each edge;
        // cameraBounds use the full 1000, spanning -500 to 500.
        ground.bounds = new Bounds(new Vector3(0, 50, 0), new Vector3(size.x - 2, 200, size.z - 2));
        ground.cameraBounds = new Bounds(new Vector3(0, 50, 0), new Vector3(size.x, 200, size.z));
        ground.terrain = ground.gameObject.AddComponent<Terrain>();
        var box = ground.gameObject.AddComponent<BoxCollider>();
        box.size = size;
        // Centring at minus half the height puts the top face at y = 0: with height 1 the box
        // spans y -1 to 0.
        box.center = new Vector3(0, -size.y / 2, 0);
        game.ground = ground;
        return ground;
    }

    // The player: body (rigidbody, capsule), controls, sounds, torch, interaction trigger and own dialogue.
    public static Player Player(Game game)
    {
        // The spawn point is read from Host.state, so the player appears at the position the state
        // holds.
        var go = Make.Obj("Player", null, Host.state.playerPosition);
        go.tag = "Player";
        // Gravity on and not kinematic makes this a dynamic body that physics moves.
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = true;
        rb.isKinematic = false;
        // Centre 1 and height 2 make the capsule span y 0 to 2 above the object's origin, so the
        // origin is at the feet; radius 0.5 makes it 1 m wide.
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.height = 2f;
        capsule.radius = 0.5f;

        var kevin = Make.Obj("Kevin", go.transform);
        var animator = kevin.AddComponent<Animator>();

        // Ground check: a sphere at the feet touching both the capsule and the ground below (more than one hit).
        var groundSphere = Make.Obj("GroundSphere", go.transform).transform;
        groundSphere.localPosition = new Vector3(0, 0.1f, 0);
        groundSphere.localScale = Vector3.one * 0.5f;
        // Wall check: a sphere ahead of the capsule at chest height, clear of the capsule and the ground.
        var wallSphere = Make.Obj("WallSphere", go.transform).transform;
        wallSphere.localPosition = new Vector3(0, 1f, 0.8f);
        wallSphere.localScale = Vector3.one * 0.5f;

        // The audio controller exists before the PlayerController so the controller can take it;
        // its controller field is filled once the controller exists, giving each a reference to
        // the other.
        var audio = go.AddComponent<PlayerAudioController>();
        audio.audioSource = Make.Add<AudioSource>("AudioSource", go.transform);
        audio.audioSourceFeet = Make.Add<AudioSource>("AudioSourceFeet", go.transform);
        audio.clips = Make.Clips("Chewing", "ImpactGround", "Interaction", "Jump", "Pew", "Splash");
        audio.footstepsOnGrass = new AudioClip { name = "FootstepsOnGrass" };
        audio.gliding = new AudioClip { name = "Gliding" };
        audio.swimming = new AudioClip { name = "Swimming" };
        audio.flapping = new AudioClip { name = "Flapping" };
        audio.waterSplashFX = Engine.Prefab("WaterSplashFX");

        // The controller gets the body, the animator, the audio and both check spheres made above,
        // plus its own ripple, dust and wing-trail children.
        var controller = go.AddComponent<PlayerController>();
        controller.jumpForce = 6f;
        controller.accelerationFactor = 2f;
        controller.rb = rb;
        controller.animator = animator;
        controller.playerAudioController = audio;
        controller.groundSphere = groundSphere;
        controller.wallSphere = wallSphere;
        controller.rippleFx = Make.Add<ParticleSystem>("RippleFX", go.transform);
        controller.dustFx = Make.Add<ParticleSystem>("DustFX", go.transform);
        controller.wingTrails = Make.Add<WingTrails>("WingTrails", go.transform);
        audio.controller = controller;

        // The torch sits 0.4 m right, 1.2 m up and 0.3 m ahead of the root, with its light and
        // flame as children.
        var torch = Make.Add<Torch>("Torch", go.transform);
        torch.transform.localPosition = new Vector3(0.4f, 1.2f, 0.3f);
        torch.flameLight = Make.Add<Light>("FlameLight", torch.transform);
        torch.flameParticleSystem = Make.Add<ParticleSystem>("FlameParticleSystem", torch.transform);

        // The trigger that Interactables recognise by name; on Ignore Raycast so surface checks skip it.
        var interaction = Make.Add<SphereCollider>("InteractionCollider", go.transform);
        // Radius 1.5 centred 1 m up makes the trigger reach from y -0.5 to 2.5 around the body.
        interaction.isTrigger = true;
        interaction.radius = 1.5f;
        interaction.center = new Vector3(0, 1, 0);
        interaction.gameObject.layer = 2;

        // The player carries its own Interactable with the Player dialogue, and selfInteractable
        // points back to it.
        var self = go.AddComponent<Interactable>();
        self.dialogue = Make.Dialogue("Player");

        var player = go.AddComponent<Player>();
        player.maxWeight = 300;
        player.animator = animator;
        player.controller = controller;
        player.playerAudioController = audio;
        player.selfInteractable = self;
        player.torch = torch;
        player.kevin = kevin;
        // Head, holder and backpack hang from the model, not the root: head 1.7 m up, holder 1.2 m
        // up and 0.5 m ahead, backpack 1.2 m up and 0.4 m behind.
        player.head = Make.Obj("Head", kevin.transform);
        player.head.transform.localPosition = new Vector3(0, 1.7f, 0);
        player.holder = Make.Obj("Holder", kevin.transform);
        player.holder.transform.localPosition = new Vector3(0, 1.2f, 0.5f);
        player.backpack = Make.Obj("Backpack", kevin.transform);
        player.backpack.transform.localPosition = new Vector3(0, 1.2f, -0.4f);
        // game.player is set last, once every field is in place; CameraRig reads it right after
        // this returns.
        game.player = player;
        return player;
    }

    // The camera rig: follows the player, its Volume holds the depth of field; the main camera is its cam.
    public static CameraFollow CameraRig(Game game, Vector3 offset)
    {
        var go = Make.Obj("CameraRig");
        go.AddComponent<Volume>().profile.Add<DepthOfField>();
        // Unity reports trigger contacts only when a Rigidbody is on one side of the pair, so this
        // kinematic, gravity-free body lets the rig's trigger sphere report contacts without
        // physics moving it.
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.5f;
        // Layer 2 is Unity's Ignore Raycast layer, so default-mask raycasts pass through the rig.
        go.layer = 2;
        var follow = go.AddComponent<CameraFollow>();
        follow.target = game.player.transform;
        follow.defaultOffset = offset;
        follow.defaultTargetOffset = new Vector3(0, 1, 0);
        follow.defaultOffsetFactor = 1f;
        follow.offsetter = Make.Obj("Offsetter", go.transform);
        // The main camera from the managers becomes the rig's cam and moves straight to player
        // plus offset: with (0, 6, -8) it starts 6 m above and 8 m behind the player on z.
        follow.cam = game.mainCamera.gameObject;
        follow.cam.transform.position = game.player.transform.position + offset;
        game.cameraFollow = follow;
        return follow;
    }

    // The notebook cover (the in-game menu): back to the main menu (saving), settings, resume.
    public static WindowNotebookCover Cover(Transform canvas, Game game)
    {
        // Every child and button is added before the final SetActive(false), so they all exist
        // while the cover is closed.
        var cover = Make.Obj("WindowNotebookCover", canvas).AddComponent<WindowNotebookCover>();
        var badge = Make.Obj("SkillPointsBadge", cover.transform);
        cover.skillpointsNotificationText = Make.Text("SkillPoints", badge.transform);
        cover.warningWeight = Make.Text("WarningWeight", cover.transform, "Too heavy!");
        cover.wishlistButton = Make.Button("Wishlist", cover.transform, cover.WishlistTheGame);
        // The wishlist button is shown only when game.flavour.demo is true.
        cover.wishlistButton.gameObject.SetActive(game.flavour.demo);
        // Resume gets first focus, and its click closes the cover with no answer.
        cover.firstSelected = Make.Button("Resume", cover.transform, () => cover.Close());
        Make.Button("MainMenu", cover.transform, cover.OpenMenu);
        // The settings window is built by the menu scene's builder with this cover passed in; its
        // Open is the Settings button's action.
        var settings = MenuScene.Settings(canvas, cover, game);
        Make.Button("Settings", cover.transform, settings.Open);
        cover.gameObject.SetActive(false);
        return cover;
    }

    // The island's life around the player's start: plain villagers, collectibles, water, hints, cheats, and the
    // day-and-night pieces (lights, lighthouse, glowing trunks, atmosphere, music, clouds, butterflies, crystals, wind).
    static void Life(Game game, Transform canvas)
    {
        // Villagers near the start, each with footsteps and a caption anchor.
        LifeVillager(Make.Villager<Abott>("Abott", new Vector3(12, 0, -6)));
        LifeVillager(Make.Villager<Annie>("Annie", new Vector3(-4, 0, 0)));
        LifeVillager(Make.Villager<Dan>("Dan", new Vector3(3, 0, 4)));

        // Collectibles: a coin trail, wood, food, a barrel, crates, a flower and a swarm of fireflies (Willie's eight, one a lantern).
        for (int i = 1; i <= 3; i++)
        {
            // Coin1 to Coin3 lie one metre apart at x 6, 7 and 8 on z -3, each holding one coin
            // and sharing the collect effect prefab.
            var coin = LifeItem<Coin>("Coin" + i, new Vector3(5 + i, 0, -3), "Coin", Game.ItemType.coin);
            coin.coinCollectFX = Engine.Prefab("CoinCollectFX");
        }
        // Each content entry is one unit, so the pile holds three wood; it respawns with
        // respawnDuration 0.5 and the apple with 0.3.
        var wood = LifeItem<Item>("WoodPile", new Vector3(0, 0, -10), "WoodPile", Game.ItemType.wood, Game.ItemType.wood, Game.ItemType.wood);
        wood.respawnable = true;
        wood.respawnDuration = 0.5f;
        var apple = LifeItem<Food>("Apple", new Vector3(-1, 0, -5), "Apple", Game.ItemType.snack);
        apple.respawnable = true;
        apple.respawnDuration = 0.3f;
        var barrel = LifeItem<Barrel>("Barrel", new Vector3(-3, 0, -9), "Barrel", Game.ItemType.metal, Game.ItemType.metal);
        barrel.cap = Make.Obj("Cap", barrel.transform);
        for (int i = 1; i <= 20; i++)
        {
            // ToString("00") keeps two digits, giving Crate01 to Crate20. Crate01 sits near the
            // start at (7, 0, -10); the rest stand 3 m apart on z -30, from x 26 (i = 2) to x 80
            // (i = 20). Each holds one fabric and one coin and gets an Animator.
            var crate = LifeItem<Crate>("Crate" + i.ToString("00"), i == 1 ? new Vector3(7, 0, -10) : new Vector3(20 + 3 * i, 0, -30), "Crate", Game.ItemType.fabric, Game.ItemType.coin);
            crate.animator = crate.gameObject.AddComponent<Animator>();
        }
        // Passing no content leaves the flower's list empty.
        var flower = LifeItem<BlowFlower>("BlowFlower", new Vector3(9, 0, -13), "BlowFlower");
        flower.head = Make.Obj("Head", flower.transform);
        flower.flowerParticles = Engine.Prefab("FlowerParticles");
        for (int i = 1; i <= 13; i++)
        {
            // Thirteen fireflies on a grid four wide and 2 m apart. Column (i-1)%4 moves x from -3
            // west to -9, and row (i-1)/4 moves z from -13 south. Firefly1 is at (-3, 0.8, -13),
            // Firefly5 starts row two at z -15, and Firefly13 sits alone in row four at z -19.
            var firefly = LifeItem<Firefly>("Firefly" + i, new Vector3(-3 - 2 * ((i - 1) % 4), 0.8f, -13 - 2 * ((i - 1) / 4)), "Firefly", Game.ItemType.firefly);
            firefly.speed = 10;
            firefly.audioSource = Make.Add<AudioSource>("Buzz", firefly.transform);
            firefly.pointLight = Make.Add<Light>("PointLight", firefly.transform);
        }

        // A pond to swim in, west of the start.
        var pond = Make.Add<BoxCollider>("Pond", null, new Vector3(-13, -0.4f, -6));
        // Centred 0.4 m below ground with height 1.2, the box spans y -1.0 to 0.2, x -18 to -8 and
        // z -11 to -1. The Water tag is what marks it as water.
        pond.size = new Vector3(10, 1.2f, 10);
        pond.gameObject.tag = "Water";

        Make.Add<Hints>("Hints");
        Make.Add<Wind>("Wind").strength = 1f;
        game.mainCamera.gameObject.AddComponent<CameraBackgroundColor>();
        // The list replaces the Cheats component's own list, and each entry starts enabled. Keys
        // such as up, jump and clear are Cheats.ActionName members brought in by the static using,
        // not strings.
        game.cheats.cheats = new List<Cheats.Cheat>
        {
            LifeCheat("Konami", Cheats.Id.konami, up, up, down, down, left, right, left, right, jump, action),
            LifeCheat("Resources", Cheats.Id.allResources25, down, down, up, up, action),
            LifeCheat("Skills", Cheats.Id.allSkills, left, right, left, right, up, jump),
            LifeCheat("Camps", Cheats.Id.allCamps, right, right, left, left, action),
            LifeCheat("Balloon", Cheats.Id.spawnBalloon, up, down, up, down, jump),
            LifeCheat("SkillPoints", Cheats.Id.skillPoints10, down, up, down, up, action),
            LifeCheat("UI", Cheats.Id.toggleUI, left, left, left, clear),
            LifeCheat("Gem", Cheats.Id.giveGem, right, left, right, left, jump),
        };

        // Night lights: a lamp on at night, another fading with daylight, and their halos.
        var lamp = Make.Add<Light>("Lamp", null, new Vector3(0, 3, -3)).gameObject.AddComponent<LightSwitch>();
        lamp.halo = Make.Obj("Halo", lamp.transform);
        var glow = Make.Add<Light>("LampGlow", null, new Vector3(6, 3, -6));
        glow.intensity = 2f;
        glow.gameObject.AddComponent<LightSwitch>().useDaylight = true;
        // The lighthouse at (80, 0, 80) gets its spot from a separate Top object 20 m above it at
        // (80, 20, 80), not from a child of the lighthouse.
        Make.Add<Lighthouse>("Lighthouse", null, new Vector3(80, 0, 80)).spot = Make.Add<Light>("Spot", Make.Obj("Top", null, new Vector3(80, 20, 80)).transform);
        // The trunk's light, particles and hum source are all its children; lightIntensity is 1.5.
        var trunk = Make.Add<GlowingTrunk>("GlowingTrunk", null, new Vector3(-6, 0, 6));
        trunk.lightIntensity = 1.5f;
        trunk.glowingLight = Make.Add<Light>("Glow", trunk.transform);
        trunk.floatingParticules = Make.Add<ParticleSystem>("Particles", trunk.transform);
        trunk.source = Make.Add<AudioSource>("Hum", trunk.transform);
        var atmosphere = Make.Add<Atmosphere>("Atmosphere");
        atmosphere.fireflies = Make.Add<ParticleSystem>("Fireflies", atmosphere.transform);
        atmosphere.dust = Make.Add<ParticleSystem>("Dust", atmosphere.transform);

        // Music: the island's tracks, and a beach zone whose music fades with distance.
        var music = Make.Add<MusicManager>("MusicManager");
        // Each clip gets its own AudioSource under the music manager, named after the clip, giving
        // one source per track.
        foreach (var clip in Make.Clips("IslandTheme", "Waves"))
            Make.Add<AudioSource>(clip.name, music.transform).clip = clip;
        // The zone at (0, 0, 25) is on Ignore Raycast. Its trigger mesh collider has local bounds
        // 20 × 4 × 10, its track is BeachTheme, and attenuationDistance is 20.
        var zone = Make.Add<MusicTrigger>("BeachMusic", null, new Vector3(0, 0, 25));
        zone.gameObject.layer = 2;
        zone.attenuationDistance = 20;
        zone.audioSource = Make.Add<AudioSource>("Track", zone.transform);
        zone.audioSource.clip = new AudioClip { name = "BeachTheme" };
        zone.meshCollider = zone.gameObject.AddComponent<MeshCollider>();
        zone.meshCollider.localBounds = new Bounds(Vector3.zero, new Vector3(20, 4, 10));
        zone.meshCollider.isTrigger = true;

        // Sky and wildlife far from the start: a cloud, butterflies, a humming crystal.
        var cloud = Make.Add<Cloud>("Cloud", null, new Vector3(0, 40, 60)).gameObject.AddComponent<BoxCollider>();
        // The cloud's trigger box is 20 × 5 × 20 around a point 40 m up.
        cloud.size = new Vector3(20, 5, 20);
        cloud.isTrigger = true;
        var butterflies = Make.Add<Butterflies>("Butterflies", null, new Vector3(-15, 1.5f, 15));
        butterflies.gameObject.layer = 2;
        // The meadow is an 8 × 2 × 8 trigger around the swarm, 1.5 m up; Butterfly0 to Butterfly2
        // are Animation children.
        var meadow = butterflies.gameObject.AddComponent<BoxCollider>();
        meadow.size = new Vector3(8, 2, 8);
        meadow.isTrigger = true;
        for (int i = 0; i < 3; i++) Make.Add<Animation>("Butterfly" + i, butterflies.transform);
        // The crystal's hum source sits on a separate CrystalHum object 1 m above the crystal's
        // base, not on the crystal.
        Make.Add<LargeCrystal>("LargeCrystal", null, new Vector3(30, 0, 30)).audioSource = Make.Add<AudioSource>("Hum", Make.Obj("CrystalHum", null, new Vector3(30, 1, 30)).transform);
    }

    /// <summary>
    /// It expects a villager that Make.Villager already made, with an Interactable, whose
    /// GetComponent result is used at once. The audio controller points back to the villager and
    /// gets a footsteps source child.
    /// </summary>
    static void LifeVillager(Npc npc)
    {
        var audio = npc.gameObject.AddComponent<NpcAudioController>();
        audio.npc = npc;
        audio.footstepOnDirt = Make.Add<AudioSource>("Footsteps", npc.transform);
        // The anchor is a child placed 2.2 m above the villager's position at build time.
        npc.GetComponent<Interactable>().captionPosition = Make.Obj("CaptionPosition", npc.transform, npc.transform.position + Vector3.up * 2.2f).transform;
    }

    // A collectible as its prefab holds it: a small trigger (ignored by the player's surface checks), its prompt and content.
    static T LifeItem<T>(string name, Vector3 position, string dialogue, params Game.ItemType[] content) where T : Item
    {
        var go = Make.Obj(name, null, position);
        // Layer 2 is set on the whole item object, so its trigger and any other collider on it are
        // skipped by default raycasts.
        go.layer = 2;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.6f;
        go.AddComponent<Interactable>().dialogue = Make.Dialogue(dialogue);
        var item = go.AddComponent<T>();
        // The params array is copied into a new list; with no content arguments it is empty.
        item.content = new List<Game.ItemType>(content);
        return item;
    }

    static Cheats.Cheat LifeCheat(string name, Cheats.Id id, params Cheats.ActionName[] keys)
    {
        // The keys are copied into a new list, and every cheat made here starts enabled.
        return new Cheats.Cheat { name = name, id = id, enabled = true, keySequence = new List<Cheats.ActionName>(keys) };
    }

    // The notebook's pages on the island (inventory, map, quests, skills) with their viewers, small modal windows
    // and row prefabs, chained after the cover; and the park's broken lamps that the quest page counts.
    static void Notebook(Game game, Transform canvas)
    {
        // The array builds the inventory, map, quests and skills pages, with their viewers, in
        // that order, after the cover that Common stored in menuWindow.
        var pages = new Window[] { game.menuWindow, Inventory(canvas), Map(canvas, false), Quests(canvas), Skills(canvas) };
        // Linking consecutive pairs gives four links: cover, inventory, map, quests, skills. Here
        // the cover gets no previous window and skills no next one.
        for (int i = 1; i < pages.Length; i++) Chain(pages[i - 1], pages[i]);
        // Index 2 is the map page, which replaces the cover that Common put in mapWindow.
        game.mapWindow = pages[2];
        // ParkLamp1 to ParkLamp4 stand 6 m apart on z -15, at x -40, -46, -52 and -58.
        for (int i = 1; i <= 4; i++) Lamp("ParkLamp" + i, new Vector3(-34 - 6 * i, 0, -15));
    }

    public static void Chain(Window previous, Window next)
    {
        // Both directions are set; a window already chained elsewhere has its old link overwritten
        // on whichever side is passed here.
        previous.nextWindow = next;
        next.previousWindow = previous;
    }

    // A window made inactive first, so its Awake runs when it first opens, as for a closed window in a scene.
    public static T Page<T>(string name, Transform canvas, Window parent = null) where T : Window
    {
        var go = Make.Obj(name, canvas);
        go.SetActive(false);
        // parent stays null for the top-level pages; viewers and modals pass their page.
        var w = Make.Fill(go.AddComponent<T>());
        w.parentWindow = parent;
        return w;
    }

    // A prefab field gets the row prefab in place of the placeholder child Fill gave it.
    static void Swap(ref GameObject field, Component prefab)
    {
        // DestroyImmediate removes the placeholder at once, during the build. The ref parameter
        // lets the window's own field point to the row prefab's object afterwards.
        UnityEngine.Object.DestroyImmediate(field);
        field = prefab.gameObject;
    }

    // A small window over a page: its message, then Yes/No (answers "yes"/"no") or a single Ok.
    static Window Modal(string name, Window parent, string message, UnityAction yes = null, bool ask = false)
    {
        // The modal goes under its parent's own parent, the canvas, beside the page and not inside
        // it, with parentWindow set to that page.
        var w = Page<Window>(name, parent.transform.parent, parent);
        // Button names drop the leading "Window": "WindowRemoveConfirm" gives RemoveConfirmNo and
        // RemoveConfirmYes. Every name passed here starts with Window; one shorter than six
        // characters would throw.
        string key = name.Substring("Window".Length);
        Make.Text("Message", w.transform, message);
        // Three cases: no callback and ask false give a single Ok; a yes callback gives No and
        // Yes, with the callback on Yes; ask true without a callback gives No and Yes that close
        // with "no" or "yes" and do nothing else.
        if (!ask && yes == null)
        {
            w.firstSelected = Make.Button(key + "Ok", w.transform, () => w.Close(), "Ok");
            return w;
        }
        // No is the first focus whenever the modal asks a question.
        w.firstSelected = Make.Button(key + "No", w.transform, () => w.Close("no"), "No");
        var b = Make.Button(key + "Yes", w.transform, () => w.Close("yes"), "Yes");
        // The callback is added after the Close("yes") listener; UnityEvent calls listeners in the
        // order added, so the window closes before the callback runs.
        if (yes != null) b.onClick.AddListener(yes);
        return w;
    }

    static Button Back(Window w, string name)
    {
        // Back closes its window with no answer, unlike a modal's "yes" or "no".
        return Make.Button(name, w.transform, () => w.Close(), "Back");
    }

    static WindowNotebookInventory Inventory(Transform canvas)
    {
        var page = Page<WindowNotebookInventory>("WindowNotebookInventory", canvas);
        page.gameState = Host.state;
        // The inventory lists its nine item types in this order.
        page.itemsOrder = new List<Game.ItemType> { Game.ItemType.coin, Game.ItemType.wood, Game.ItemType.metal, Game.ItemType.fabric, Game.ItemType.rope, Game.ItemType.mushrooms, Game.ItemType.snack, Game.ItemType.firefly, Game.ItemType.nicePebble };
        var row = Make.Prefab<UiItemInventory>("UiItemInventory");
        // The prefab's button is renamed ItemRow before Swap hands the prefab to the page.
        row.button.name = "ItemRow";
        Swap(ref page.uiItemInventory, row);
        var viewer = Page<WindowInventoryViewer>("WindowInventoryViewer", canvas, page);
        viewer.firstSelected = Make.Button("RemoveItem", viewer.transform, viewer.Click, "Remove");
        Back(viewer, "CloseItem");
        // The viewer's Remove button has first focus. The confirm modal's Yes closes the modal and
        // then removes one of the item; the second modal only shows a message with Ok.
        viewer.windowRemoveConfirm = Modal("WindowRemoveConfirm", viewer, "Throw one away?", () => viewer.RemoveFromInventory(1));
        viewer.windowNotRemovable = Modal("WindowNotRemovable", viewer, "You had better keep this one.");
        page.windowInventoryViewer = viewer;
        return page;
    }

    // The map page; in the mine (mine = true) it has no pins and Draw shows only the exit button.
    public static WindowNotebookMap Map(Transform canvas, bool mine)
    {
        var page = Page<WindowNotebookMap>("WindowNotebookMap", canvas);
        page.gameState = Host.state;
        var row = Make.Prefab<UiItemCamp>("UiItemCamp");
        row.button.name = "CampRow";
        Swap(ref page.uiItemCampPrefab, row);
        Make.Text("Label", page.noCampFound.transform, "No camp found yet.");
        // noCampFound is hidden until the page shows it; both message objects get their labels
        // here.
        page.noCampFound.SetActive(false);
        Make.Text("Label", page.noCampInMine.transform, "No camp down in the mine.");
        page.exitMineButton.name = "ExitMine";
        Make.Text("Label", page.exitMineButton.transform, "Exit the mine");
        ((Button)page.exitMineButton).onClick.AddListener(page.ExitMine);
        // Passing false keeps flintHead's local position and rotation as it moves under the map
        // page, not its world placement.
        page.flintHead.transform.SetParent(page.mapPage.transform, false);
        // mapPins becomes an empty list before the mine return, so the mine map holds a list with
        // no pins.
        page.mapPins = new List<UiPinCamp>();
        if (mine) return page;
        // PinHome is marked home but never added to mapPins, which holds camp pins only.
        Make.Fill(Make.Add<UiPinCamp>("PinHome", page.mapPage.transform)).home = true;
        // One pin per Camp.Id value, in the enum's order, named "Pin" plus the id. This includes
        // park, which Camps parses as a Camp.Id.
        foreach (Camp.Id id in System.Enum.GetValues(typeof(Camp.Id)))
        {
            var pin = Make.Fill(Make.Add<UiPinCamp>("Pin" + id, page.mapPage.transform));
            pin.campName = id;
            page.mapPins.Add(pin);
        }
        return page;
    }

    static WindowNotebookQuests Quests(Transform canvas)
    {
        var page = Page<WindowNotebookQuests>("WindowNotebookQuests", canvas);
        var row = Make.Prefab<UiItemQuest>("UiItemQuest");
        // The quest row prefab gets its Button here; the other row prefabs already reach theirs
        // through row.button.
        row.gameObject.AddComponent<Button>();
        Swap(ref page.UiItemQuest, row);
        var viewer = Page<WindowQuestViewer>("WindowQuestViewer", canvas, page);
        viewer.firstSelected = Back(viewer, "CloseQuest");
        page.windowQuestViewer = viewer;
        return page;
    }

    static WindowNotebookSkills Skills(Transform canvas)
    {
        var page = Page<WindowNotebookSkills>("WindowNotebookSkills", canvas);
        var row = Make.Prefab<UiSkill>("UiSkill");
        row.button.name = "SkillRow";
        // The skill row gets a filled UiCheckmark child, stored on the row under the name
        // "checkmark" through Make.Set.
        Make.Set(row, "checkmark", Make.Fill(Make.Add<UiCheckmark>("Checkmark", row.transform)));
        Swap(ref page.UiSkill, row);
        page.skillPointsHint.text = "Level up to earn skill points.";
        // Only these two skills are in deactivableSkills.
        page.deactivableSkills = new List<Game.SkillID> { Game.SkillID.athletism, Game.SkillID.exploration };
        // The confirm modal asks with Yes and No and no callback; the other two modals are
        // single-Ok messages.
        page.windowConfirm = Modal("WindowSkillConfirm", page, "Learn this skill?", null, true);
        page.windowTooExpensive = Modal("WindowTooExpensive", page, "Not enough skill points.");
        page.windowNotAvailable = Modal("WindowNotAvailable", page, "Not available in the demo.");
        var viewer = Page<WindowSkillViewer>("WindowSkillViewer", canvas, page);
        viewer.toggle.name = "SkillActive";
        // The toggle's new value goes to viewer.Toggle, and the Back button has first focus.
        viewer.toggle.onValueChanged.AddListener(viewer.Toggle);
        viewer.firstSelected = Back(viewer, "CloseSkill");
        page.windowToggleActivation = viewer;
        return page;
    }

    // A broken park lamp: repaired with a piece of metal, its light then shows.
    static void Lamp(string name, Vector3 position)
    {
        var go = Make.Obj(name, null, position);
        // Unlike collectibles, the lamp keeps its default layer; its trigger radius is 1.2.
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1.2f;
        go.AddComponent<Interactable>().dialogue = Make.Dialogue("Lamp");
        var lamp = go.AddComponent<Repairable>();
        // One metal repairs it, and the LampLight child is the object it shows once repaired.
        lamp.content = new List<Game.ItemType> { Game.ItemType.metal };
        lamp.repairedObject = Make.Add<Light>("LampLight", go.transform).gameObject;
    }

    // The island's camps: every camp with its boundaries, start stock, required roles, workshop and
    // campers; the building prefabs, one a Buildable.Type; the workshop, building editor and marketplace windows.
    // id, centre x z, start stock, required roles, the campers' wishes (';' between campers); the park is no camp to find.
    static readonly string[] campTable = {
        "sunshineCove 10 18 wood*6,fabric*2 sleep eat;rest,entertain",
        "westernCreek -20 34 wood*4,metal*2 sleep,eat eat,rest;entertain",
        "turtleRock 80 -90 wood*4 sleep,eat eat;sleep,rest",
        "blackTower -120 60 metal*4 sleep,rest entertain;eat",
        "willowsBeach 150 40 fabric*4 sleep,eat,entertain rest;eat",
        "oldCastle -60 150 wood*4,metal*2 sleep,eat rest;entertain",
        "wishingWell 40 120 wood*5 sleep,rest eat;entertain",
        "abandonnedMill -150 -60 wood*8 sleep,eat rest;eat",
        "yellowfields 100 180 fabric*3,wood*3 sleep,eat entertain;rest",
        "pilgrimsPeak -200 200 metal*3 sleep,rest eat;entertain",
        "lighthouseBay 220 -150 wood*4,fabric*2 sleep,eat rest;entertain",
        "atoll 300 300 fabric*4 sleep,entertain eat;rest",
        "park -40 -70 - - -",
    };

    // type, role, cost, experience, maximum a camp, required skills, required buildings, spots.
    static readonly string[] buildingTable = {
        "torch aesthetic wood*2 10 6 - - 0",
        "table eat wood*3 20 3 - - 2",
        "tent sleep wood*2,fabric*2 20 4 - - 1",
        "garlands aesthetic fabric*2 10 4 - - 0",
        "cabin sleep wood*6 40 3 woodWork tent 2",
        "radio entertain metal*2 30 1 blacksmith - 1",
        "pool entertain wood*4,metal*2 40 1 - - 2",
        "bench rest wood*2 15 4 - - 2",
        "beachUmbrella rest wood,fabric*2 15 3 - - 1",
        "bungalow sleep wood*8,metal*2 60 2 woodWork cabin 2",
        "icecreamStand eat wood*3,metal 40 1 - - 1",
        "ferrisWheel entertain metal*10,wood*5 150 1 blacksmith pool 2",
        "fireworks entertain metal*2,fabric*2 50 1 - - 0",
        "foodTruck eat metal*4,wood*2 60 1 blacksmith table 2",
        "flowerPot aesthetic wood 5 6 - - 0",
        "campfire aesthetic wood*3 20 1 - - 0",
        "marketplace aesthetic wood*5,fabric*2 50 1 - - 0",
        "gate aesthetic wood*4 20 1 - - 0",
        "teepee sleep wood*3,fabric*3 30 3 camping - 1",
        "palmtree aesthetic wood*2 10 4 - - 0",
        "bigPool entertain wood*6,metal*4 80 1 blacksmith pool 3",
        "woodFountain aesthetic wood*5 30 1 woodWork - 0",
        "fence aesthetic wood 5 10 - - 0",
        "tikiBar eat wood*5,fabric*2 50 1 woodWork table 2",
        "pergola rest wood*4 25 2 - - 2",
        "barbecue eat metal*2,wood 30 2 - - 1",
        "swing entertain wood*3,fabric 25 2 - - 1",
        "crystals aesthetic metal*2 40 3 - - 0",
        "hammock rest wood*2,fabric*2 20 3 - - 1",
        "christmasTree aesthetic wood*3 30 1 - - 0",
    };

    static void Camps(Game game, Transform canvas)
    {
        // Every building row becomes a prefab first, in table order, so game.buildings follows
        // buildingTable; the workshop tabs and the screenshot rig read it.
        game.buildings = buildingTable.Select(Building).ToList();
        // camper counts across all camps, so names run Camper1, Camper2 and so on without
        // restarting per camp.
        int camper = 0;
        // Each row splits on single spaces into six fields: id, x, z, start stock, required roles
        // and wishes. The sunshineCove row gives position (10, 0, 18), stock of six wood then two
        // fabric, required [sleep], and two campers wanting [eat] and [rest, entertain].
        foreach (var f in campTable.Select(r => r.Split(' ')))
        {
            var pos = new Vector3(int.Parse(f[1]), 0, int.Parse(f[2]));
            var camp = Make.Add<Camp>("Camp_" + f[0], null, pos);
            // Enum.Parse throws on a name that is not a Camp.Id, which ends the build there.
            camp.id = Enum.Parse<Camp.Id>(f[0]);
            camp.startStock = Parse<Game.ItemType>(f[3]);
            camp.buildingsRequired = Parse<Buildable.Role>(f[4]);
            // The boundaries lie inside the ground, under the player's downward camp check.
            var bounds = Make.Add<CampBoundaries>("Boundaries_" + f[0], camp.transform);
            bounds.gameObject.layer = 9;
            var box = bounds.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The 18 × 0.6 × 18 box centred at -0.6 spans y -0.9 to -0.3, so it lies wholly below
            // the ground's top at y = 0.
            box.size = new Vector3(18, 0.6f, 18);
            box.center = new Vector3(0, -0.6f, 0);
            Make.Set(bounds, "meshRenderer", bounds.gameObject.AddComponent<MeshRenderer>());
            bounds.camp = camp;
            camp.boundaries = bounds;
            // The park row has "-" for wishes. It keeps its camp, boundaries and empty stock and
            // role lists, but is not added to game.camps and gets no workshop or campers.
            if (f[5] == "-") continue;
            game.camps.Add(camp);
            // The workshop stands 4 m south of the camp centre, with Trigger's 2 m box and the
            // Workshop dialogue.
            var workshop = Make.Add<Workshop>("Workshop_" + f[0], null, pos + new Vector3(0, 0, -4));
            Trigger(workshop.gameObject, "Workshop");
            workshop.camp = camp;
            foreach (var wishes in f[5].Split(';'))
            {
                // ++camper runs before the name is built, so the first is Camper1. Campers stand 3
                // m north, shifted by the number already added: x - 2, then x + 1, then x + 4. For
                // sunshineCove that is (8, 0, 21) and (11, 0, 21).
                var npc = Make.Villager<Npc>("Camper" + ++camper, pos + new Vector3(camp.campers.Count * 3 - 2, 0, 3), "Camper", false);
                npc.camp = camp;
                npc.enableRoutine = true;
                npc.buildingsWanted = Parse<Buildable.Role>(wishes);
                // The caption anchor is found by path in the villager's rig; Transform.Find yields
                // null when that path is absent.
                npc.GetComponent<Interactable>().captionPosition = npc.transform.Find("Rig/Hips/Spine/Head");
                camp.campers.Add(npc);
            }
        }

        // The workshop: one tab a role, the row prefab, the details of the building in focus.
        var ws = Make.Window<WindowWorkshop>("WindowWorkshop", canvas);
        ws.uiBuildingPrefab = Make.Prefab<UiBuilding>("UiBuilding");
        ws.uiBuildingPrefab.gameObject.AddComponent<Button>();
        // The five lists must follow the order of Buildable.Role's values. List i gets the
        // buildings whose role converts to i, and tab i is named after (Buildable.Role)i.
        var lists = new[] { ws.buildingsTypeSleep, ws.buildingsTypeRest, ws.buildingsTypeEat, ws.buildingsTypeEntertain, ws.buildingsTypeAesthetic };
        for (int i = 0; i < lists.Length; i++)
        {
            // role copies i for the click lambda. The loop's i is one variable shared by every
            // closure, so without the copy every tab would call DrawBuildingsList(5) once the loop
            // ends.
            int role = i;
            lists[i].AddRange(game.buildings.Where(b => (int)b.role == role).Select(b => b.type));
            var tab = Make.Button("Tab" + Cap((Buildable.Role)i), ws.transform, () => ws.DrawBuildingsList(role));
            // The first tab, role 0, gets first focus.
            if (i == 0) ws.firstSelected = tab;
        }
        Make.Button("CloseWorkshop", ws.transform, () => ws.Close());
        game.windowCamp = ws;

        // The building editor: one button an action, shown or hidden by the editor itself.
        var ed = Make.Add<WindowBuildingEditor>("WindowBuildingEditor", canvas);
        // Act makes a button named "Edit" plus the name, whose click sends the action string to
        // SelectAction. The Fire button gets an empty label and a Text component of its own.
        GameObject Act(string name, string action, string label = null) => Make.Button("Edit" + name, ed.transform, () => ed.SelectAction(action), label).gameObject;
        ed.firstSelected = Act("Place", "place").GetComponent<Button>();
        Act("Rotate", "rotate");
        ed.collectButton = Act("Collect", "collect");
        ed.recycleButton = Act("Recycle", "recycle");
        ed.switchFireButton = Act("Fire", "switchFire", "");
        ed.switchFireButton.AddComponent<Text>();
        ed.tradeButton = Act("Trade", "trade");
        ed.refillButton = Act("Refill", "refill");
        ed.callBalloon = Act("Balloon", "call_balloon");
        ed.useButton = Act("Use", "use");
        ed.sleepButton = Act("Sleep", "sleep");
        Act("Cancel", "cancel");
        // The editor is built active and is filled only after all its buttons exist, then hidden;
        // pages made through Page are inactive from the start.
        Make.Fill(ed).gameObject.SetActive(false);
        game.refs.windowBuildingEditor = ed;

        // The marketplace: one row a traded resource, with its price in coins.
        var market = Make.Window<WindowMarketplace>("WindowMarketplace", canvas);
        // The marketplace's parent window is the building editor, and the editor holds the
        // marketplace in return.
        market.parentWindow = ed;
        ed.windowMarketplace = market;
        // Four traded resources and their coin prices: wood 2, metal 4, fabric 3, mushrooms 1.5.
        // Cap builds the names, such as TradeWood, BuyWood and SellWood.
        foreach (var (item, price) in new[] { (Game.ItemType.wood, 2f), (Game.ItemType.metal, 4f), (Game.ItemType.fabric, 3f), (Game.ItemType.mushrooms, 1.5f) })
        {
            var row = Make.Fill(Make.Add<UiResourceTrading>("Trade" + Cap(item), market.transform));
            row.resource = item;
            row.change = price;
            // "+" calls row.Add and "-" calls row.Minus.
            Make.Button("Buy" + Cap(item), row.transform, row.Add, "+");
            Make.Button("Sell" + Cap(item), row.transform, row.Minus, "-");
        }
        // The close button is made after the rows and gets first focus.
        market.firstSelected = Make.Button("CloseMarketplace", market.transform, () => market.Close());
    }

    // A building prefab: its script (the type's subclass where there is one), solid body, trigger, dialogue, spots.
    // The trigger lies in a child on Ignore Raycast (editing moves only the root's layer); the kinematic body hands its messages to the root.
    static Buildable Building(string row)
    {
        // A row has eight fields: type, role, cost, experience, maximum per camp, required skills,
        // required buildings and spots.
        var f = row.Split(' ');
        var type = Enum.Parse<Buildable.Type>(f[0]);
        // The prefab is looked up by a name built from the type, such as building_cabin_title for
        // cabin.
        var go = Engine.Prefab("building_" + f[0] + "_title");
        var body = go.AddComponent<BoxCollider>();
        // The solid 1 × 2 × 1 body centred 1 m up spans y 0 to 2.
        body.size = new Vector3(1, 2, 1);
        body.center = Vector3.up;
        go.AddComponent<Rigidbody>().isKinematic = true;
        Trigger(go, "Building", Make.Obj("InteractionTrigger", go.transform));
        if (type == Buildable.Type.crystals) go.AddComponent<AudioSource>();
        // swing and hammock share the Hammock script, and types without a case get the plain
        // Buildable. Every branch adds exactly one script assignable to Buildable.
        Buildable b = type switch
        {
            Buildable.Type.campfire => go.AddComponent<Campfire>(),
            Buildable.Type.marketplace => go.AddComponent<Marketplace>(),
            Buildable.Type.swing or Buildable.Type.hammock => go.AddComponent<Hammock>(),
            Buildable.Type.crystals => go.AddComponent<Crystals>(),
            Buildable.Type.fireworks => go.AddComponent<Fireworks>(),
            Buildable.Type.christmasTree => go.AddComponent<ChristmasTree>(),
            _ => go.AddComponent<Buildable>(),
        };
        // Fill runs before the table values are assigned, so the fields set below are written
        // after it.
        Make.Fill(b);
        b.type = type;
        b.role = Enum.Parse<Buildable.Role>(f[1]);
        b.cost = Parse<Game.ItemType>(f[2]);
        // Every other cost entry is kept, starting with the first. wood*3,metal is [wood, wood,
        // wood, metal] and gives [wood, wood]; bungalow's eight wood and two metal give four wood
        // and one metal; a single wood gives [wood].
        b.recyclingValue = b.cost.Where((_, i) => i % 2 == 0).ToList();
        b.experienceBonus = int.Parse(f[3]);
        b.maxPerCamp = int.Parse(f[4]);
        b.requiredSkills = Parse<Game.SkillID>(f[5]);
        b.requiredBuildings = Parse<Buildable.Type>(f[6]);
        // Only the solid body is listed, not the trigger box on the child.
        b.collidersToDisable = new Collider[] { body };
        int spots = int.Parse(f[7]);
        for (int i = 0; i < spots; i++)
        {
            // Spots are centred on x: three spots at -1, 0 and 1, two at -0.5 and 0.5, one at 0,
            // and zero spots adds none. Each seat is 0.5 m up, with its spawn 1.8 m ahead on z.
            float x = i - (spots - 1) / 2f;
            b.spots.Add(new Buildable.Spot { transform = Make.Obj("Spot" + i, go.transform, new Vector3(x, 0.5f, 0)).transform, spawn = Make.Obj("Spawn" + i, go.transform, new Vector3(x, 0, 1.8f)).transform });
        }
        if (b is Campfire fire)
        {
            // The campfire gets a filled Torch child and needs one wood.
            fire.torch = Make.Fill(Make.Add<Torch>("Torch", go.transform));
            fire.woodRequired = new List<Game.ItemType> { Game.ItemType.wood };
        }
        if (type == Buildable.Type.ferrisWheel)
        {
            // FerrisWheel is added beside the Buildable; Fill runs before the hooks are parented
            // under wheel.wheel, which is read right after.
            var wheel = Make.Fill(go.AddComponent<FerrisWheel>());
            wheel.hooks = new[] { Make.Obj("Hook0", wheel.wheel.transform), Make.Obj("Hook1", wheel.wheel.transform) };
        }
        return b;
    }

    // A 2 m trigger box to be reached in (on the object, or on Ignore Raycast in its given child), and the object's dialogue.
    static void Trigger(GameObject go, string dialogue, GameObject child = null)
    {
        // `if (child)` uses Unity's object-to-bool test. With a child, only the child moves to
        // layer 2 and takes the box, while the Interactable always goes on go.
        if (child) child.layer = 2;
        var box = (child ?? go).AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The 2 m box centred 1 m up spans y 0 to 2 and one metre to each side.
        box.size = new Vector3(2, 2, 2);
        box.center = Vector3.up;
        go.AddComponent<Interactable>().dialogue = Make.Dialogue(dialogue);
    }

    // "wood*2,fabric" -> [wood, wood, fabric]; "-" -> empty.
    static List<T> Parse<T>(string s) where T : struct, Enum
    {
        // "-" gives a new empty list. Otherwise entries split on ',' and counts on '*', with a
        // missing count meaning 1: "metal*10,wood*5" gives ten metal then five wood. An unknown
        // name or a bad count throws.
        if (s == "-") return new List<T>();
        return s.Split(',').Select(p => p.Split('*')).SelectMany(p => Enumerable.Repeat(Enum.Parse<T>(p[0]), p.Length > 1 ? int.Parse(p[1]) : 1)).ToList();
    }

    /// <summary>
    /// "wood" becomes "Wood". An empty string would throw at s[0]; every caller passes an enum
    /// value.
    /// </summary>
    static string Cap(object o) { var s = o.ToString(); return char.ToUpper(s[0]) + s.Substring(1); }

    // The island's story: the intro, Turtle Rock and outro cinematics with Nanna and the end-game trigger, the
    // scripted and plain villagers, the object quests and the fun objects, laid out on a grid east of the start.
    static int storySlot;

    // The next free spot of the story grid, 7 m apart so no two triggers touch.
    static Vector3 At() { int i = storySlot++; return new Vector3(35 + 7 * (i % 10), 0, 10 + 7 * (i / 10)); }

    // A volume the player walks into, on Ignore Raycast so the player's surface checks pass through it.
    static BoxCollider Volume(Component c)
    {
        // The whole object moves to layer 2, and the 3 m cube is centred on its origin. The box is
        // returned so a caller can keep it.
        c.gameObject.layer = 2;
        var box = c.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3, 3, 3);
        return box;
    }

    /// <summary>
    /// A bare object at the given position with no parent, used as a marker.
    /// </summary>
    static GameObject Spot(string name, Vector3 position) { return Make.Obj(name, null, position); }

    static PlayableDirector Director(string name, Transform parent, float seconds)
    {
        var d = Make.Add<PlayableDirector>(name, parent);
        // Only the duration is set, in seconds: 5 for the intro and Turtle Rock, 6 for the outro,
        // 3 for the heart.
        d.duration = seconds;
        return d;
    }

    // An object the player talks to: a trigger, its Interactable with its dialogue script, then the script T.
    static T Thing<T>(string name, string dialogue, Vector3? position = null, Transform parent = null) where T : Component
    {
        // A null position takes, and uses up, the next grid slot, while an explicit position
        // leaves the grid alone. The caption block is "caption", and T is added after the
        // Interactable.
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
        // The params content is copied into the item's new list, so a pickup with no content gets
        // an empty one.
        var item = Thing<T>(name, dialogue, position);
        item.content = new List<ItemType>(content);
        return item;
    }

    static T Villager<T>(string name, Vector3? position = null) where T : Npc
    {
        // Like Thing, a null position takes the next grid slot; the caption anchor sits 2.2 m up,
        // as LifeVillager places it.
        var npc = Make.Villager<T>(name, position ?? At());
        npc.GetComponent<Interactable>().captionPosition = Make.Obj("CaptionPosition", npc.transform, npc.transform.position + Vector3.up * 2.2f).transform;
        return npc;
    }

    static void Story(Game game, Transform canvas)
    {
        // storySlot is static, so it is reset here and each build starts at slot 0. Slot i lies at
        // x 35 + 7·(i % 10), z 10 + 7·(i / 10): slot 0 at (35, 0, 10), slot 9 at (98, 0, 10), slot
        // 10 at (35, 0, 17). The order of calls fixes every position, so inserting one shifts all
        // later objects.
        storySlot = 0;

        // Cinematics: the intro at the start, Turtle Rock and Pilgrim Peak triggers, the end-game trigger.
        var nanna = Villager<Nanna>("Nanna", new Vector3(3, 0, -13));
        nanna.IntroPosition = Spot("NannaIntroSpot", new Vector3(3, 0, -13));
        var intro = Make.Add<CinematicIntro>("CinematicIntro");
        intro.playableDirector = Director("IntroTimeline", intro.transform, 5f);
        intro.skipIntro = Make.Text("SkipIntro", intro.transform, "Press $clearKey to skip");
        intro.nanna = nanna;
        // Turtle Rock takes slot 0 and the outro slot 1. The spots 3.5 m north lie 2 m beyond each
        // 3 m volume's half-size of 1.5.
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
        // The end-game trigger is made inactive; OutroTimeline on the outro's object is what
        // enables it.
        var endGame = Make.Add<EndGameTrigger>("EndGameTrigger").gameObject;
        endGame.SetActive(false);
        var track = outro.gameObject.AddComponent<OutroTimeline>();
        track.endGame = endGame;

        // Scripted villagers and what their quests move or show.
        var adriana = Villager<Adriana>("Adriana");
        // The hide spot takes the next slot; the cache is 1 m east of the villager and starts
        // hidden.
        adriana.hideSpot = Spot("AdrianaHideSpot", At()).transform;
        adriana.cache = Spot("AdrianaCache", adriana.transform.position + Vector3.right);
        adriana.cache.SetActive(false);
        // This is whichever Camp FindObjectOfType returns, so Camps must already have run; the
        // code does not choose which camp.
        adriana.camp = UnityEngine.Object.FindObjectOfType<Camp>();
        Villager<Chen>("Chen");
        Villager<Lin>("Lin");
        var hugo = Villager<Hugo>("Hugo");
        // The broken and fixed wagons share one spot, 3 m north of their villager.
        hugo.brokenWagon = Spot("BrokenWagon", hugo.transform.position + new Vector3(0, 0, 3));
        hugo.fixedWagon = Spot("FixedWagon", hugo.transform.position + new Vector3(0, 0, 3));
        // The oil can is a pickup on its own grid slot, and only its Interactable is kept.
        hugo.oilCanInteractable = Pickup<Item>("OilCan", "OilCan", null, ItemType.oilCan).GetComponent<Interactable>();
        var robin = Villager<Robin>("Robin");
        // The crown is a child 1.9 m above its villager; a separate Crown pickup holding
        // ItemType.crown takes a grid slot.
        robin.crown = Make.Obj("RobinCrown", robin.transform, robin.transform.position + Vector3.up * 1.9f);
        Pickup<Item>("Crown", "Crown", null, ItemType.crown);
        // The drawbridge is on the grid with quest bringCrown; RideDemo later finds it by the name
        // "Drawbridge".
        var bridge = Make.Add<Drawbridge>("Drawbridge", null, At());
        bridge.animator = bridge.gameObject.AddComponent<Animator>();
        bridge.questID = Quest.Id.bringCrown;
        Villager<Stuart>("Stuart");
        var talia = Villager<Talia>("Talia");
        talia.idlePosition = Spot("TaliaIdleSpot", talia.transform.position + new Vector3(0, 0, 3)).transform;
        Villager<Willie>("Willie");
        Villager<Santa>("Santa");
        var barrel = Villager<MrBarrel>("MrBarrel");
        // Volume turns the destination spot into a 3 m trigger on layer 2, and the villager keeps
        // that box.
        barrel.destinationCollider = Volume(Spot("MrBarrelDestination", barrel.transform.position + new Vector3(0, 0, 3)).transform);
        Villager<Baby>("Baby").attentionSpan = 5f;
        Villager<Franky>("Franky").ticketCost = 1;
        // Each plain villager takes the next grid slot in call order.
        Villager<Eddy>("Eddy"); Villager<Fifi>("Fifi"); Villager<Flo>("Flo"); Villager<Gus>("Gus"); Villager<Jam>("Jam"); Villager<Jen>("Jen");
        Villager<Jerry>("Jerry"); Villager<Kate>("Kate"); Villager<Lisa>("Lisa"); Villager<Meg>("Meg"); Villager<Miko>("Miko"); Villager<Patra>("Patra");
        Villager<Paula>("Paula"); Villager<Sam>("Sam"); Villager<Tiago>("Tiago"); Villager<Zo>("Zo"); Villager<Doudlie>("Doudlie"); Villager<Felicia>("Felicia");

        // Dima's boat toy: taking it angers him, the resources beside him make a new one, then he goes to play.
        var dima = Villager<Dima>("Dima");
        // The play spot is 4 m north, and the new boat toy is created at it.
        dima.playPosition = Spot("DimaPlaySpot", dima.transform.position + new Vector3(0, 0, 4)).transform;
        var boatNew = Make.Add<BoatToyNew>("BoatToyNew", null, dima.playPosition.position);
        dima.newBoat = boatNew.gameObject;
        // The boat toy holds no content and points back to its owner.
        Pickup<BoatToy>("BoatToy", "BoatToy", null).owner = dima;
        At(); At(); // the next two grid slots stay empty
        // The resources stand 3.5 m east and 3.5 m south of their villager, holding wood and
        // fabric, and link both ways to the villager and the new boat.
        var resources = Pickup<NewBoatResources>("NewBoatResources", "NewBoatResources", dima.transform.position + new Vector3(3.5f, 0, -3.5f), ItemType.wood, ItemType.fabric);
        resources.dima = dima;
        resources.boatToyNew = boatNew;
        dima.newBoatResources = resources;

        // Letter, post box, cable car note, snow flowers, well.
        Pickup<LostLetter>("LostLetter", "LostLetter", null, ItemType.lostLetter);
        Thing<PostBox>("PostBox", "PostBox");
        Pickup<CableCarNote>("CableCarNote", "CableCarNote", null, ItemType.cableCarNote);
        // Five rare flowers fill five consecutive grid slots, one rareFlower each.
        for (int i = 1; i <= 5; i++) Pickup<RareFlower>("RareFlower" + i, "RareFlower", null, ItemType.rareFlower);
        // The well's gains are five coins.
        Thing<Well>("Well", "Well").gains = new List<ItemType> { ItemType.coin, ItemType.coin, ItemType.coin, ItemType.coin, ItemType.coin };

        // The mountain heart: the cave's approach, the crystal riddle, the heart walled in by its field till the riddle lifts it, the monolith.
        Thing<FindHeartStartQuest>("FindHeartStartQuest", "FindHeartStartQuest");
        var riddle = Make.Add<MountainHeartRiddle>("MountainHeartRiddle", null, At());
        // The field is a child at the riddle's position; its solid 6 × 4 × 6 box centred 2 m up
        // spans y 0 to 4.
        riddle.magneticfield = Make.Obj("MagneticField", riddle.transform, riddle.transform.position);
        riddle.magneticfield.AddComponent<ParticleSystem>();
        var field = riddle.magneticfield.AddComponent<BoxCollider>();
        field.size = new Vector3(6, 4, 6);
        field.center = new Vector3(0, 2, 0);
        riddle.mountainHeartRiddleClue = Make.Obj("RiddleClue", riddle.transform, riddle.transform.position);
        riddle.solvedAudio = riddle.gameObject.AddComponent<AudioSource>();
        riddle.talia = talia;
        // The heart is placed at the riddle's own position, inside the field's box, holding
        // mountainHeart.
        var heart = Pickup<MountainHeart>("MountainHeart", "MountainHeart", riddle.transform.position, ItemType.mountainHeart);
        heart.dialogueBlock = "found";
        heart.talia = talia;
        heart.taliaEndPosition = Spot("TaliaHeartSpot", riddle.transform.position + new Vector3(0, 0, 3)).transform;
        riddle.mountainHeart = heart;
        // The five values go in order to Crystal1 to Crystal5, each on its own grid slot with a
        // source, a light and a link to the riddle.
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
        // Fill runs after the monolith's timeline, villager and end spot are set.
        Make.Fill(monolith);

        // The book of the Black Tower, the shovel and the lantern its trials ask for, and the gem's pedestal.
        var book = Thing<BookGemOfBlackTower>("BookGemOfBlackTower", "BookGemOfBlackTower");
        book.gameObject.AddComponent<MeshRenderer>();
        // The book has a mesh renderer, starts in block "bookClosed" and has a ClosedBook child.
        book.block = "bookClosed";
        book.closedBook = Make.Obj("ClosedBook", book.transform);
        // The shovel and the lantern lie 3.5 m east and west of the book and use no grid slot.
        Pickup<Item>("Shovel", "Shovel", book.transform.position + new Vector3(3.5f, 0, 0), ItemType.shovel);
        Pickup<Item>("CampingLantern", "CampingLantern", book.transform.position + new Vector3(-3.5f, 0, 0), ItemType.campingLantern);
        // The gem has no content, links to the book and uses blocks "pedestal" and "won".
        var gem = Pickup<GemOfBlackTowerItem>("GemOfBlackTowerItem", "GemOfBlackTowerItem", null);
        gem.gemOfBlackTower = book;
        gem.dialogueBlock = "pedestal";
        gem.targetBlockName = "won";

        // Lanterns, Christmas gifts and decorations.
        for (int i = 1; i <= 5; i++)
        {
            var lantern = Pickup<Lantern>("Lantern" + i, "Lantern", null);
            // Each lantern's firefly is a child 1 m above it.
            lantern.firefly = Make.Obj("LanternFirefly" + i, lantern.transform, lantern.transform.position + Vector3.up);
        }
        var gifts = Make.Obj("ChristmasGifts");
        for (int i = 1; i <= 10; i++)
            Pickup<ChristmasGift>("ChristmasGift" + i, "ChristmasGift", null, ItemType.christmasGift).transform.SetParent(gifts.transform);
        Make.Add<ChristmasGiftsVisibility>("ChristmasGiftsVisibility").gifts = gifts;
        Make.Add<ChristmasDecorations>("ChristmasDecorations").decorations = Make.Obj("Garlands");

        // Fun objects.
        var canon = Thing<Canon>("Canon", "Canon");
        // The tip is 2 m above the canon; the poof effect is the shared one from game.refs.
        canon.tip = Make.Obj("Tip", canon.transform, canon.transform.position + Vector3.up * 2).transform;
        canon.animator = canon.gameObject.AddComponent<Animator>();
        canon.audioSourceFire = canon.gameObject.AddComponent<AudioSource>();
        canon.canonFireFX = Engine.Prefab("CanonFireFX");
        canon.poofFX = game.refs.poofFX;
        // The fuse stands 3.5 m east and north of the canon, off the grid, and canon and fuse
        // point to each other.
        var fuse = Thing<CanonFuse>("CanonFuse", "CanonFuse", canon.transform.position + new Vector3(3.5f, 0, 3.5f));
        fuse.block = "hint";
        fuse.canon = canon;
        fuse.CanonFuseFX = Engine.Prefab("CanonFuseFX");
        canon.canonFuse = fuse;
        var guitar = Thing<Guitar>("Guitar", "Guitar");
        guitar.audioSource = guitar.gameObject.AddComponent<AudioSource>();
        var ball = Thing<Ball>("Ball", "Ball");
        ball.rb = ball.gameObject.AddComponent<Rigidbody>();
        ball.rb.drag = 1f;
        // The solid sphere of radius 0.3 centred 0.3 m up has its bottom at the ball's origin,
        // inside Thing's 1 m trigger; drag is 1 and kickForce 300.
        var ballBody = ball.gameObject.AddComponent<SphereCollider>();
        ballBody.radius = 0.3f;
        ballBody.center = new Vector3(0, 0.3f, 0);
        ball.kickForce = 300f;
        var sign = Thing<DirectionSign>("DirectionSign", "DirectionSign");
        sign.directionA = "camp_sunshineCove";
        sign.directionB = "camp_turtleRock";
        sign.directionC = "camp_pilgrimsPeak";
        sign.directionD = "camp_lighthouseBay";
        // Fill runs before arrowD is hidden, so only three arrows show for the four destinations.
        Make.Fill(sign).arrowD.SetActive(false);
        Thing<Milestone>("Milestone", "Milestone").caption = "Pilgrim's Peak 2 km";
        var telescope = Thing<Dialoguable>("Telescope", "Telescope");
        // Talking to the telescope carries the TELESCOPE achievement through
        // InteractionAchievement.
        telescope.gameObject.AddComponent<InteractionAchievement>().achievement = "TELESCOPE";
    }

    // The island's rides and tools: the hot air balloon, the mine entrance, the cable car with its
    // pylons, a moving platform, a camera view, the demo walls and end window, and the editor screenshot rigs.
    static void Rides(Game game, Transform canvas)
    {
        // The balloon: body, seat and spawn, hidden until the Pilgrim Peak meeting is done.
        var balloon = RideThing<HotAirBalloon>("HotAirBalloon", new Vector3(-25, 0, -25), 2f);
        balloon.rb = balloon.gameObject.AddComponent<Rigidbody>();
        balloon.rb.drag = 4f;
        // The solid basket, 2 × 1 × 2 centred 0.5 m up, spans y 0 to 1; drag is 4.
        var basket = balloon.gameObject.AddComponent<BoxCollider>();
        basket.size = new Vector3(2, 1, 2);
        basket.center = new Vector3(0, 0.5f, 0);
        balloon.buoyancyForce = 9.81f;
        balloon.jumpForce = 6f;
        balloon.moveForce = 4f;
        // The seat is 1 m above the balloon; the spawn, 4 m north of it, has no parent.
        balloon.seat = Make.Obj("Seat", balloon.transform, new Vector3(-25, 1, -25)).transform;
        balloon.spawn = Make.Obj("BalloonSpawn", null, new Vector3(-25, 0, -21)).transform;
        game.refs.hotAirBalloon = balloon;
        // The outro cinematic that Story made gets the balloon; FindObjectOfType finds only
        // objects that already exist.
        UnityEngine.Object.FindObjectOfType<CinematicOutro>().hotAirBalloon = balloon;

        // The 4 × 3 × 4 trigger at (-100, 1, 110) loads Game.Map.mine.
        RideMapTrigger("MineEntrance", new Vector3(-100, 1, 110), Game.Map.mine);
        CableCar(new Vector3(120, 0, -20));

        // A raft that carries the player while they stand on it.
        var mover = Make.Add<PlateformMover>("PlateformMover", null, new Vector3(-20, 0, 40));
        mover.inactivePosition = Make.Obj("InactivePosition", mover.transform, new Vector3(-20, 0, 40)).transform;
        // Inactive at z 40, active at z 60, 20 m apart. RideBox's default makes the 3 × 1 × 3
        // platform a trigger on layer 2, with a PlateformConstraint.
        mover.activePosition = Make.Obj("ActivePosition", mover.transform, new Vector3(-20, 0, 60)).transform;
        mover.plateform = RideBox("Plateform", mover.transform, new Vector3(-20, 0.5f, 40), new Vector3(3, 1, 3)).gameObject;
        mover.plateform.AddComponent<PlateformConstraint>();

        // The 10 × 6 × 10 view box stands 10 m north of the station at (120, 0, -20). It is tagged
        // View, with offset (0, 10, -14), factor 1.2, and an aim 1.5 m up.
        RideView("CableCarView", new Vector3(120, 1, -10), new Vector3(0, 10, -14));
        Make.Add<CameraRecording>("CameraRecording");
        // The island's demo stands at (0, 0, -60) with walls.
        RideDemo(game, canvas, new Vector3(0, 0, -60), true);

        Make.Add<CaptureScreenshot>("CaptureScreenshot");
        var shots = Make.Add<BuildingScreenshot>("BuildingScreenshot");
        shots.cam = Make.Add<Camera>("BuildingScreenshotCamera");
        // Each building gets one inactive object with a mesh renderer under the screenshot rig,
        // named after the building's object.
        foreach (var b in game.buildings)
        {
            var model = Make.Obj(b.gameObject.name, shots.transform);
            model.AddComponent<MeshRenderer>();
            model.SetActive(false);
        }
    }

    // The station, two cabins on two cables, and pylons along them; the station's clip drives the progress.
    static void CableCar(Vector3 at)
    {
        var station = Make.Add<CableCarStation>("CableCarStation", null, at);
        // The station reads Host.state; CableCarClip moves its progress over 20.
        station.gameState = Host.state;
        station.stationAnimator = station.gameObject.AddComponent<Animator>();
        station.gameObject.AddComponent<CableCarClip>().duration = 20f;
        // The 4 × 3 × 4 trigger is on layer 2 with the station's whole object.
        var trigger = station.gameObject.AddComponent<BoxCollider>();
        trigger.size = new Vector3(4, 3, 4);
        trigger.isTrigger = true;
        station.gameObject.layer = 2;
        for (int i = 1; i <= 2; i++)
        {
            var cable = Make.Add<Spline>("Cable" + i, station.transform);
            cable.transform.localPosition = new Vector3(i == 1 ? -2 : 2, 0, 0);
            // The two cables sit 2 m either side of the station at height 8, running from z 0 to z
            // -50; each SplineNode's second vector is its direction.
            cable.nodes = new List<SplineNode> { new SplineNode(new Vector3(0, 8, 0), new Vector3(0, 10, -15)), new SplineNode(new Vector3(0, 8, -50), new Vector3(0, 10, -65)) };
            var cabin = Make.Obj("Cabin" + i, station.transform);
            var attach = Make.Obj("Cable" + i + "Attach", cabin.transform);
            var animator = cabin.AddComponent<Animator>();
            // i == 1 fills the first cable's fields and i == 2 the second's, each with its cable,
            // cabin, attach point and animator.
            if (i == 1) { station.cable1 = cable; station.cabin1 = cabin; station.cable1Attach = attach; station.cabin1Animator = animator; }
            else { station.cable2 = cable; station.cabin2 = cabin; station.cable2Attach = attach; station.cabin2Animator = animator; }
        }
        // The cabins start at opposite ends: cabin1 at the station, (-2, 8, 0), and cabin2 at the
        // far end, (2, 8, -50).
        station.cabin2.transform.localPosition = new Vector3(2, 8, -50);
        station.cabin1.transform.localPosition = new Vector3(-2, 8, 0);
        for (int i = 1; i <= 2; i++)
        {
            // Pylons stand 17 and 34 m south of the station, inside the 50 m span, each linked to
            // the station with two left wheels, two right wheels, a big wheel and two sounds.
            var pylon = Make.Add<CableCarPylon>("CableCarPylon" + i, null, at + new Vector3(0, 0, -17 * i));
            pylon.cableCarStation = station;
            pylon.wheelsLeft = new[] { Make.Obj("WheelLeft", pylon.transform), Make.Obj("WheelLeft2", pylon.transform) };
            pylon.wheelsRight = new[] { Make.Obj("WheelRight", pylon.transform), Make.Obj("WheelRight2", pylon.transform) };
            pylon.bigWheel = Make.Obj("BigWheel", pylon.transform);
            pylon.wheelsSound = Make.Add<AudioSource>("WheelsSound", pylon.transform);
            pylon.bigWheelSound = Make.Add<AudioSource>("BigWheelSound", pylon.transform);
        }
    }

    // An object the player boards: its trigger on Ignore Raycast, its Interactable with its dialogue, then T.
    internal static T RideThing<T>(string name, Vector3 at, float radius) where T : Component
    {
        var go = Make.Obj(name, null, at);
        // Layer 2 covers the whole object, and the dialogue is named after the object; T is added
        // after the Interactable.
        go.layer = 2;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = radius;
        go.AddComponent<Interactable>().dialogue = Make.Dialogue(name);
        return go.AddComponent<T>();
    }

    internal static BoxCollider RideBox(string name, Transform parent, Vector3 at, Vector3 size, bool trigger = true)
    {
        var box = Make.Add<BoxCollider>(name, parent, at);
        box.size = size;
        box.isTrigger = trigger;
        // Only trigger boxes move to layer 2; solid boxes, such as the demo's side walls, keep the
        // default layer.
        if (trigger) box.gameObject.layer = 2;
        return box;
    }

    internal static LoadMapTrigger RideMapTrigger(string name, Vector3 at, Game.Map map)
    {
        // The 4 × 3 × 4 trigger holds the map to load.
        var trigger = RideBox(name, null, at, new Vector3(4, 3, 4)).gameObject.AddComponent<LoadMapTrigger>();
        trigger.map = map;
        return trigger;
    }

    internal static CameraFollowOverride RideView(string name, Vector3 at, Vector3 offset)
    {
        var view = RideBox(name, null, at, new Vector3(10, 6, 10)).gameObject.AddComponent<CameraFollowOverride>();
        // Tagged View, each view aims 1.5 m above its target with offset factor 1.2.
        view.tag = "View";
        view.offset = offset;
        view.offsetFactor = 1.2f;
        view.targetOffset = new Vector3(0, 1.5f, 0);
        return view;
    }

    // The demo: its canvas with the progress bar, the walls with the end wall, the grid on the drawbridge,
    // the demo's Robin and the end window; the convention timer ends it through game.refs.demo.
    internal static Demo RideDemo(Game game, Transform canvas, Vector3 at, bool walls)
    {
        var demo = Make.Add<Demo>("Demo", null, at);
        // duration is 30 * 60, which is 1800.
        demo.duration = 30 * 60;
        demo.canvas = Make.Obj("DemoCanvas", canvas);
        demo.progressBar = Make.Obj("DemoProgressBar", demo.canvas.transform);
        demo.progressBarFill = Make.Add<Image>("DemoProgressFill", demo.progressBar.transform);
        demo.endScreen = Make.Obj("DemoEndScreen", demo.canvas.transform);
        demo.walls = Make.Obj("DemoWalls", demo.transform);
        if (walls)
        {
            // The side walls are solid 10 × 4 × 1 boxes centred 15 m either side, spanning x -20
            // to -10 and 10 to 20. Between them the 20 m end wall is a trigger from -10 to 10
            // holding DemoEndWall. With walls false, DemoWalls stays empty.
            RideBox("DemoWallWest", demo.walls.transform, at + new Vector3(-15, 2, 0), new Vector3(10, 4, 1), false);
            RideBox("DemoWallEast", demo.walls.transform, at + new Vector3(15, 2, 0), new Vector3(10, 4, 1), false);
            RideBox("DemoEndWall", demo.walls.transform, at + new Vector3(0, 2, 0), new Vector3(20, 4, 1)).gameObject.AddComponent<DemoEndWall>().demo = demo;
        }
        // GameObject.Find matches active objects by name. Without a drawbridge, the grid and the
        // sign go under the demo instead.
        var bridge = GameObject.Find("Drawbridge");
        demo.drawbridgeGrid = Make.Obj("DrawbridgeGrid", bridge ? bridge.transform : demo.transform);
        demo.drawbridgeSign = Make.Obj("DrawbridgeSign", bridge ? bridge.transform : demo.transform);
        // The demo's Robin stands 3 m south of the demo and the end position 4 m north.
        demo.robin = Make.Obj("RobinDemo", demo.transform, at + new Vector3(0, 0, -3));
        // This is null where no book exists, as in a map without Story.
        demo.bookGemOfBlackTower = UnityEngine.Object.FindObjectOfType<BookGemOfBlackTower>();
        demo.endPlayerPosition = Make.Obj("DemoEndPosition", demo.transform, at + new Vector3(0, 0, 4)).transform;

        var end = Make.Window<WindowEndDemo>("WindowEndDemo", canvas);
        end.firstSelected = Make.Button("Continue", end.transform, end.Continue);
        end.wishlistButton = Make.Button("WishlistDemo", end.transform, end.WishlistTheGame, "Wishlist");
        Make.Button("DemoMenu", end.transform, end.GoToMenu, "Menu");
        // GoToMenu is wired from both the end window and the end screen.
        demo.goToMenuButton = Make.Button("DemoGoToMenu", demo.endScreen.transform, end.GoToMenu, "Menu");
        demo.windowEndDemo = end;
        // refs.demo is set only once the demo and its end window are complete.
        game.refs.demo = demo;
        return demo;
    }

    // Stands in for the outro timeline's last track, which enables the end-game trigger at its end.
    class OutroTimeline : MonoBehaviour
    {
        public GameObject endGame;

        void Update()
        {
            // The director is fetched every frame from the CinematicOutro on the same object;
            // Story adds this script to the outro's object.
            var d = GetComponent<CinematicOutro>().playableDirector;
            // Three conditions must all hold: the director's time has reached its duration, the
            // trigger is still inactive, and the stage is didTurtleRock. The activeSelf check
            // stops SetActive from being called again once the trigger is on.
            if (d.time >= d.duration && !endGame.activeSelf && Game.Instance.state.stage == GameState.Stage.didTurtleRock) endGame.SetActive(true);
        }
    }

    // Stands in for the station's animation clip: each Move trigger carries the progress to the other end.
    class CableCarClip : MonoBehaviour
    {
        public float duration;
        /// <summary>
        /// target is where progress is heading, 0 or 1, and starts at 0.
        /// </summary>
        float target;
        bool playing;

        void Update()
        {
            var station = GetComponent<CableCarStation>();
            // Remove both tests for and consumes the Move trigger, so each trigger flips the
            // target once: the first Move heads to 1, the next back to 0.
            if (station.stationAnimator.triggers.Remove("Move")) { target = 1f - target; playing = true; }
            if (!playing) return;
            // Each frame moves by Time.deltaTime / duration, so 0 to 1 takes duration seconds, 20
            // for the station. A Move at 0.3 on the way to 1 flips the target to 0, and progress
            // returns from 0.3 in 6 seconds.
            station.progress = Mathf.MoveTowards(station.progress, target, Time.deltaTime / duration);
            // MoveTowards never overshoots, so progress lands exactly on the target and this stops
            // the updates.
            playing = station.progress != target;
        }
    }
}
