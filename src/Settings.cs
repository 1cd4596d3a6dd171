using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/SettingsScriptableObject", order = 1)]
[System.Serializable]
public class Settings : ScriptableObject
{
    // SLUG is the slug column of the texts; the other names are the dialogue language marks, in
    // the order of the language buttons.
    public enum Languages
    {
        SLUG,
        EN,
        FR,
    }

    public Dictionary<Languages, List<string>> texts = new Dictionary<Languages, List<string>>();
    public AudioMixer audioMixer;

    [Header("Input")]
    public string upKey;
    public string downKey;
    public string leftKey;
    public string rightKey;
    public string jumpKey;
    public string actionKey;
    public string mapKey;
    public string clearKey;
    public string jumpButton;
    public string actionButton;
    public string mapButton;
    public string clearButton;

    [Header("System")]
    public float musicVolume = 1f;
    public float soundVolume = 1f;
    public int resolution;
    public bool windowed;
    public float renderScale = 1f;
    public int imageQuality;
    public bool highQualityTerrain = true;
    public bool depthOfField = true;
    public bool showFPSMeter;
    public Languages language = Languages.EN;

    // One list per column of the Texts table, keyed by the header name, e.g. "SLUG,EN,FR"; row i
    // of every list is the same slug. Columns whose header names no language are skipped.
    public void InitTexts()
    {
        texts = new Dictionary<Languages, List<string>>();
        List<List<string>> rows = CSVReader.Parse(Resources.Load<TextAsset>("Texts").text);
        List<string> header = rows[0];

        for (int column = 0; column < header.Count; column++)
        {
            string columnName = header[column].Trim().Trim('\uFEFF');
            if (!Enum.IsDefined(typeof(Languages), columnName))
            {
                continue;
            }

            List<string> list = new List<string>();
            for (int row = 1; row < rows.Count; row++)
            {
                // Short rows read as empty texts so every list keeps the same length.
                list.Add(column < rows[row].Count ? rows[row][column] : "");
            }
            texts[(Languages)Enum.Parse(typeof(Languages), columnName)] = list;
        }
    }

    // Each value is stored under its field name; a missing key keeps the current value.
    public void LoadSavedSettings()
    {
        upKey = PlayerPrefs.GetString("upKey", upKey);
        downKey = PlayerPrefs.GetString("downKey", downKey);
        leftKey = PlayerPrefs.GetString("leftKey", leftKey);
        rightKey = PlayerPrefs.GetString("rightKey", rightKey);
        jumpKey = PlayerPrefs.GetString("jumpKey", jumpKey);
        actionKey = PlayerPrefs.GetString("actionKey", actionKey);
        mapKey = PlayerPrefs.GetString("mapKey", mapKey);
        clearKey = PlayerPrefs.GetString("clearKey", clearKey);
        jumpButton = PlayerPrefs.GetString("jumpButton", jumpButton);
        actionButton = PlayerPrefs.GetString("actionButton", actionButton);
        mapButton = PlayerPrefs.GetString("mapButton", mapButton);
        clearButton = PlayerPrefs.GetString("clearButton", clearButton);

        musicVolume = PlayerPrefs.GetFloat("musicVolume", musicVolume);
        soundVolume = PlayerPrefs.GetFloat("soundVolume", soundVolume);
        resolution = PlayerPrefs.GetInt("resolution", resolution);
        windowed = PlayerPrefs.GetInt("windowed", windowed ? 1 : 0) == 1;
        renderScale = PlayerPrefs.GetFloat("renderScale", renderScale);
        imageQuality = PlayerPrefs.GetInt("imageQuality", imageQuality);
        highQualityTerrain = PlayerPrefs.GetInt("highQualityTerrain", highQualityTerrain ? 1 : 0) == 1;
        depthOfField = PlayerPrefs.GetInt("depthOfField", depthOfField ? 1 : 0) == 1;
        showFPSMeter = PlayerPrefs.GetInt("showFPSMeter", showFPSMeter ? 1 : 0) == 1;
        language = (Languages)PlayerPrefs.GetInt("language", (int)language);
    }

