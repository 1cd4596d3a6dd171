// The host's builder of the Mine scene: the Game managers with the island's player, camera rig and notebook
// cover, on a ground at the island's coordinates, since the player keeps the position it entered at
// (Game.LoadMap has set state.map to mine and saved before loading it).
using SplineMesh;
using System.Collections.Generic;
using UnityEngine;

public static class MineScene
{
    public static void Build()
    {
        var game = Make.Managers();
        IslandScene.Common(game, new Vector3(400, 1, 400));
        var canvas = game.hud.transform.parent;
        Notebook(game, canvas);
        Rides(game, canvas);
    }

    // The notebook's map page in the mine: no camps listed, only the button that leads back out to the island.
    static void Notebook(Game game, Transform canvas)
    {
        var map = IslandScene.Map(canvas, true);
        IslandScene.Chain(game.menuWindow, map);
        game.mapWindow = map;
    }

    // The mine's rides: the way back to the island, the door that opens for the wagon, the wagon on its
    // rails, the crane, a camera view, the dripping water and the demo's end window.
    static void Rides(Game game, Transform canvas)
    {
        IslandScene.RideMapTrigger("MineExit", new Vector3(-100, 1, 95), Game.Map.mainIsland);

        // The door opens for the wagon (the object tagged GameController) and closes behind it.
        var door = IslandScene.RideBox("MineDoor", null, new Vector3(-90, 1, 95), new Vector3(3, 3, 1)).gameObject.AddComponent<MineDoor>();
        door.animator = door.gameObject.AddComponent<Animator>();

        // The rails run downhill to the south (their forward); the wagon is their follower, the player sits on it.
        var rails = Make.Add<Spline>("MineRails", null, new Vector3(-90, 0, 110));
        rails.transform.eulerAngles = new Vector3(0, 180, 0);
        rails.nodes = new List<SplineNode> { new SplineNode(new Vector3(0, 2, 0), new Vector3(0, 1.8f, 6)), new SplineNode(new Vector3(0, 0, 30), new Vector3(0, -0.2f, 36)) };
        var wagon = IslandScene.RideThing<MineWagon>("MineWagon", Vector3.zero, 1.5f);
        wagon.transform.SetParent(rails.transform, false);
        wagon.transform.localPosition = new Vector3(0, 2, 0);
        wagon.tag = "GameController";
        wagon.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        wagon.spline = rails;
        wagon.follower = wagon.gameObject;
        wagon.playerPosition = Make.Obj("WagonSeat", wagon.transform).transform;
        wagon.playerPosition.localPosition = new Vector3(0, 0.5f, 0);
        // The wagon's floor, under the seat: the seated player rests on it.
        IslandScene.RideBox("WagonFloor", wagon.transform, wagon.playerPosition.position + Vector3.down * 0.5f, new Vector3(1.5f, 1, 2), false);
        wagon.friction = 0.02f;
        wagon.gravity = 2f;
        wagon.strength = 0.2f;
        wagon.maxSpeed = 10f;
        wagon.audioRolling = Make.Add<AudioSource>("AudioRolling", wagon.transform);
        wagon.audioImpact = Make.Add<AudioSource>("AudioImpact", wagon.transform);
        wagon.cam = game.mainCamera;

        // The crane: the boom turns on its base, the trolley runs along the boom, the hook hangs from it.
        var crane = IslandScene.RideThing<MineCrane>("MineCrane", new Vector3(-80, 0, 110), 2f);
        crane.boomMinRotation = 10f;
        crane.boomMaxRotation = 80f;
        crane.boom = Make.Obj("Boom", crane.transform, new Vector3(-80, 6, 110));
        crane.boom.transform.localEulerAngles = new Vector3(0, 45, 0);
        crane.troley = Make.Obj("Troley", crane.boom.transform);
        crane.troleyStartLimit = Make.Obj("TroleyStartLimit", crane.boom.transform).transform;
        crane.troleyStartLimit.localPosition = new Vector3(2, 0, 0);
        crane.troleyEndLimit = Make.Obj("TroleyEndLimit", crane.boom.transform).transform;
        crane.troleyEndLimit.localPosition = new Vector3(-3, 0, 0);
        crane.cable = Make.Obj("Cable", crane.troley.transform);
        crane.hook = Make.Obj("Hook", crane.troley.transform);
        crane.hook.transform.localPosition = new Vector3(0, -0.4f, 0);
        crane.hookDownLimit = Make.Obj("HookDownLimit", crane.troley.transform).transform;
        crane.hookDownLimit.localPosition = new Vector3(0, -2.8f, 0);
        crane.seat = Make.Obj("CraneSeat", crane.transform, new Vector3(-80, 2, 110)).transform;
        crane.spawn = Make.Obj("CraneSpawn", null, new Vector3(-76, 0, 110)).transform;
        crane.lights = new[] { Make.Add<Light>("CraneLight1", crane.boom.transform), Make.Add<Light>("CraneLight2", crane.transform) };
        foreach (var l in crane.lights) l.enabled = false;
        Make.Fill(crane);

        IslandScene.RideView("MineView", new Vector3(-110, 1, 100), new Vector3(0, 4, -6));
        var drip = Make.Add<AudioSourceMesh>("UndergroundStream", null, new Vector3(-110, 0, 90));
        drip.audioSource = drip.gameObject.AddComponent<AudioSource>();
        drip.coll = IslandScene.RideBox("StreamBed", drip.transform, new Vector3(-110, -0.5f, 90), new Vector3(4, 1, 12));
        drip.maxDistance = 20f;
        IslandScene.RideDemo(game, canvas, new Vector3(-100, 0, 60), false);
    }
}
