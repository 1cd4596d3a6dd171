/*
 * Shows a building's action menu and reports the chosen action to an awaiting caller. Edit opens
 * the window, waits for it to close and returns the action, or throws when it closed as "cancel".
 * OnFocus rebuilds which buttons appear from the building's role, type, time of day, skills and
 * quest state; SelectAction records a choice and closes, except "trade", which opens the
 * marketplace on top.
 */
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System;
using System.Runtime.CompilerServices;
using System.Linq;

public class WindowBuildingEditor: Window{
  public GameObject collectButton;
  public GameObject recycleButton;
  public GameObject switchFireButton;
  public GameObject tradeButton;
  public GameObject refillButton;
  public GameObject callBalloon;
  public GameObject useButton;
  public GameObject sleepButton;
  public Image icon;
  public WindowMarketplace windowMarketplace;
  public GameState.BuildingState buildingData;
  public Text coinsAmountTextfield;
  public Text typeTextfield;
  public GameObject coinsToCollect;
  private string action;
  private bool allowAction;

  public async UniTask<string> Edit(GameState.BuildingState data){
    allowAction = false;
    buildingData = data;
    await UniTask.NextFrame();
    Open();
    action = "cancel";
    // Action buttons ignore clicks for one real-time second after opening, regardless of time
    // scale.
    await UniTask.Delay(TimeSpan.FromSeconds(1), ignoreTimeScale: true);
    allowAction = true;
    await UniTask.WaitUntil(() => open == false);
    if(action == "cancel"){
      // Callers must catch this; any close without a selected action, such as a plain Close(),
      // ends here.
      throw new Exception("Cancelled");
    }else{
      return action;
    }
  }
  public override void OnFocus(){
    // Takes the first building prefab of the same type; a type with no prefab leaves buildable
    // null and the accesses below throw.
    Buildable buildable = Game.Instance.buildings.Find(
      (Buildable b) => b.type == buildingData.type
    );
    bool hasSalesmanship = Game.Instance.state.skills.Contains(Game.SkillID.salesmanship);
    int coinsAmount = buildingData.inventory.Count((Game.ItemType t) => t == Game.ItemType.coin);

    bool isEater = buildable.role == Buildable.Role.eat;
    bool isSleeper = buildable.role == Buildable.Role.sleep;
    // Sleeping is only offered while Weather reports it is not day.
    bool isNigh = !Game.Instance.weather.isDay;
    bool isCampfire = buildable.type == Buildable.Type.campfire;
    bool isMarketplace = buildable.type == Buildable.Type.marketplace;
    bool isSwing = buildable.type == Buildable.Type.swing;
    bool pilgrimPeakCompleted = Game.Instance.quest.isCompleted(Quest.Id.meetAtPilgrimPeak);

    if(isCampfire){
      Text fireText = switchFireButton.GetComponent<Text>();
      if(buildingData.active){
        fireText.text = Game.Instance.Translate("put_out_fire");
      }else{
        fireText.text = Game.Instance.Translate("light_fire");
      }
    }
    switchFireButton.SetActive(isCampfire);
    useButton.SetActive(isSwing);
    collectButton.SetActive(isEater);
    coinsToCollect.SetActive(isEater);
    sleepButton.SetActive(isSleeper && isNigh);
    tradeButton.SetActive(isMarketplace && hasSalesmanship);
    refillButton.SetActive(isCampfire);
    callBalloon.SetActive(isCampfire && pilgrimPeakCompleted);
    icon.sprite = buildable.icon;

    typeTextfield.text = Game.Instance.Translate("building_" + buildable.type + "_title");
    coinsAmountTextfield.text = coinsAmount.ToString();
  }

  public void SelectAction(string a){
    if(!allowAction){
      return;
    }
    action = a;
    // Trade leaves this window open beneath the marketplace, so Edit keeps waiting until this
    // window is closed.
    if(action == "trade"){
      windowMarketplace.Open();
    }else{
      Close();
    }
  }
}
