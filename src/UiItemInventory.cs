using UnityEngine;
using UnityEngine.UI;

// One row of the notebook inventory page, filled by WindowNotebookInventory.
public class UiItemInventory: MonoBehaviour{
  public Button button;
  public Text titleField;
  public Text descriptionField;
  public Image icon;
}
