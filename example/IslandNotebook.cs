// The notebook's pages on the island (inventory, map, quests, skills) with their viewers, small modal windows
// and row prefabs, chained after the cover; and the park's broken lamps that the quest page counts.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class IslandScene
{
    static partial void Notebook(Game game, Transform canvas)
    {
        var pages = new Window[] { game.menuWindow, Inventory(canvas), Map(canvas, false), Quests(canvas), Skills(canvas) };
        for (int i = 1; i < pages.Length; i++) Chain(pages[i - 1], pages[i]);
        game.mapWindow = pages[2];
        for (int i = 1; i <= 4; i++) Lamp("ParkLamp" + i, new Vector3(-34 - 6 * i, 0, -15));
    }

    public static void Chain(Window previous, Window next)
    {
        previous.nextWindow = next;
        next.previousWindow = previous;
    }

    // A window made inactive first, so its Awake runs when it first opens, as for a closed window in a scene.
    public static T Page<T>(string name, Transform canvas, Window parent = null) where T : Window
    {
        var go = Make.Obj(name, canvas);
        go.SetActive(false);
        var w = Make.Fill(go.AddComponent<T>());
        w.parentWindow = parent;
        return w;
    }

    // A prefab field gets the row prefab in place of the placeholder child Fill gave it.
    static void Swap(ref GameObject field, Component prefab)
    {
        Object.DestroyImmediate(field);
        field = prefab.gameObject;
    }

    // A small window over a page: its message, then Yes/No (answers "yes"/"no") or a single Ok.
    static Window Modal(string name, Window parent, string message, UnityAction yes = null, bool ask = false)
    {
        var w = Page<Window>(name, parent.transform.parent, parent);
        string key = name.Substring("Window".Length);
        Make.Text("Message", w.transform, message);
        if (!ask && yes == null)
        {
            w.firstSelected = Make.Button(key + "Ok", w.transform, () => w.Close(), "Ok");
            return w;
        }
        w.firstSelected = Make.Button(key + "No", w.transform, () => w.Close("no"), "No");
        var b = Make.Button(key + "Yes", w.transform, () => w.Close("yes"), "Yes");
        if (yes != null) b.onClick.AddListener(yes);
        return w;
    }

    static Button Back(Window w, string name)
    {
        return Make.Button(name, w.transform, () => w.Close(), "Back");
    }

    static WindowNotebookInventory Inventory(Transform canvas)
    {
        var page = Page<WindowNotebookInventory>("WindowNotebookInventory", canvas);
        page.gameState = Host.state;
        page.itemsOrder = new List<Game.ItemType> { Game.ItemType.coin, Game.ItemType.wood, Game.ItemType.metal, Game.ItemType.fabric, Game.ItemType.rope, Game.ItemType.mushrooms, Game.ItemType.snack, Game.ItemType.firefly, Game.ItemType.nicePebble };
        var row = Make.Prefab<UiItemInventory>("UiItemInventory");
        row.button.name = "ItemRow";
        Swap(ref page.uiItemInventory, row);
        var viewer = Page<WindowInventoryViewer>("WindowInventoryViewer", canvas, page);
        viewer.firstSelected = Make.Button("RemoveItem", viewer.transform, viewer.Click, "Remove");
        Back(viewer, "CloseItem");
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
        Make.Text("Label", page.noCampInMine.transform, "No camp down in the mine.");
        page.exitMineButton.name = "ExitMine";
        Make.Text("Label", page.exitMineButton.transform, "Exit the mine");
        ((Button)page.exitMineButton).onClick.AddListener(page.ExitMine);
        page.flintHead.transform.SetParent(page.mapPage.transform, false);
        page.mapPins = new List<UiPinCamp>();
        if (mine) return page;
        Make.Fill(Make.Add<UiPinCamp>("PinHome", page.mapPage.transform)).home = true;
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
        Make.Set(row, "checkmark", Make.Fill(Make.Add<UiCheckmark>("Checkmark", row.transform)));
        Swap(ref page.UiSkill, row);
        page.skillPointsHint.text = "Level up to earn skill points.";
        page.deactivableSkills = new List<Game.SkillID> { Game.SkillID.athletism, Game.SkillID.exploration };
        page.windowConfirm = Modal("WindowSkillConfirm", page, "Learn this skill?", null, true);
        page.windowTooExpensive = Modal("WindowTooExpensive", page, "Not enough skill points.");
        page.windowNotAvailable = Modal("WindowNotAvailable", page, "Not available in the demo.");
        var viewer = Page<WindowSkillViewer>("WindowSkillViewer", canvas, page);
        viewer.toggle.name = "SkillActive";
        viewer.toggle.onValueChanged.AddListener(viewer.Toggle);
        viewer.firstSelected = Back(viewer, "CloseSkill");
        page.windowToggleActivation = viewer;
        return page;
    }

    // A broken park lamp: repaired with a piece of metal, its light then shows.
    static void Lamp(string name, Vector3 position)
    {
        var go = Make.Obj(name, null, position);
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1.2f;
        go.AddComponent<Interactable>().dialogue = Make.Dialogue("Lamp");
        var lamp = go.AddComponent<Repairable>();
        lamp.content = new List<Game.ItemType> { Game.ItemType.metal };
        lamp.repairedObject = Make.Add<Light>("LampLight", go.transform).gameObject;
    }
}
