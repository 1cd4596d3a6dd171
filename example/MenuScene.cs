// The host's builder of the Menu scene: the Game managers, the main menu, the save slots and their delete
// confirmation, the languages and settings windows, wired as the scene file wires them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
    public static void Build()
    {
        var game = Make.Managers();
        var canvas = Make.Obj("MenuCanvas").transform;

        var menu = Make.Fill(Make.Add<WindowMenu>("WindowMenu", canvas));
        menu.gameState = Host.state;
        menu.fader = game.fader;
        var slots = Make.Window<WindowSaveSlots>("WindowSaveSlots", canvas);
        slots.parentWindow = menu;
        menu.WindowSaveSlots = slots;
        var confirm = Make.Window<Window>("WindowConfirmDelete", canvas);
        confirm.parentWindow = slots;
        confirm.firstSelected = Make.Button("No", confirm.transform, () => confirm.Close("no"));
        Make.Button("Yes", confirm.transform, () => confirm.Close("yes"));
        slots.windowConfirmDelete = confirm;
        var languages = Languages(canvas, slots);
        languages.closeOnSelect = true;
        var settings = Settings(canvas, menu, game);

        menu.continueButton.onClick.AddListener(menu.Play);
        menu.newGameButton.onClick.AddListener(menu.Play);
        menu.quitGameButton.onClick.AddListener(menu.QuitGame);
        menu.firstSelected = Make.Button("Play", menu.transform, menu.Play);
        Make.Button("Settings", menu.transform, settings.Open);
        Make.Button("Quit", menu.transform, menu.QuitGame);
        menu.demo.name = "DemoBadge";

        for (int i = 1; i <= 3; i++)
        {
            string slotName = "slot" + i;
            var slot = Make.Fill(Make.Add<UiSaveSlot>("Slot" + i, slots.transform));
            slot.slotName = slotName;
            slot.WindowLanguages = languages;
            var button = slot.gameObject.AddComponent<Button>();
            button.onClick.AddListener(slot.Click);
            if (i == 1) slots.firstSelected = button;
            var delete = slot.deleteButton.AddComponent<Button>();
            slot.deleteButton.name = "Delete" + i;
            delete.onClick.AddListener(() => slots.ClickDelete(slotName));
        }
        game.menuWindow = menu;
    }

    // One button a language, in the order of Settings.Languages after SLUG.
    public static WindowLanguages Languages(Transform canvas, Window parent)
    {
        var window = Make.Window<WindowLanguages>("WindowLanguages", canvas);
        window.parentWindow = parent;
        var list = window.languages;
        for (int i = 1; i < System.Enum.GetValues(typeof(Settings.Languages)).Length; i++)
        {
            int language = i;
            var name = ((Settings.Languages)i).ToString();
            Make.Button("Language" + name, list.transform, () => window.ChangeLanguage(language), name);
        }
        return window;
    }

    public static WindowSettings Settings(Transform canvas, Window parent, Game game)
    {
        var window = Make.Window<WindowSettings>("WindowSettings", canvas);
        window.parentWindow = parent;
        ((Button)window.closeButton).onClick.AddListener(() => window.Close());
        window.closeButton.name = "CloseSettings";
        window.firstSelected = window.closeButton;
        return window;
    }
}
