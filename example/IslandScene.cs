// The host's builder of the Game scene (the island): the Game managers, the player, the camera rig, the
// ground and the notebook cover with the settings window. The pieces are shared with the Mine scene.
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public static partial class IslandScene
{
    public static void Build()
    {
        var game = Make.Managers();
        Common(game, new Vector3(1000, 1, 1000));
        var canvas = game.hud.transform.parent;
        Life(game, canvas);
        Notebook(game, canvas);
        Camps(game, canvas);
        Story(game, canvas);
        Rides(game, canvas);
    }

    // The parts each area of the island adds (villagers and nature, notebook, camps, story, rides).
    static partial void Life(Game game, Transform canvas);
    static partial void Notebook(Game game, Transform canvas);
    static partial void Camps(Game game, Transform canvas);
    static partial void Story(Game game, Transform canvas);
    static partial void Rides(Game game, Transform canvas);

    // What every playable map holds: a flat ground of the given size (top at y = 0), the player, the rig, the cover.
    public static void Common(Game game, Vector3 groundSize)
    {
        Ground(game, groundSize);
        Player(game);
        CameraRig(game, new Vector3(0, 6, -8));
        var canvas = game.hud.transform.parent;
        var cover = Cover(canvas, game);
        game.menuWindow = cover;
        game.mapWindow = cover;
    }

    public static Ground Ground(Game game, Vector3 size)
    {
        var ground = Make.Add<Ground>("Ground");
        ground.bounds = new Bounds(new Vector3(0, 50, 0), new Vector3(size.x - 2, 200, size.z - 2));
        ground.cameraBounds = new Bounds(new Vector3(0, 50, 0), new Vector3(size.x, 200, size.z));
        ground.terrain = ground.gameObject.AddComponent<Terrain>();
        var box = ground.gameObject.AddComponent<BoxCollider>();
        box.size = size;
        box.center = new Vector3(0, -size.y / 2, 0);
        game.ground = ground;
        return ground;
    }

    // The player: body (rigidbody, capsule), controls, sounds, torch, interaction trigger and own dialogue.
    public static Player Player(Game game)
    {
        var go = Make.Obj("Player", null, Host.state.playerPosition);
        go.tag = "Player";
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = true;
        rb.isKinematic = false;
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

        var audio = go.AddComponent<PlayerAudioController>();
        audio.audioSource = Make.Add<AudioSource>("AudioSource", go.transform);
        audio.audioSourceFeet = Make.Add<AudioSource>("AudioSourceFeet", go.transform);
        audio.clips = Make.Clips("Chewing", "ImpactGround", "Interaction", "Jump", "Pew", "Splash");
        audio.footstepsOnGrass = new AudioClip { name = "FootstepsOnGrass" };
        audio.gliding = new AudioClip { name = "Gliding" };
        audio.swimming = new AudioClip { name = "Swimming" };
        audio.flapping = new AudioClip { name = "Flapping" };
        audio.waterSplashFX = Engine.Prefab("WaterSplashFX");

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

        var torch = Make.Add<Torch>("Torch", go.transform);
        torch.transform.localPosition = new Vector3(0.4f, 1.2f, 0.3f);
        torch.flameLight = Make.Add<Light>("FlameLight", torch.transform);
        torch.flameParticleSystem = Make.Add<ParticleSystem>("FlameParticleSystem", torch.transform);

        // The trigger that Interactables recognise by name; on Ignore Raycast so surface checks skip it.
        var interaction = Make.Add<SphereCollider>("InteractionCollider", go.transform);
        interaction.isTrigger = true;
        interaction.radius = 1.5f;
        interaction.center = new Vector3(0, 1, 0);
        interaction.gameObject.layer = 2;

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
        player.head = Make.Obj("Head", kevin.transform, null);
        player.head.transform.localPosition = new Vector3(0, 1.7f, 0);
        player.holder = Make.Obj("Holder", kevin.transform);
        player.holder.transform.localPosition = new Vector3(0, 1.2f, 0.5f);
        player.backpack = Make.Obj("Backpack", kevin.transform);
        player.backpack.transform.localPosition = new Vector3(0, 1.2f, -0.4f);
        game.player = player;
        return player;
    }

    // The camera rig: follows the player, its Volume holds the depth of field; the main camera is its cam.
    public static CameraFollow CameraRig(Game game, Vector3 offset)
    {
        var go = Make.Obj("CameraRig");
        go.AddComponent<Volume>().profile.Add<DepthOfField>();
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.5f;
        go.layer = 2;
        var follow = go.AddComponent<CameraFollow>();
        follow.target = game.player.transform;
        follow.defaultOffset = offset;
        follow.defaultTargetOffset = new Vector3(0, 1, 0);
        follow.defaultOffsetFactor = 1f;
        follow.offsetter = Make.Obj("Offsetter", go.transform);
        follow.cam = game.mainCamera.gameObject;
        follow.cam.transform.position = game.player.transform.position + offset;
        game.cameraFollow = follow;
        return follow;
    }

    // The notebook cover (the in-game menu): back to the main menu (saving), settings, resume.
    public static WindowNotebookCover Cover(Transform canvas, Game game)
    {
        var cover = Make.Obj("WindowNotebookCover", canvas).AddComponent<WindowNotebookCover>();
        var badge = Make.Obj("SkillPointsBadge", cover.transform);
        cover.skillpointsNotificationText = Make.Text("SkillPoints", badge.transform);
        cover.warningWeight = Make.Text("WarningWeight", cover.transform, "Too heavy!");
        cover.wishlistButton = Make.Button("Wishlist", cover.transform, cover.WishlistTheGame);
        cover.wishlistButton.gameObject.SetActive(game.flavour.demo);
        cover.firstSelected = Make.Button("Resume", cover.transform, () => cover.Close());
        Make.Button("MainMenu", cover.transform, cover.OpenMenu);
        var settings = MenuScene.Settings(canvas, cover, game);
        Make.Button("Settings", cover.transform, settings.Open);
        cover.gameObject.SetActive(false);
        return cover;
    }
}
