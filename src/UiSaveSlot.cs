/*
 * Drives one save slot button: on enable it reads the slot's metadata to show play time and last
 * save date, or labels the button as a new slot. Clicking resets the game state, then loads the
 * slot or creates and saves a fresh one, and finally loads the state's map.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using System;

public class UiSaveSlot: MonoBehaviour{
  public string slotName;
  public Text buttonTextfield;
  public Text timeStampTextfield;
  public GameObject deleteButton;
  public WindowLanguages WindowLanguages;

  [Serializable]
  public class MetaGameState{
    public string startTime;
    public string lastSaveTime;
    public float playtime;
  }
  
  void OnEnable(){
    GameState state = Game.Instance.state;
    if(state.SaveSlotExists(slotName)){
      string json = state.ReadSlot(slotName);
      MetaGameState metaGameState = new MetaGameState();
      JsonUtility.FromJsonOverwrite(json, metaGameState);
      // lastSaveTime must be a string DateTime.Parse accepts, otherwise it throws here.
      DateTime lastSaveDateTime = DateTime.Parse(metaGameState.lastSaveTime);
      string date = lastSaveDateTime.ToString("dd/MM/yyyy HH:mm");
      TimeSpan playTimeSpan = TimeSpan.FromSeconds(metaGameState.playtime);
      // Total hours, so 90000 seconds (25h) shows as "25h00".
      string playTime = ((int)playTimeSpan.TotalHours).ToString("00") + playTimeSpan.ToString(@"\hmm");
      deleteButton.SetActive(true);
      timeStampTextfield.text = playTime + " - " + date;
      buttonTextfield.text = Game.Instance.Translate("load_slot");
    }else{
      deleteButton.SetActive(false);
      timeStampTextfield.text = "";
      buttonTextfield.text = Game.Instance.Translate("new_slot");
    }
  }
  public void Click(){
    LoadScene();
  }
  public async UniTask LoadScene(){
    Debug.Log("Loading or creating slot '" + slotName + "'...");
    GameState state = Game.Instance.state;
    // Reset runs first so loading or creating starts from a blank state instead of the previous
    // session's.
    state.Reset();
    if(state.SaveSlotExists(slotName)){
      Debug.Log("Slot exists. Loading...");
      state.Load(slotName);
    }else{
      Debug.Log("Slot does not exist. Create new...");
      state.Save(slotName);
      // Only builds that are both demo and convention ask for a language on a new slot; the chosen
      // value is just logged.
      if(Game.Instance.flavour.demo && Game.Instance.flavour.convention){
        string language = await WindowLanguages.OpenAsync();
        Debug.Log(language);
      }
    }
    Debug.Log(string.Format("Ready to load map '{0}'.", state.map));
    await Game.Instance.LoadMap(state.map);
  }
}
