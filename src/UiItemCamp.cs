using UnityEngine;
using UnityEngine.UI;

// One discovered camp in the notebook map list, with the map pin of the same camp.
public class UiItemCamp: MonoBehaviour{
  public GameState.CampState campData;
  public UiPinCamp mapPin;
  public Button button;
  public Text title;

  public void Draw(){
    // Same slug as Camp.GetName, e.g. "camp_turtleRock".
    title.text = Game.Instance.Translate($"camp_{campData.id}");
  }
}
