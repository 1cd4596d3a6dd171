/*
 * Drives the menu scene through host commands from HostTest: boot, wait and click, then read back
 * scene names, window types and text fields. The slot tests first make a save with NewGame and
 * then boot again, so the menu redraws its slot buttons from the files in the temporary data
 * folder. The settings test checks that closing the window writes the value both to PlayerPrefs
 * and to prefs.json.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Launch, save slots, quit and the settings window, through the host's menu scene.
public class MenuTests : HostTest
{
    [Fact]
    public void Launch_PlaysTheIntroForItsClipThenOpensTheMenu()
    {
        Boot();
        // At 3 s the intro scene is still active and at 4.5 s the menu is up, so the intro ends
        // between the two.
        Do("wait 3");
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Do("wait 1.5");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.IsType<WindowMenu>(Game.activeWindow);
    }

    [Fact]
    public void NewSlot_WritesItsFileAndLoadsTheIsland_ThenLoadsBackWithItsPlayTime()
    {
        // NewGame clicks the first slot, which writes slot1.save into the data folder and loads
        // the Game scene.
        NewGame();
        Assert.True(File.Exists(Path.Combine(data, "slot1.save")));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Game.state.inventory.Add(Game.ItemType.wood);
        // 90000 seconds of playtime is 25 hours, which the slot shows as 25h00 before the save
        // date.
        Game.state.playtime = 90000;
        Game.state.Save("slot1");

        // Booting again reloads the menu, which reads the slot files to label its buttons.
        Boot();
        Do("wait 5", "click Play");
        Assert.Equal("Load", GameObject.Find("Slot1").GetComponent<UiSaveSlot>().buttonTextfield.text);
        Assert.Matches(@"^25h00 - \d\d/\d\d/\d{4} \d\d:\d\d$", GameObject.Find("Slot1").GetComponent<UiSaveSlot>().timeStampTextfield.text);
        // Slot 2 has no file, so its button offers a new game.
        Assert.Equal("New game", GameObject.Find("Slot2").GetComponent<UiSaveSlot>().buttonTextfield.text);
        Do("click Slot1", "wait 3");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Contains(Game.ItemType.wood, Game.state.inventory);
    }

    [Fact]
    public void SavedSlotOnTheMineMap_LoadsTheMine()
    {
        NewGame();
        // The saved map decides which scene opens when the slot is loaded.
        Game.state.map = Game.Map.mine;
        Game.state.Save("slot1");
        Boot();
        Do("wait 5", "click Play", "click Slot1", "wait 3");
        Assert.Equal("Mine", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NewSlotInADemoConventionBuild_AsksForTheLanguageFirst()
    {
        // In a demo convention build, a new slot opens the language window first, and choosing
        // French sets the language and loads the island.
        Boot(demo: true, convention: true);
        Do("wait 5", "click Play", "click Slot1", "wait 1");
        Assert.IsType<WindowLanguages>(Game.activeWindow);
        Do("click LanguageFR", "wait 3");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(Settings.Languages.FR, Host.settings.language);
    }

    [Fact]
    public void DeleteSlot_AsksFirst_NoKeepsTheFile_YesRemovesItAndRedraws()
    {
        NewGame();
        Boot();
        // Delete1 opens a confirm window: No keeps the file, while Yes deletes it and, after a
        // short wait, redraws the slot as a new game.
        Do("wait 5", "click Play", "click Delete1");
        Assert.Equal("WindowConfirmDelete", Game.activeWindow.name);
        Do("click No");
        Assert.True(File.Exists(Path.Combine(data, "slot1.save")));
        Do("click Delete1", "click Yes", "wait 0.1");
        Assert.False(File.Exists(Path.Combine(data, "slot1.save")));
        Assert.Equal("New game", GameObject.Find("Slot1").GetComponent<UiSaveSlot>().buttonTextfield.text);
    }

    [Fact]
    public void Quit_EndsTheProgram()
    {
        Boot();
        Do("wait 5", "click Quit");
        // The host records the quit in Host.quit, which the test reads.
        Assert.True(Host.quit);
    }

    [Fact]
    public void SettingsWindow_ShowsTheVersionAndWritesTheSettingsWhenItCloses()
    {
        Boot();
        Do("wait 5", "click Settings");
        Assert.Equal("v" + Application.version, GameObject.Find("WindowSettings").GetComponent<WindowSettings>().version.text);
        // The volume is set directly and then the window is closed, so the write happens on close;
        // 1 is only the fallback, so reading 0.25 proves the value was stored.
        Host.settings.musicVolume = 0.25f;
        Do("click CloseSettings");
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicVolume", 1f));
        Assert.Contains("musicVolume", File.ReadAllText(Path.Combine(data, "prefs.json")));
    }
}
