/*
 * Holds the player's settings as one value-type record: the keyboard keys and controller buttons
 * bound to each action, then audio volumes, display and rendering-quality options, an FPS meter
 * toggle and the chosen language.
 */
using Garleria;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Serializable lets Unity store and show these public fields, including in the inspector.
/// </summary>
[System.Serializable]
public struct SettingsStruct
{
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

    /// <summary>
    /// Header attributes only label groups in the Unity inspector and do not change stored values.
    /// </summary>
    [Header("System")]
    public float musicVolume;
    public float soundVolume;
    public int resolution;
    public bool windowed;
    public float renderScale;
    public int imageQuality;
    public bool highQualityTerrain;
    public bool depthOfField;
    public bool showFPSMeter;
    public Settings.Languages language;
}
