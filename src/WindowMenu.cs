/*
 * Main menu window that resets the scene's game state as it wakes, takes focus on start and shows
 * the demo object only in the demo build. Play opens the save slot list instead of starting a
 * game.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WindowMenu : Window
{
    public GameState gameState;
    public Button continueButton;
    public Button newGameButton;
    public Button quitGameButton;
    public Image fader;
    public GameObject demo;

    public WindowSaveSlots WindowSaveSlots;

    private void Awake()
    {
        gameState.Reset();
    }

    private void Start()
    {
        Focus();
        demo.SetActive(Game.Instance.flavour.demo);
    }

    public void Play()
    {
        Debug.Log("Play Button Pressed");

        WindowSaveSlots.Open();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public override void OnBlur()
    {
        // Calls Open again whenever the base class reports a loss of focus.
        Open();
    }
}
