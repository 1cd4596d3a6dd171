/*
 * Notebook cover page that plays a page-turn sound on focus and refreshes two indicators: the
 * unspent skill point badge and a warning shown when inventory weight exceeds the player's
 * maximum.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WindowNotebookCover : Window
{
    public Text warningWeight;
    public Text skillpointsNotificationText;
    public Button wishlistButton;

    public override void OnFocus()
    {
        Game.Instance.soundManager.Play("PageTurn", 0f, 1f);
        Draw();
    }

    public async void OpenMenu()
    {
        // Saves to the current slot before fading and loading the Menu scene, because a
        // non-additive scene load destroys the running game objects.
        Game.Instance.state.Save(Game.Instance.state.slotName);
        await Game.Instance.FadeOut();
        SceneManager.LoadScene("Menu");
    }

    public void Draw()
    {
        GameState gameState = Game.Instance.state;
        skillpointsNotificationText.text = gameState.skillPoints.ToString();
        // The count's parent object is the badge, shown only when at least one point is unspent.
        skillpointsNotificationText.transform.parent.gameObject.SetActive(gameState.skillPoints > 0);

        warningWeight.gameObject.SetActive(Game.Instance.GetInventoryWeight() > Game.Instance.player.maxWeight);
    }

    public void WishlistTheGame()
    {
        Demo.Wishlist();
    }
}
