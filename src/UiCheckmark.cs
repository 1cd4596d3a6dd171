using UnityEngine;

// Shows a check when checked; when not checked it shows a cross only if showCross is set, and
// nothing otherwise.
public class UiCheckmark: MonoBehaviour{
  public bool showCross;
  public GameObject check;
  public GameObject cross;

  public void Check(bool isChecked){
    check.SetActive(isChecked);
    cross.SetActive(!isChecked && showCross);
  }
}
