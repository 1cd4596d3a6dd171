/*
 * Collecting the toy hides it and switches its owner's dialogue block to "lostBoat".
 */
using UnityEngine;

public class BoatToy : Item
{
    public Dima owner;

    public override void OnInteractionStart(Interactable interactable)
    {
        if (Collect())
        {
            gameObject.SetActive(false);
            owner.state.dialogueBlock = "lostBoat";
        }

        interactable.InteractionEnd();
    }
}
