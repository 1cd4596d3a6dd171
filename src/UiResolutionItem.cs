/*
 * Tells WindowResolution to scroll to this item's index i whenever it is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiResolutionItem: MonoBehaviour, ISelectHandler{
  public int i;
  public WindowResolution windowResolution;
  public void OnSelect(BaseEventData eventData){
    windowResolution.SetScroll(i);
  }
}
