// The island's camps (J23-J26): every camp with its boundaries, start stock, required roles, workshop and
// campers; the building prefabs, one a Buildable.Type; the workshop, building editor and marketplace windows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class IslandScene
{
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

    static partial void Camps(Game game, Transform canvas)
    {
        game.buildings = buildingTable.Select(Building).ToList();
        int camper = 0;
        foreach (var f in campTable.Select(r => r.Split(' ')))
        {
            var pos = new Vector3(int.Parse(f[1]), 0, int.Parse(f[2]));
            var camp = Make.Add<Camp>("Camp_" + f[0], null, pos);
            camp.id = Enum.Parse<Camp.Id>(f[0]);
            camp.startStock = Parse<Game.ItemType>(f[3]);
            camp.buildingsRequired = Parse<Buildable.Role>(f[4]);
            // The boundaries lie inside the ground, under the player's downward camp check.
            var bounds = Make.Add<CampBoundaries>("Boundaries_" + f[0], camp.transform);
            bounds.gameObject.layer = 9;
            var box = bounds.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(18, 0.6f, 18);
            box.center = new Vector3(0, -0.6f, 0);
            Make.Set(bounds, "meshRenderer", bounds.gameObject.AddComponent<MeshRenderer>());
            bounds.camp = camp;
            camp.boundaries = bounds;
            if (f[5] == "-") continue;
            game.camps.Add(camp);
            var workshop = Make.Add<Workshop>("Workshop_" + f[0], null, pos + new Vector3(0, 0, -4));
            Trigger(workshop.gameObject, "Workshop");
            workshop.camp = camp;
            foreach (var wishes in f[5].Split(';'))
            {
                var npc = Make.Villager<Npc>("Camper" + ++camper, pos + new Vector3(camp.campers.Count * 3 - 2, 0, 3), "Camper", false);
                npc.camp = camp;
                npc.enableRoutine = true;
                npc.buildingsWanted = Parse<Buildable.Role>(wishes);
                npc.GetComponent<Interactable>().captionPosition = npc.transform.Find("Rig/Hips/Spine/Head");
                camp.campers.Add(npc);
            }
        }

        // The workshop: one tab a role, the row prefab, the details of the building in focus.
        var ws = Make.Window<WindowWorkshop>("WindowWorkshop", canvas);
        ws.uiBuildingPrefab = Make.Prefab<UiBuilding>("UiBuilding");
        ws.uiBuildingPrefab.gameObject.AddComponent<Button>();
        var lists = new[] { ws.buildingsTypeSleep, ws.buildingsTypeRest, ws.buildingsTypeEat, ws.buildingsTypeEntertain, ws.buildingsTypeAesthetic };
        for (int i = 0; i < lists.Length; i++)
        {
            int role = i;
            lists[i].AddRange(game.buildings.Where(b => (int)b.role == role).Select(b => b.type));
            var tab = Make.Button("Tab" + Cap((Buildable.Role)i), ws.transform, () => ws.DrawBuildingsList(role));
            if (i == 0) ws.firstSelected = tab;
        }
        Make.Button("CloseWorkshop", ws.transform, () => ws.Close());
        game.windowCamp = ws;

        // The building editor: one button an action, shown or hidden by the editor itself.
        var ed = Make.Add<WindowBuildingEditor>("WindowBuildingEditor", canvas);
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
        Make.Fill(ed).gameObject.SetActive(false);
        game.refs.windowBuildingEditor = ed;

        // The marketplace: one row a traded resource, with its price in coins.
        var market = Make.Window<WindowMarketplace>("WindowMarketplace", canvas);
        market.parentWindow = ed;
        ed.windowMarketplace = market;
        foreach (var (item, price) in new[] { (Game.ItemType.wood, 2f), (Game.ItemType.metal, 4f), (Game.ItemType.fabric, 3f), (Game.ItemType.mushrooms, 1.5f) })
        {
            var row = Make.Fill(Make.Add<UiResourceTrading>("Trade" + Cap(item), market.transform));
            row.resource = item;
            row.change = price;
            Make.Button("Buy" + Cap(item), row.transform, row.Add, "+");
            Make.Button("Sell" + Cap(item), row.transform, row.Minus, "-");
        }
        market.firstSelected = Make.Button("CloseMarketplace", market.transform, () => market.Close());
    }

    // A building prefab: its script (the type's subclass where there is one), trigger, dialogue, spots.
    static Buildable Building(string row)
    {
        var f = row.Split(' ');
        var type = Enum.Parse<Buildable.Type>(f[0]);
        var go = Engine.Prefab("building_" + f[0] + "_title");
        Trigger(go, "Building");
        if (type == Buildable.Type.crystals) go.AddComponent<AudioSource>();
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
        Make.Fill(b);
        b.type = type;
        b.role = Enum.Parse<Buildable.Role>(f[1]);
        b.cost = Parse<Game.ItemType>(f[2]);
        b.recyclingValue = b.cost.Where((_, i) => i % 2 == 0).ToList();
        b.experienceBonus = int.Parse(f[3]);
        b.maxPerCamp = int.Parse(f[4]);
        b.requiredSkills = Parse<Game.SkillID>(f[5]);
        b.requiredBuildings = Parse<Buildable.Type>(f[6]);
        b.collidersToDisable = new Collider[0];
        int spots = int.Parse(f[7]);
        for (int i = 0; i < spots; i++)
        {
            float x = i - (spots - 1) / 2f;
            b.spots.Add(new Buildable.Spot { transform = Make.Obj("Spot" + i, go.transform, new Vector3(x, 0.5f, 0)).transform, spawn = Make.Obj("Spawn" + i, go.transform, new Vector3(x, 0, 1.8f)).transform });
        }
        if (b is Campfire fire)
        {
            fire.torch = Make.Fill(Make.Add<Torch>("Torch", go.transform));
            fire.woodRequired = new List<Game.ItemType> { Game.ItemType.wood };
        }
        if (type == Buildable.Type.ferrisWheel)
        {
            var wheel = Make.Fill(go.AddComponent<FerrisWheel>());
            wheel.hooks = new[] { Make.Obj("Hook0", wheel.wheel.transform), Make.Obj("Hook1", wheel.wheel.transform) };
        }
        return b;
    }

    // A 2 m trigger box to be reached in, and the object's dialogue.
    static void Trigger(GameObject go, string dialogue)
    {
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2, 2, 2);
        box.center = Vector3.up;
        go.AddComponent<Interactable>().dialogue = Make.Dialogue(dialogue);
    }

    // "wood*2,fabric" -> [wood, wood, fabric]; "-" -> empty.
    static List<T> Parse<T>(string s) where T : struct, Enum
    {
        if (s == "-") return new List<T>();
        return s.Split(',').Select(p => p.Split('*')).SelectMany(p => Enumerable.Repeat(Enum.Parse<T>(p[0]), p.Length > 1 ? int.Parse(p[1]) : 1)).ToList();
    }

    static string Cap(object o) { var s = o.ToString(); return char.ToUpper(s[0]) + s.Substring(1); }
}
