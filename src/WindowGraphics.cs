/*
 * Graphics options panel that fills its dropdowns from the engine's quality level names and the
 * screen's supported resolutions, then shows the values held in the shared game settings. Each
 * public handler writes one field of that settings object and calls Apply at once, so a change
 * takes effect as soon as a control reports it. Start must build the option lists before it sets
 * the dropdown values, because those values are indices into the lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowGraphics : Window
{
    public UiDropdown dropdownResolution;
    public Toggle toggleWindowed;
    public Slider imageSlider;
    public Dropdown dropdownImageQuality;
    public Toggle toggleHighQualityTerrain;

    public Toggle depthOfFieldCheckbox;
    public Toggle toggleFPSMeter;

    public Selectable resolutionButton;
    public Selectable fullscreenButton;
    public Selectable qualityDropdown;
    public Selectable fpsMeter;
    public Selectable toggleDOF;
    public Selectable closeButton;

    public Selectable firstSelectedConsole;
    public Selectable lastSelectedConsole;

    private void Awake()
    {
    }

    private void Start()
    {
        var settings = Game.Instance.settings;

        // Only the quality dropdown is cleared here; the resolution entries below are appended to
        // whatever options that dropdown already holds.
        dropdownImageQuality.ClearOptions();

        foreach (string v in QualitySettings.names)
        {
            Dropdown.OptionData data = new Dropdown.OptionData();
            data.text = v;
            dropdownImageQuality.options.Add(data);
        }

        // Adds one entry per supported mode in the order the engine reports them, labelled like
        // 1920x1080 (60Hz); the saved resolution is the index of such an entry.
        foreach (Resolution r in Screen.resolutions)
        {
            UiDropdown.OptionData data = new UiDropdown.OptionData();
            data.text = $"{r.width}x{r.height} ({r.refreshRate}Hz)";
            dropdownResolution.options.Add(data);
        }

        // If the handlers below are wired to these controls' change events, setting these values
        // can call them, writing the same values back and calling Apply again.
        dropdownResolution.value = settings.resolution;
        toggleWindowed.isOn = settings.windowed;
        imageSlider.value = settings.renderScale;
        dropdownImageQuality.value = settings.imageQuality;
        toggleHighQualityTerrain.isOn = settings.highQualityTerrain;
        depthOfFieldCheckbox.isOn = settings.depthOfField;
        toggleFPSMeter.isOn = settings.showFPSMeter;
    }

    /// <summary>
    /// Stores only the index of the chosen entry, not a width and height.
    /// </summary>
    public void SetResolution(int resolutionIndex)
    {
        Settings settings = Game.Instance.settings;
        settings.resolution = resolutionIndex;
        settings.Apply();
    }

    public void ToggleWindowed(bool toggle)
    {
        Settings settings = Game.Instance.settings;
        settings.windowed = toggle;
        settings.Apply();
    }

    public void SetRenderScale(float renderScale)
    {
        Settings settings = Game.Instance.settings;
        // Logs the raw slider value before it is stored.
        Debug.Log(renderScale);
        settings.renderScale = renderScale;
        settings.Apply();
    }

    public void SetImageQuality(int imageQualityIndex)
    {
        Settings settings = Game.Instance.settings;
        settings.imageQuality = imageQualityIndex;
        settings.Apply();
    }

    public void ToggleHighQualityTerrain(bool toggle)
    {
        Settings settings = Game.Instance.settings;
        settings.highQualityTerrain = toggle;
        settings.Apply();
    }

    public void ToggleDepthOfField(bool toggle)
    {
        Settings settings = Game.Instance.settings;
        settings.depthOfField = toggle;
        settings.Apply();
    }

    public void ToggleFPSMeter(bool toggle)
    {
        Settings settings = Game.Instance.settings;
        settings.showFPSMeter = toggle;
        settings.Apply();
    }
}
