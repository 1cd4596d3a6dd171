/*
 * Opens a collectible barrel: the cap shows until the barrel is collected, and collecting it plays
 * a sound, removes the cap and stops further interaction.
 */
using UnityEngine;

public class Barrel : Item
{
    public GameObject cap;

    private void Start()
    {
        cap.SetActive(!state.collected);
    }

	public void OnInteractionEnter(Interactable interactable)
	{
		// Only uncollected barrels offer an interaction; Respawn resets the flag so that this
		// check allows it again.
		interactable.interactable = !state.collected;
	}

	public override void OnInteractionStart(Interactable interactable)
    {
        // The sound and cap changes run only when Collect reports success, but the interaction
        // always ends.
        if (Collect())
        {
            Game.Instance.soundManager.Play("OpenBarrel", 0f, 1f);
            interactable.interactable = false;
            cap.SetActive(false);
        }

        interactable.InteractionEnd();
    }

    public override void Respawn()
    {
        state.collected = false;
        cap.SetActive(true);
    }
}
