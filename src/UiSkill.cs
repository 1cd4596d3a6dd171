/*
 * Draws one skill card from the shared game state: translated title and description, point cost,
 * icon and checkmark. Start draws once, and Draw can be called again to refresh after the state
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UiSkill: MonoBehaviour{
  public Game.SkillData skill;
  public Image image;
  public Text title;
  public Text description;
  public Button button;
  public Text skillPoints;
  [SerializeField]
  private UiCheckmark checkmark;

  void Start(){
    Draw();
  }

  public void Draw(){
    GameState state = Game.Instance.state;
    bool active = state.skills.Contains(skill.id);
    bool switchedOff =
      (skill.id == Game.SkillID.athletism && state.disableAthlete)
      || (skill.id == Game.SkillID.exploration && state.disableBirdsEye);
    bool canAfford = state.skillPoints >= skill.points;
    bool isLocked = Game.Instance.flavour.demo && skill.lockedInDemo;
    checkmark.showCross = active;
    title.text = Game.Instance.Translate(skill.title);
    if(isLocked){
      description.text = Game.Instance.Translate("not_available_in_demo");
      description.color = Game.Instance.refs.colors.danger;
    }else{
      description.text = Game.Instance.Translate(skill.description);
    }
    skillPoints.text = skill.points.ToString();
    // The cost turns red only for a skill not owned whose cost exceeds the points left, e.g. 3
    // needed with 2 available.
    if(!canAfford && !active){
      skillPoints.color = Game.Instance.refs.colors.danger;
    }else{
      skillPoints.color = Game.Instance.refs.colors.grey;
    }
    // An inactive skill keeps whatever sprite the image already has, only tinted grey.
    if(active){
      image.sprite = skill.icon;
      image.color = Color.white;
    }else{
      image.color = Game.Instance.refs.colors.grey;
    }
    checkmark.Check(active && !switchedOff);
  }
}
