/*
 * Sets a map pin's visibility when enabled: an undiscovered camp hides its icon and both map
 * images, and the surveying skill switches between the plain and skilled map image. Home pins skip
 * the discovery check.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UiPinCamp: MonoBehaviour{
  public bool home;
  public Camp.Id campName;
  public Image icon;
  public Image map;
  public Image mapSkilled;
  public Image outline;
  public Sprite mapOutline;

  void OnEnable(){
    bool skilled = Game.Instance.state.skills.Contains(Game.SkillID.surveying);
    if(!home){
      GameState.CampState camp = Game.Instance.state.camps.Find(
        (GameState.CampState c) => c.id == campName
      );
      icon.gameObject.SetActive(camp.discovered);
      map.enabled = camp.discovered && !skilled;
      mapSkilled.enabled = camp.discovered && skilled;
    }else{
      map.enabled = !skilled;
      mapSkilled.enabled = skilled;
    }
  }

}
