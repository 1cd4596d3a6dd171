using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each frame picks a sprite and colour from value: above 0.9 very happy, above 0.6 happy,
/// otherwise meh.
/// </summary>
public class UiSmiley: MonoBehaviour{
  public float value;
  [SerializeField]
  private Image image;
  [SerializeField]
  private Sprite veryHappySprite;
  [SerializeField]
  private Sprite happySprite;
  [SerializeField]
  private Sprite mehSprite;
  [SerializeField]
  private Sprite unhappySprite;

  void Update(){
    // Bounds are exclusive, so exactly 0.9 shows happy and exactly 0.6 shows meh.
    if(value > 0.9f){
      image.sprite = veryHappySprite;
      image.color = Game.Instance.refs.colors.grey;
    }else if(value > 0.6f){
      image.sprite = happySprite;
      image.color = Game.Instance.refs.colors.accent;
    }else{
      image.sprite = mehSprite;
      image.color = Game.Instance.refs.colors.danger;
    }
  }
}
