// The host's builder of the Menu scene: the Game managers, the main menu, the save slots and their delete
// confirmation, the languages and settings windows, wired as the scene file wires them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
    /// <summary>
    /// Builds the scene in dependency order: the managers and canvas first, because every window is
    /// parented to the canvas and the menu takes the managers' fader, then the windows, and only
    /// then the buttons whose handlers call into those windows.
    /// </summary>
    public static void Build()
    {
        var game = Make.Managers();
        var canvas = Make.Obj("MenuCanvas").transform;

        var menu = Make.Fill(Make.Add<WindowMenu>("WindowMenu", canvas));
        menu.gameState = Host.state;
        menu.fader = game.fader;
        // The link runs both ways: the save slots name the menu as their parent window, and the
        // menu keeps the slots in its WindowSaveSlots field.
        var slots = Make.Window<WindowSaveSlots>("WindowSaveSlots", canvas);
        slots.parentWindow = menu;
        menu.WindowSaveSlots = slots;
        // A plain Window serves as the delete confirmation, child of the save slots; its two
        // buttons close it with the strings "no" and "yes", and "No" gets the first focus.
        var confirm = Make.Window<Window>("WindowConfirmDelete", canvas);
        confirm.parentWindow = slots;
        confirm.firstSelected = Make.Button("No", confirm.transform, () => confirm.Close("no"));
        Make.Button("Yes", confirm.transform, () => confirm.Close("yes"));
        slots.windowConfirmDelete = confirm;
        // This languages window hangs under the save slots; Settings builds a second, separate one
        // under the settings hub, so each one's parent window differs.
        var languages = Languages(canvas, slots);
        languages.closeOnSelect = true;
        var settings = Settings(canvas, menu, game);

        // Continue and New Game both call Play, so both lead into the same handler.
        menu.continueButton.onClick.AddListener(menu.Play);
        menu.newGameButton.onClick.AddListener(menu.Play);
        menu.quitGameButton.onClick.AddListener(menu.QuitGame);
        // The extra Play, Settings and Quit buttons reuse the same handlers, and Play takes the
        // first focus.
        menu.firstSelected = Make.Button("Play", menu.transform, menu.Play);
        Make.Button("Settings", menu.transform, settings.Open);
        Make.Button("Quit", menu.transform, menu.QuitGame);
        menu.demo.name = "DemoBadge";

        // Makes three slots, with objects named Slot1 to Slot3 and save names slot1 to slot3.
        for (int i = 1; i <= 3; i++)
        {
            // Declared inside the loop body, so each delete lambda captures its own copy; the
            // Delete2 button calls ClickDelete("slot2").
            string slotName = "slot" + i;
            var slot = Make.Fill(Make.Add<UiSaveSlot>("Slot" + i, slots.transform));
            slot.slotName = slotName;
            slot.WindowLanguages = languages;
            var button = slot.gameObject.AddComponent<Button>();
            button.onClick.AddListener(slot.Click);
            // Only the first slot's button becomes the window's first selection.
            if (i == 1) slots.firstSelected = button;
            var delete = slot.deleteButton.AddComponent<Button>();
            slot.deleteButton.name = "Delete" + i;
            delete.onClick.AddListener(() => slots.ClickDelete(slotName));
        }
        // The managers get the menu only after every link above is set.
        game.menuWindow = menu;
    }

    // One button a language, in the order of Settings.Languages after SLUG.
    public static WindowLanguages Languages(Transform canvas, Window parent)
    {
        var window = Make.Window<WindowLanguages>("WindowLanguages", canvas);
        window.parentWindow = parent;
        var list = window.languages;
        // Counts the members with GetValues but casts the plain index, so members are taken as
        // numbered 0 upward and value 0 is skipped; with four members, buttons are made for 1, 2
        // and 3.
        for (int i = 1; i < System.Enum.GetValues(typeof(Settings.Languages)).Length; i++)
        {
            // The for loop's i is one shared variable, so the lambda below would see its final
            // value; the copy keeps each button's own language.
            int language = i;
            var name = ((Settings.Languages)i).ToString();
            Make.Button("Language" + name, list.transform, () => window.ChangeLanguage(language), name);
        }
        return window;
    }

    // The settings hub and its pages: languages, audio, graphics (with the resolution list) and controls.
    public static WindowSettings Settings(Transform canvas, Window parent, Game game)
    {
        var window = Make.Window<WindowSettings>("WindowSettings", canvas);
        window.parentWindow = parent;
        ((Button)window.closeButton).onClick.AddListener(() => window.Close());
        window.closeButton.name = "CloseSettings";
        // Focus starts on the close button, which closes only the hub.
        window.firstSelected = window.closeButton;
        // A languages window of its own, opened from the hub's Languages button.
        var languages = Languages(canvas, window);
        languages.closeOnSelect = true;
        Make.Button("Languages", window.transform, languages.Open);

        // Each page is opened by one of the hub's existing selectables, which Page renames and
        // labels.
        var audio = Make.Fill(Page<WindowAudio>("WindowAudio", canvas, window, window.audioButton, "Audio"));
        audio.sliderMusicVolume.name = "MusicVolume";
        audio.sliderMusicVolume.onValueChanged.AddListener(audio.SetMusicVolume);
        audio.sliderSoundVolume.name = "SoundVolume";
        audio.sliderSoundVolume.onValueChanged.AddListener(audio.SetSoundVolume);
        // Back button and focus belong to the audio page, not the hub.
        audio.firstSelected = audio.sliderMusicVolume;
        Make.Button("CloseAudio", audio.transform, () => audio.Close(), "Back");

        Graphics(canvas, window);
        Controls(canvas, window);
        return window;
    }

    // A settings page opened by its button on the hub; made inactive first, as a closed window in the scene.
    private static T Page<T>(string name, Transform canvas, Window parent, Selectable opener, string label) where T : Window
    {
        var go = Make.Obj(name, canvas);
        // Deactivated before AddComponent, so Unity defers the component's Awake until the page is
        // first activated on opening.
        go.SetActive(false);
        var w = go.AddComponent<T>();
        w.parentWindow = parent;
        // The opener's object name and its Label text both become the label, such as "Audio".
        opener.name = label;
        Make.Text("Label", opener.transform, label);
        ((Button)opener).onClick.AddListener(w.Open);
        return w;
    }

    private static void Graphics(Transform canvas, WindowSettings settings)
    {
        var w = Page<WindowGraphics>("WindowGraphics", canvas, settings, settings.graphicsButton, "Graphics");
        w.dropdownResolution = Make.Add<UiDropdown>("ResolutionDropdown", w.transform);
        w.dropdownImageQuality = Make.Add<Dropdown>("ImageQuality", w.transform);
        w.imageSlider = Make.Add<Slider>("RenderScale", w.transform);
        // Render scale runs from 0.5 to 1.5.
        w.imageSlider.minValue = 0.5f;
        w.imageSlider.maxValue = 1.5f;
        // One toggle fills two fields, as do depth of field, the FPS meter and the quality
        // dropdown below, so every alias holds the same control.
        w.fullscreenButton = w.toggleWindowed = Make.Add<Toggle>("Windowed", w.transform);
        w.toggleHighQualityTerrain = Make.Add<Toggle>("HighQualityTerrain", w.transform);
        w.toggleDOF = w.depthOfFieldCheckbox = Make.Add<Toggle>("DepthOfField", w.transform);
        w.fpsMeter = w.toggleFPSMeter = Make.Add<Toggle>("FPSMeter", w.transform);
        w.qualityDropdown = w.dropdownImageQuality;
        w.dropdownResolution.onValueChanged.AddListener(w.SetResolution);
        w.toggleWindowed.onValueChanged.AddListener(w.ToggleWindowed);
        w.imageSlider.onValueChanged.AddListener(w.SetRenderScale);
        w.dropdownImageQuality.onValueChanged.AddListener(w.SetImageQuality);
        w.toggleHighQualityTerrain.onValueChanged.AddListener(w.ToggleHighQualityTerrain);
        w.depthOfFieldCheckbox.onValueChanged.AddListener(w.ToggleDepthOfField);
        w.toggleFPSMeter.onValueChanged.AddListener(w.ToggleFPSMeter);
        // The Back button also serves as the console's last selection.
        w.lastSelectedConsole = w.closeButton = Make.Button("CloseGraphics", w.transform, () => w.Close(), "Back");

        // The resolution list is another inactive window, child of the graphics page, sharing its
        // resolution dropdown.
        var list = Make.Obj("WindowResolution", canvas);
        list.SetActive(false);
        var resolution = list.AddComponent<WindowResolution>();
        resolution.parentWindow = w;
        resolution.uiDropdown = w.dropdownResolution;
        resolution.windowGraphics = w;
        // The row template gets its Button and Text here, and the list keeps the template's
        // GameObject.
        var row = Make.Prefab<UiResolutionItem>("UiResolutionItem");
        row.gameObject.AddComponent<Button>();
        row.gameObject.AddComponent<Text>();
        resolution.UiResolutionItemPrefab = row.gameObject;
        Make.Fill(resolution);
        // The Resolution button opens the list and is the first focus for both plain and console
        // selection.
        w.firstSelected = w.firstSelectedConsole = w.resolutionButton = Make.Button("Resolution", w.transform, resolution.Open);
    }

    // One key binder a rebindable key: action, keyboard binding index, pad binding index (WindowControls' indices).
    private static void Controls(Transform canvas, WindowSettings settings)
    {
        var w = Make.Fill(Page<WindowControls>("WindowControls", canvas, settings, settings.controlsButton, "Controls"));
        w.keyBindingPanel.name = "KeyBindingPanel";
        Make.Text("Label", w.keyBindingPanel.transform, "Press a key");
        // The panel is named and labelled first, then hidden.
        w.keyBindingPanel.SetActive(false);
        w.resetKey.name = "ResetKeys";
        ((Button)w.resetKey).onClick.AddListener(w.ResetKeys);
        Make.Text("Label", w.resetKey.transform, "Reset");
        w.closeKey.name = "CloseControls";
        ((Button)w.closeKey).onClick.AddListener(() => w.Close());
        Make.Text("Label", w.closeKey.transform, "Back");
        w.firstSelected = w.closeKey;
        // Each tuple holds a label, an action, a keyboard binding index and a pad binding index;
        // the four Move directions take keyboard indices 1 to 4 and share pad index 5.
        var keys = new (string, string, int, int)[] { ("Up", "Move", 1, 5), ("Down", "Move", 2, 5), ("Left", "Move", 3, 5), ("Right", "Move", 4, 5), ("Jump", "Jump", 0, 1), ("Action", "Action", 0, 3), ("Map", "Map", 0, 1), ("Clear", "Clear", 0, 1) };
        foreach (var (label, action, key, pad) in keys)
        {
            // Binders are named from the label, as KeyUp or KeyJump.
            var binder = Make.Fill(Make.Add<UiKeyBinder>("Key" + label, w.transform));
            binder.keyText.name = "Label";
            binder.actionName = action;
            binder.keyBindingIndex = key;
            binder.buttonBindingIndex = pad;
            binder.windowControls = w;
            // Each binder gets a Button whose click calls the binder's own OnClick.
            binder.gameObject.AddComponent<Button>().onClick.AddListener(binder.OnClick);
        }
    }
}
