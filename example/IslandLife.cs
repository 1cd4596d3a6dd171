// The island's life around the player's start: plain villagers, collectibles, water, hints, cheats, and the
// day-and-night pieces (lights, lighthouse, glowing trunks, atmosphere, music, clouds, butterflies, crystals, wind).
using System.Collections.Generic;
using UnityEngine;
using static Cheats.ActionName;

public static partial class IslandScene
{
    static partial void Life(Game game, Transform canvas)
    {
        // Villagers near the start, each with footsteps and a caption anchor.
        LifeVillager(Make.Villager<Abott>("Abott", new Vector3(12, 0, -6)));
        LifeVillager(Make.Villager<Annie>("Annie", new Vector3(-4, 0, 0)));
        LifeVillager(Make.Villager<Dan>("Dan", new Vector3(3, 0, 4)));

        // Collectibles: a coin trail, wood, food, a barrel, crates, a flower and a firefly.
        for (int i = 1; i <= 3; i++)
        {
            var coin = LifeItem<Coin>("Coin" + i, new Vector3(5 + i, 0, -3), "Coin", Game.ItemType.coin);
            coin.coinCollectFX = Engine.Prefab("CoinCollectFX");
        }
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
            var crate = LifeItem<Crate>("Crate" + i.ToString("00"), i == 1 ? new Vector3(7, 0, -10) : new Vector3(20 + 3 * i, 0, -30), "Crate", Game.ItemType.fabric, Game.ItemType.coin);
            crate.animator = crate.gameObject.AddComponent<Animator>();
        }
        var flower = LifeItem<BlowFlower>("BlowFlower", new Vector3(9, 0, -13), "BlowFlower");
        flower.head = Make.Obj("Head", flower.transform);
        flower.flowerParticles = Engine.Prefab("FlowerParticles");
        var firefly = LifeItem<Firefly>("Firefly", new Vector3(-3, 0.8f, -13), "Firefly", Game.ItemType.firefly);
        firefly.speed = 10;
        firefly.audioSource = Make.Add<AudioSource>("Buzz", firefly.transform);
        firefly.pointLight = Make.Add<Light>("PointLight", firefly.transform);

        // A pond to swim in, west of the start.
        var pond = Make.Add<BoxCollider>("Pond", null, new Vector3(-13, -0.4f, -6));
        pond.size = new Vector3(10, 1.2f, 10);
        pond.gameObject.tag = "Water";

        Make.Add<Hints>("Hints");
        Make.Add<Wind>("Wind").strength = 1f;
        game.mainCamera.gameObject.AddComponent<CameraBackgroundColor>();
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
        Make.Add<Lighthouse>("Lighthouse", null, new Vector3(80, 0, 80)).spot = Make.Add<Light>("Spot", Make.Obj("Top", null, new Vector3(80, 20, 80)).transform);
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
        foreach (var clip in Make.Clips("IslandTheme", "Waves"))
            Make.Add<AudioSource>(clip.name, music.transform).clip = clip;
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
        cloud.size = new Vector3(20, 5, 20);
        cloud.isTrigger = true;
        var butterflies = Make.Add<Butterflies>("Butterflies", null, new Vector3(-15, 1.5f, 15));
        butterflies.gameObject.layer = 2;
        var meadow = butterflies.gameObject.AddComponent<BoxCollider>();
        meadow.size = new Vector3(8, 2, 8);
        meadow.isTrigger = true;
        for (int i = 0; i < 3; i++) Make.Add<Animation>("Butterfly" + i, butterflies.transform);
        Make.Add<LargeCrystal>("LargeCrystal", null, new Vector3(30, 0, 30)).audioSource = Make.Add<AudioSource>("Hum", Make.Obj("CrystalHum", null, new Vector3(30, 1, 30)).transform);
    }

    static void LifeVillager(Npc npc)
    {
        var audio = npc.gameObject.AddComponent<NpcAudioController>();
        audio.npc = npc;
        audio.footstepOnDirt = Make.Add<AudioSource>("Footsteps", npc.transform);
        npc.GetComponent<Interactable>().captionPosition = Make.Obj("CaptionPosition", npc.transform, npc.transform.position + Vector3.up * 2.2f).transform;
    }

    // A collectible as its prefab holds it: a small trigger (ignored by the player's surface checks), its prompt and content.
    static T LifeItem<T>(string name, Vector3 position, string dialogue, params Game.ItemType[] content) where T : Item
    {
        var go = Make.Obj(name, null, position);
        go.layer = 2;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.6f;
        go.AddComponent<Interactable>().dialogue = Make.Dialogue(dialogue);
        var item = go.AddComponent<T>();
        item.content = new List<Game.ItemType>(content);
        return item;
    }

    static Cheats.Cheat LifeCheat(string name, Cheats.Id id, params Cheats.ActionName[] keys)
    {
        return new Cheats.Cheat { name = name, id = id, enabled = true, keySequence = new List<Cheats.ActionName>(keys) };
    }
}
