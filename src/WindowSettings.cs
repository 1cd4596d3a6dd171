/*
 * Settings hub window that shows the application version when focused, saves the settings when
 * closed, and can change and apply the language directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowSettings : Window
{
    public Text version;

    public Selectable graphicsButton;
    public Selectable audioButton;
    public Selectable controlsButton;
    public Selectable creditsButton;
    public Selectable closeButton;

    private void Awake()
    {
    }

    public override void OnFocus()
    {
        string branch = "";
        version.text = "v" + Application.version + branch;
    }

    public override void OnClose()
    {
        // Settings changed in sub-windows are written to storage only when this window closes.
        Game.Instance.settings.Save();
    }

    public void ChangeLanguage(int language)
    {
        Game.Instance.settings.language = (Settings.Languages)language;
        Game.Instance.settings.Apply();
    }
}