    // Stored key paths become binding overrides. With reset, after WindowControls.ResetKeys has
    // removed the overrides, the default paths are read back into the fields instead. The binding
    // indices are the ones WindowControls uses.
    public void Init(bool reset = false)
    {
        PlayerInput inputs = Game.Instance.inputs;
        upKey = InitBinding(inputs.actions["Move"], 1, upKey, reset);
        downKey = InitBinding(inputs.actions["Move"], 2, downKey, reset);
        leftKey = InitBinding(inputs.actions["Move"], 3, leftKey, reset);
        rightKey = InitBinding(inputs.actions["Move"], 4, rightKey, reset);
        jumpKey = InitBinding(inputs.actions["Jump"], 0, jumpKey, reset);
        actionKey = InitBinding(inputs.actions["Action"], 0, actionKey, reset);
        mapKey = InitBinding(inputs.actions["Map"], 0, mapKey, reset);
        clearKey = InitBinding(inputs.actions["Clear"], 0, clearKey, reset);
        jumpButton = InitBinding(inputs.actions["Jump"], 1, jumpButton, reset);
        actionButton = InitBinding(inputs.actions["Action"], 3, actionButton, reset);
        mapButton = InitBinding(inputs.actions["Map"], 1, mapButton, reset);
        clearButton = InitBinding(inputs.actions["Clear"], 1, clearButton, reset);
        Apply();
    }

    private string InitBinding(InputAction action, int bindingIndex, string path, bool reset)
    {
        // An empty path means nothing was stored, so the binding keeps its default path.
        if (!reset && !string.IsNullOrEmpty(path))
        {
            InputActionRebindingExtensions.ApplyBindingOverride(action, bindingIndex, path);
            return path;
        }
        return action.bindings[bindingIndex].effectivePath;
    }

    // audioOnly only sets the mixer volumes, for sliders that change on every drag step; a full
    // apply also sets the screen and the quality level. Nothing is stored until Save.
    public void Apply(bool audioOnly = false)
    {
        audioMixer.SetFloat("MusicVolume", ToDecibels(musicVolume));
        audioMixer.SetFloat("SoundVolume", ToDecibels(soundVolume));

        if (audioOnly)
        {
            return;
        }

        // The index points into Screen.resolutions, as the options of WindowGraphics do.
        Resolution[] resolutions = Screen.resolutions;
        if (resolution >= 0 && resolution < resolutions.Length)
        {
            Screen.SetResolution(resolutions[resolution].width, resolutions[resolution].height, !windowed);
        }
        QualitySettings.SetQualityLevel(imageQuality);
    }

    // Slider values 0..1 become mixer decibels, e.g. 1 gives 0 dB, 0.5 about -6 dB and 0 gives
    // -80 dB.
    private float ToDecibels(float volume)
    {
        return Mathf.Log10(Mathf.Max(volume, 0.0001f)) * 20f;
    }

    public void Save()
    {
        PlayerPrefs.SetString("upKey", upKey);
        PlayerPrefs.SetString("downKey", downKey);
        PlayerPrefs.SetString("leftKey", leftKey);
        PlayerPrefs.SetString("rightKey", rightKey);
        PlayerPrefs.SetString("jumpKey", jumpKey);
        PlayerPrefs.SetString("actionKey", actionKey);
        PlayerPrefs.SetString("mapKey", mapKey);
        PlayerPrefs.SetString("clearKey", clearKey);
        PlayerPrefs.SetString("jumpButton", jumpButton);
        PlayerPrefs.SetString("actionButton", actionButton);
        PlayerPrefs.SetString("mapButton", mapButton);
        PlayerPrefs.SetString("clearButton", clearButton);

        PlayerPrefs.SetFloat("musicVolume", musicVolume);
        PlayerPrefs.SetFloat("soundVolume", soundVolume);
        PlayerPrefs.SetInt("resolution", resolution);
        PlayerPrefs.SetInt("windowed", windowed ? 1 : 0);
        PlayerPrefs.SetFloat("renderScale", renderScale);
        PlayerPrefs.SetInt("imageQuality", imageQuality);
        PlayerPrefs.SetInt("highQualityTerrain", highQualityTerrain ? 1 : 0);
        PlayerPrefs.SetInt("depthOfField", depthOfField ? 1 : 0);
        PlayerPrefs.SetInt("showFPSMeter", showFPSMeter ? 1 : 0);
        PlayerPrefs.SetInt("language", (int)language);
        PlayerPrefs.Save();
    }
}
