// The island's rides and tools (J32-J38): the hot air balloon, the mine entrance, the cable car with its
// pylons, a moving platform, a camera view, the demo walls and end window, and the editor screenshot rigs.
using System.Collections.Generic;
using SplineMesh;
using UnityEngine;
using UnityEngine.UI;

public static partial class IslandScene
{
    static partial void Rides(Game game, Transform canvas)
    {
        // The balloon: body, seat and spawn, hidden until the Pilgrim Peak meeting is done.
        var balloon = RideThing<HotAirBalloon>("HotAirBalloon", new Vector3(-25, 0, -25), 2f);
        balloon.rb = balloon.gameObject.AddComponent<Rigidbody>();
        balloon.rb.useGravity = false;
        balloon.buoyancyForce = 9.81f;
        balloon.jumpForce = 6f;
        balloon.moveForce = 4f;
        balloon.seat = Make.Obj("Seat", balloon.transform, new Vector3(-25, 1, -25)).transform;
        balloon.spawn = Make.Obj("BalloonSpawn", balloon.transform.parent, new Vector3(-25, 0, -21)).transform;
        game.refs.hotAirBalloon = balloon;

        RideMapTrigger("MineEntrance", new Vector3(-100, 1, 110), Game.Map.mine);
        CableCar(new Vector3(120, 0, -20));

        // A raft that carries the player while they stand on it.
        var mover = Make.Add<PlateformMover>("PlateformMover", null, new Vector3(-20, 0, 40));
        mover.inactivePosition = Make.Obj("InactivePosition", mover.transform, new Vector3(-20, 0, 40)).transform;
        mover.activePosition = Make.Obj("ActivePosition", mover.transform, new Vector3(-20, 0, 60)).transform;
        mover.plateform = RideBox("Plateform", mover.transform, new Vector3(-20, 0.5f, 40), new Vector3(3, 1, 3)).gameObject;
        mover.plateform.AddComponent<PlateformConstraint>();

        RideView("CableCarView", new Vector3(120, 1, -10), new Vector3(0, 10, -14));
        Make.Add<CameraRecording>("CameraRecording");
        RideDemo(game, canvas, new Vector3(0, 0, -60), true);

        Make.Add<CaptureScreenshot>("CaptureScreenshot");
        var shots = Make.Add<BuildingScreenshot>("BuildingScreenshot");
        shots.cam = Make.Add<Camera>("BuildingScreenshotCamera");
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
        station.gameState = Host.state;
        station.stationAnimator = station.gameObject.AddComponent<Animator>();
        station.gameObject.AddComponent<CableCarClip>().duration = 20f;
        var trigger = station.gameObject.AddComponent<BoxCollider>();
        trigger.size = new Vector3(4, 3, 4);
        trigger.isTrigger = true;
        station.gameObject.layer = 2;
        for (int i = 1; i <= 2; i++)
        {
            var cable = Make.Add<Spline>("Cable" + i, station.transform);
            cable.transform.localPosition = new Vector3(i == 1 ? -2 : 2, 0, 0);
            cable.nodes = new List<SplineNode> { new SplineNode(new Vector3(0, 8, 0), new Vector3(0, 10, -15)), new SplineNode(new Vector3(0, 8, -50), new Vector3(0, 10, -65)) };
            var cabin = Make.Obj("Cabin" + i, station.transform);
            var attach = Make.Obj("Cable" + i + "Attach", cabin.transform);
            var animator = cabin.AddComponent<Animator>();
            if (i == 1) { station.cable1 = cable; station.cabin1 = cabin; station.cable1Attach = attach; station.cabin1Animator = animator; }
            else { station.cable2 = cable; station.cabin2 = cabin; station.cable2Attach = attach; station.cabin2Animator = animator; }
        }
        station.cabin2.transform.localPosition = new Vector3(2, 8, -50);
        station.cabin1.transform.localPosition = new Vector3(-2, 8, 0);
        for (int i = 1; i <= 2; i++)
        {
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
        if (trigger) box.gameObject.layer = 2;
        return box;
    }

    internal static LoadMapTrigger RideMapTrigger(string name, Vector3 at, Game.Map map)
    {
        var trigger = RideBox(name, null, at, new Vector3(4, 3, 4)).gameObject.AddComponent<LoadMapTrigger>();
        trigger.map = map;
        return trigger;
    }

    internal static CameraFollowOverride RideView(string name, Vector3 at, Vector3 offset)
    {
        var view = RideBox(name, null, at, new Vector3(10, 6, 10)).gameObject.AddComponent<CameraFollowOverride>();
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
        demo.duration = 30 * 60;
        demo.canvas = Make.Obj("DemoCanvas", canvas);
        demo.progressBar = Make.Obj("DemoProgressBar", demo.canvas.transform);
        demo.progressBarFill = Make.Add<Image>("DemoProgressFill", demo.progressBar.transform);
        demo.endScreen = Make.Obj("DemoEndScreen", demo.canvas.transform);
        demo.walls = Make.Obj("DemoWalls", demo.transform);
        if (walls)
        {
            RideBox("DemoWallWest", demo.walls.transform, at + new Vector3(-15, 2, 0), new Vector3(10, 4, 1), false);
            RideBox("DemoWallEast", demo.walls.transform, at + new Vector3(15, 2, 0), new Vector3(10, 4, 1), false);
            RideBox("DemoEndWall", demo.walls.transform, at + new Vector3(0, 2, 0), new Vector3(20, 4, 1)).gameObject.AddComponent<DemoEndWall>().demo = demo;
        }
        var bridge = GameObject.Find("Drawbridge");
        demo.drawbridgeGrid = Make.Obj("DrawbridgeGrid", bridge ? bridge.transform : demo.transform);
        demo.drawbridgeSign = Make.Obj("DrawbridgeSign", bridge ? bridge.transform : demo.transform);
        demo.robin = Make.Obj("RobinDemo", demo.transform, at + new Vector3(0, 0, -3));
        demo.bookGemOfBlackTower = Object.FindObjectOfType<BookGemOfBlackTower>();
        demo.endPlayerPosition = Make.Obj("DemoEndPosition", demo.transform, at + new Vector3(0, 0, 4)).transform;

        var end = Make.Window<WindowEndDemo>("WindowEndDemo", canvas);
        end.firstSelected = Make.Button("Continue", end.transform, end.Continue);
        end.wishlistButton = Make.Button("WishlistDemo", end.transform, end.WishlistTheGame, "Wishlist");
        Make.Button("DemoMenu", end.transform, end.GoToMenu, "Menu");
        demo.goToMenuButton = Make.Button("DemoGoToMenu", demo.endScreen.transform, end.GoToMenu, "Menu");
        demo.windowEndDemo = end;
        game.refs.demo = demo;
        return demo;
    }

    // Stands in for the station's animation clip: each Move trigger carries the progress to the other end.
    class CableCarClip : MonoBehaviour
    {
        public float duration;
        float target;
        bool playing;

        void Update()
        {
            var station = GetComponent<CableCarStation>();
            if (station.stationAnimator.triggers.Remove("Move")) { target = 1f - target; playing = true; }
            if (!playing) return;
            station.progress = Mathf.MoveTowards(station.progress, target, Time.deltaTime / duration);
            playing = station.progress != target;
        }
    }
}
