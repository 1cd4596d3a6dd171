using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// One entry of the workshop list; selecting it, including by gamepad, shows the building's
// details.
public class UiBuilding: MonoBehaviour, ISelectHandler{
  public Image icon;
  public WindowWorkshop windowWorkshop;
  public Buildable building;
  public void OnSelect(BaseEventData eventData){
    windowWorkshop.DrawBuildingDetails(building);
  }
}
