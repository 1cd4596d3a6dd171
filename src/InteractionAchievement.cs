/*
 * Sets the configured achievement each time the interaction on this object starts.
 */
using UnityEngine;

public class InteractionAchievement : MonoBehaviour
{
    public string achievement;

    public void OnInteractionStart(Interactable interactable)
    {
        Game.Instance.SetAchievement(achievement);
    }
}
