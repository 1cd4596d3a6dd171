/*
 * Controls the demo build's boundaries and ending. In demo builds, Start shows the blocking walls,
 * the drawbridge grid, the canvas and Robin. End is called when the player reaches the end of the
 * demo. It moves and freezes the player, opens the end window and dismisses any ongoing
 * interaction. Wishlist opens the game's store page in the browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class Demo : MonoBehaviour
{
	public GameObject walls;
	public GameObject canvas;

	public GameObject progressBar;
	public Image progressBarFill;
	public float duration;

	public GameObject endScreen;
	public Button goToMenuButton;

	public BookGemOfBlackTower bookGemOfBlackTower;
	public WindowEndDemo windowEndDemo;
	public Transform endPlayerPosition;

    public GameObject drawbridgeGrid;
    public GameObject drawbridgeSign;
    public GameObject robin;

	void Start()
	{
		canvas.SetActive(Game.Instance.flavour.demo);
        walls.SetActive(Game.Instance.flavour.demo);
        drawbridgeGrid.SetActive(Game.Instance.flavour.demo);
        // The drawbridge sign is hidden in every build, not only the demo.
        drawbridgeSign.SetActive(false);
        robin.SetActive(Game.Instance.flavour.demo);
	}

	public void End()
	{
        Debug.Log("Demo ended");
        Player player = Game.Instance.player;
        player.transform.position = endPlayerPosition.position;
        player.transform.rotation = endPlayerPosition.rotation;
		// Both the player and its controller are frozen so that input cannot move the player after
		// the teleport.
		Game.Instance.player.freeze = true;
        Game.Instance.player.controller.freeze = true;

        windowEndDemo.Open();

        // A dialogue or interaction in progress is dismissed so that it does not stay open over
        // the end window.
        if (player.interactor != null) player.interactor.InteractionDismiss();
	}

	public static void Wishlist(){
		Application.OpenURL("https://store.steampowered.com/app/1549550/Haven_Park/");
	}
}
