/*
 * Ends a demo run: opening deletes the current save slot and starts a 150-second real-time timer
 * back to the menu, while the window offers continuing, going to the menu or wishlisting outside
 * convention builds. Closing unfreezes the player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.IO;
using System.Collections.Generic;

public class WindowEndDemo: Window{
  public Button wishlistButton;

  public override void OnOpen(){
    DeleteSaveSlot(Game.Instance.state.slotName);
    StartCoroutine(AutoGoToMenu());
  }

  System.Collections.IEnumerator AutoGoToMenu(){
    // A real-time wait keeps counting even when the time scale is zero.
    yield return new WaitForSecondsRealtime(150);
    GoToMenu();
  }

  public override void OnFocus(){
    wishlistButton.gameObject.SetActive(!Game.Instance.flavour.convention);
  }

  public override void OnClose(){
    Resume();
  }

  public void GoToMenu(){
    SceneManager.LoadScene("Menu");
  }

  public void WishlistTheGame(){
    Demo.Wishlist();
  }

  public void Continue(){
    Close();
    Resume();
  }

  public void Resume(){
    Game.Instance.player.freeze = false;
    Game.Instance.player.controller.freeze = false;
  }

  public async UniTask DeleteSaveSlot(string slotName){
    // File.Delete does not throw when the file itself is missing.
    File.Delete(Game.Instance.state.GetSaveSlotPath(slotName));
    Debug.Log("Deleted slot '" + slotName + "'");
  }
}
