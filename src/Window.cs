using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;

/**
 * Toolkit to display a modal on screen.
 * Handles tabbing, default button selection and opening like a stack.
 */
public class Window: MonoBehaviour{
  public Window parentWindow;
  public Selectable firstSelected;
  public Selectable lastSelected;
  public Window previousWindow;
  public Window nextWindow;
  public bool open;
  public bool focus;
  private string output;

  /**
   * Opening a window blurs the parent.
   * And handles focus privilege.
  */
  public void Open(){
    // Opening twice is ignored so the parent is not blurred again.
    if(open){
      return;
    }
    open = true;
    if(parentWindow != null){
      parentWindow.Blur();
    }
    gameObject.SetActive(true);
    OnOpen();
    Focus();
  }

  void Update(){
    // Restores selection whenever it is lost while focused, such as after a mouse click on empty
    // space, so pads can still navigate.
    if(
      EventSystem.current.currentSelectedGameObject == null
      && focus == true
      && firstSelected
    ){
      firstSelected.Select();
    }
  }

  /// <summary>
  /// Resolves with the string passed to Close once the window closes.
  /// </summary>
  public async UniTask<string> OpenAsync(){
    Open();
    await UniTask.WaitUntil(() => open == false);
    return output;
  }

  /**
   * Focus from child to parent.
   * ie: Retreive focus from a child window.
   */
  public void Focus(){
    focus = true;
    Game.Instance.activeWindow = this;
    if(firstSelected){
      firstSelected.Select();
    }
    OnFocus();
  }

  /**
   * Let child taking focus from parent.
   */
  public void Blur(){
    focus = false;
    // Clears the global active window even when this one was not active, so Focus must run after
    // Blur.
    Game.Instance.activeWindow = null;
    EventSystem.current.SetSelectedGameObject(null);
    OnBlur();
  }

  /**
   * Closing restore focus to parent.
   */
  public void Close(string m = null){
    // Output is set before open goes false, so OpenAsync sees it when it resumes.
    output = m;
    open = false;
    OnClose();
    gameObject.SetActive(false);
    // Blur runs before the parent's Focus so the parent ends up active and selected.
    Blur();
    if(parentWindow != null){
      parentWindow.Focus();
    }
  }
  /**
   * Useful to loop selection when reaching top and bottom.
   */
  public void MakeNavigation(List<Button> buttons){
    for(int i = 0; i < buttons.Count; i += 1){
      Button currentButton = buttons[i];
      Navigation navigation = currentButton.navigation;
      if(i  == 0){ // Top menu
        // With one button it links up to itself and gets no down link.
        navigation.selectOnUp = buttons[buttons.Count - 1]; // Link to bottom menu
        if(buttons.Count > 1){
          navigation.selectOnDown = buttons[i + 1];
        }
        // The first button is selected at once and becomes firstSelected for later refocus.
        currentButton.Select(); // Select current button
        firstSelected = currentButton; // Select this button
      }else if(i == buttons.Count - 1){ // Last button
        navigation.selectOnUp = buttons[i - 1];
        navigation.selectOnDown = buttons[0]; // Link to top menu
      }else{
        navigation.selectOnUp = buttons[i - 1];
        navigation.selectOnDown = buttons[i + 1];
      }
      currentButton.navigation = navigation;
    }
  }
  public virtual void Init(){}
  public virtual void OnOpen(){}
  public virtual void OnFocus(){}
  public virtual void OnBlur(){}
  public virtual void OnClose(){}
}
