using UnityEngine;

// For repairables (the park's lamps and torches), "collected" means repaired: repairing takes the
// content from the inventory instead of giving it. The park upkeep quest counts repaired ones.
public class Repairable : Item
{
    public GameObject repairedObject;

    // Declaring Start here means Item.Start does not run, so repaired objects stay visible.
    void Start()
    {
        repairedObject.SetActive(state.collected);
    }

    public void OnInteractionEnter(Interactable interactable)
    {
        // A repaired object stops offering interaction.
        interactable.interactable = !state.collected;
    }

    public override void OnInteractionStart(Interactable interactable)
    {
        // Nothing is repaired if the inventory lacks any of the content.
        if (!state.collected && Game.Instance.RemoveInventory(content))
        {
            state.collected = true;
            repairedObject.SetActive(true);
            interactable.interactable = false;
        }

        interactable.InteractionEnd();
    }
}
