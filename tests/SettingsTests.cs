/*
 * Drives the settings windows by clicks, slides, toggles and keys. It then checks the mixer, the
 * screen, quality, terrain, depth of field and input bindings, and confirms each choice after Boot
 * restarts. The last three tests call Settings directly. They check the Save and LoadSavedSettings
 * round trip, key binding by Init, and that Apply(true) changes only the volumes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

// Language, audio, graphics and controls windows of the settings, and the Settings rules.
public class SettingsTests : HostTest
{
    private static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    private float Mixer(string name) { Host.settings.audioMixer.GetFloat(name, out float v); return v; }

    /// <summary>
    /// Two wood items read "Bois (2x)" and the lamp caption is in French. After Boot the language
    /// is still FR, and an empty slot reads "Nouvelle partie".
    /// </summary>
    [Fact]
    public void Language_FrenchSwitchesTextsAndDialogues_AndComesBackAtTheNextStart()
    {
        Island(s => s.inventory.AddRange(new[] { Game.ItemType.wood, Game.ItemType.wood }));
        Do("press Menu", "click Settings", "click Languages", "click LanguageFR");
        Assert.Equal(Settings.Languages.FR, Host.settings.language);
        Assert.Equal("WindowSettings", Game.activeWindow.name);
        Do("click CloseSettings", "press NextPage");
        Assert.Equal("Bois (2x)", Game.activeWindow.GetComponentInChildren<UiItemInventory>().titleField.text);
        Do("press UICancel", "walkto ParkLamp1");
        Assert.Contains("[caption ParkLamp1] Une lampe cassée. Appuyez sur E", Out);

        Boot();
        Do("wait 5", "click Play");
        Assert.Equal(Settings.Languages.FR, Host.settings.language);
        Assert.Equal("Nouvelle partie", Find<UiSaveSlot>("Slot2").buttonTextfield.text);
    }

    /// <summary>
    /// Volumes become decibels as 20 × log10(value). So 0.5 gives -6.02, 0.1 gives -20, and, in the
    /// Init test below, 0.01 gives -40.
    /// </summary>
    [Fact]
    public void Audio_SlidersSetTheMixerAtOnce_AndAreKeptAfterARestart()
    {
        Boot();
        Do("wait 5", "click Settings", "click Audio", "slide MusicVolume 0.5", "slide SoundVolume 0.1", "show");
        Assert.Contains("  MusicVolume: 0.5\n  SoundVolume: 0.1", Out);
        Assert.Equal(-6.02f, Mixer("MusicVolume"), 2);
        Assert.Equal(-20f, Mixer("SoundVolume"), 2);
        Do("click CloseAudio", "click CloseSettings");

        Boot();
        Do("wait 5");
        Assert.Equal(0.5f, Host.settings.musicVolume);
        Assert.Equal(-20f, Mixer("SoundVolume"), 2);
        Do("click Settings", "click Audio", "wait 0.1");
        Assert.Equal(0.1f, Find<Slider>("SoundVolume").value);
    }

    /// <summary>
    /// Rows must follow Screen.resolutions in order, and the first row must be selected. Pressing
    /// index 3 gives a 2560-wide screen. Turning terrain quality off sets the ground's heightmap
    /// pixel error to 5, and turning depth of field off deactivates the camera rig's override.
    /// </summary>
    [Fact]
    public void Graphics_ResolutionListAndOptionsApplyAtOnce_AndAreKept()
    {
        Island();
        Do("press Menu", "click Settings", "click Graphics", "wait 0.1", "click Resolution");
        var rows = Game.activeWindow.GetComponentsInChildren<UiResolutionItem>();
        Assert.Equal(Screen.resolutions.Select(r => $"{r.width}x{r.height} ({r.refreshRate}Hz)"), rows.Select(r => r.GetComponent<Text>().text));
        Assert.Equal(rows[0].gameObject, EventSystem.current.currentSelectedGameObject);
        rows[3].GetComponent<Button>().Press();
        Assert.Equal(2560, Screen.width);
        Assert.Equal("WindowGraphics", Game.activeWindow.name);

        Assert.Equal(QualitySettings.names, Find<Dropdown>("ImageQuality").options.Select(o => o.text));
        Do("toggle Windowed on", "slide RenderScale 0.75", "choose ImageQuality 1", "toggle HighQualityTerrain off", "toggle DepthOfField off", "toggle FPSMeter on", "wait 0.1", "show");
        Assert.Contains($"  ResolutionDropdown: 2560x1440 (60Hz)\n  ImageQuality: {QualitySettings.names[1]}\n  RenderScale: 0.75\n  Windowed: on\n  HighQualityTerrain: off", Out);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(5f, GameObject.Find("Ground").GetComponent<Terrain>().heightmapPixelError);
        GameObject.Find("CameraRig").GetComponent<Volume>().profile.TryGet(out DepthOfField dof);
        Assert.False(dof.active);
        Do("click CloseGraphics", "click CloseSettings");

        Boot();
        Do("wait 5");
        var s = Host.settings;
        // resolution stores the row index 3, not the width, and after Boot it still yields 2560.
        Assert.Equal((3, true, 0.75f, 1, false, false, true), (s.resolution, s.windowed, s.renderScale, s.imageQuality, s.highQualityTerrain, s.depthOfField, s.showFPSMeter));
        Assert.Equal(2560, Screen.width);
    }

    /// <summary>
    /// GameObject.Find returns null for inactive objects, so the panel is closed once the next key
    /// arrives. After the rebind, F shows in the binder and in prompts and persists in actionKey.
    /// ResetKeys restores E and deletes the actionKey PlayerPrefs entry.
    /// </summary>
    [Fact]
    public void Controls_RebindTheNextKey_PromptsFollow_KeptAfterRestart_ResetRestoresDefaults()
    {
        Island();
        Do("press Menu", "click Settings", "click Controls", "click KeyAction");
        Assert.True(GameObject.Find("KeyBindingPanel").activeSelf);
        Do("key <Keyboard>/f", "wait 0.1");
        Assert.Null(GameObject.Find("KeyBindingPanel"));
        Assert.Equal("F", Find<UiKeyBinder>("KeyAction").keyText.text);
        Assert.Equal("F", Game.GetKeyName("Action"));
        Do("click CloseControls", "click CloseSettings", "press Menu");

        Island();
        Assert.Equal("<Keyboard>/f", Host.settings.actionKey);
        Do("walkto ParkLamp1");
        Assert.Contains("Press F to fix it", Out);

        Do("press Menu", "click Settings", "click Controls", "click ResetKeys");
        Assert.Equal("E", Game.GetKeyName("Action"));
        Assert.Equal("<Keyboard>/e", Host.settings.actionKey);
        Assert.False(PlayerPrefs.HasKey("actionKey"));
    }

    /// <summary>
    /// Every public field except texts and audioMixer is compared by reflection, so any field given
    /// a value on a is expected back on b.
    /// </summary>
    [Fact]
    public void Settings_SaveAndReloadEveryField()
    {
        Boot();
        var a = ScriptableObject.CreateInstance<Settings>();
        a.upKey = "u"; a.downKey = "d"; a.leftKey = "l"; a.rightKey = "r"; a.jumpKey = "j"; a.actionKey = "a"; a.mapKey = "m"; a.clearKey = "c";
        a.jumpButton = "jb"; a.actionButton = "ab"; a.mapButton = "mb"; a.clearButton = "cb";
        a.musicVolume = 0.3f; a.soundVolume = 0.4f; a.resolution = 2; a.windowed = true; a.renderScale = 0.8f; a.imageQuality = 3;
        a.highQualityTerrain = false; a.depthOfField = false; a.showFPSMeter = true; a.language = Settings.Languages.FR;
        a.Save();
        var b = ScriptableObject.CreateInstance<Settings>();
        b.LoadSavedSettings();
        foreach (var f in typeof(Settings).GetFields().Where(f => f.Name != "texts" && f.Name != "audioMixer"))
            Assert.Equal(f.GetValue(a), f.GetValue(b));
    }

    /// <summary>
    /// Init turns jumpKey into the Jump action's first binding override. Once that override is
    /// removed, Init(true) resets jumpKey and the binding to space. Apply(true) then sets music to
    /// -40 dB and leaves width and quality unchanged despite the new resolution and imageQuality.
    /// </summary>
    [Fact]
    public void Settings_InitAppliesStoredKeys_InitTrueReadsDefaults_ApplyTrueTouchesVolumesOnly()
    {
        Boot();
        Do("wait 5");
        var s = Host.settings;
        var jump = Game.inputs.actions["Jump"];
        s.jumpKey = "<Keyboard>/k";
        s.Init();
        Assert.Equal("<Keyboard>/k", jump.bindings[0].effectivePath);
        jump.RemoveBindingOverride(0);
        s.Init(true);
        Assert.Equal("<Keyboard>/space", s.jumpKey);
        Assert.Equal("<Keyboard>/space", jump.bindings[0].effectivePath);

        int width = Screen.width, quality = QualitySettings.GetQualityLevel();
        s.resolution = 3; s.imageQuality = 0; s.musicVolume = 0.01f;
        s.Apply(true);
        Assert.Equal(-40f, Mixer("MusicVolume"), 2);
        Assert.Equal((width, quality), (Screen.width, QualitySettings.GetQualityLevel()));
    }
}
