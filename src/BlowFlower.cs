/*
 * Interacting spawns a particle effect under the flower, hides its head and disables the
 * interaction, marking it collected directly rather than through Collect.
 */
using UnityEngine;

public class BlowFlower : Item
{
    public GameObject head;
    public GameObject flowerParticles;

    public override void OnInteractionStart(Interactable interactable)
    {
        Instantiate(flowerParticles, transform);
        head.SetActive(false);
        state.collected = true;
        interactable.interactable = false;
        interactable.InteractionEnd();
    }
}
