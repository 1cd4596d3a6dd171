using UnityEngine;
using UnityEngine.UI;

// One quest in the notebook quest list; the check mark shows once the quest is completed.
public class UiItemQuest: MonoBehaviour{
  public Text title;
  public GameObject checkMark;

  public void Check(bool completed){
    checkMark.SetActive(completed);
  }
}
