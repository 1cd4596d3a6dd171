/*
 * Shows its caption at the interactable's caption position and ends the interaction right away.
 */
using UnityEngine;

public class Milestone : MonoBehaviour
{
    public string caption;

    public void OnInteractionStart(Interactable interactable)
    {
        Game.Instance.CreateCaption(caption, interactable.GetCaptionPosition(), 2);

        interactable.InteractionEnd();
    }
}
