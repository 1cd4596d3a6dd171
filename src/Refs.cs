using UnityEngine;
using UnityEngine.Rendering;

// Scene objects and prefabs that scripts reach through Game.Instance.refs; it has no behaviour of
// its own.
public class Refs : MonoBehaviour
{
    public Volume blurredVolume;
    public Caption caption;
    public Message message;
    public Message tooltip;
    public Message notification;
    public CaptionIcon captionIcon;
    public Colors colors;
    public Demo demo;
    public Material forbiddenPlacement;
    public GameObject gizmoMove;
    public GameObject gizmoRotate;
    public HotAirBalloon hotAirBalloon;
    public GameObject loadingText;
    public GameObject poofFX;
    public GameObject sleepFX;
    public GameObject sleepText;
    public GameObject sprinklesFX;
    public WindowBuildingEditor windowBuildingEditor;
}
