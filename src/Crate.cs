/*
 * Makes an openable crate whose opened state is stored in its item state. A successful collect
 * plays the opening animation and sound. Once 20 crates are open, the achievement is set. Respawn
 * closes the crate again.
 */
using System.Linq;
using UnityEngine;

public class Crate : Item
{
	public Animator animator;

	private void Start()
	{
		// Restores the open or closed look from the saved state without playing the open
		// animation.
		animator.SetBool("Opened", state.collected);
	}


	public void OnInteractionEnter(Interactable interactable)
	{
		// Crates that are already opened stop offering an interaction when the player approaches.
		interactable.interactable = !state.collected;
	}


	public override void OnInteractionStart(Interactable interactable)
	{
		if (Collect())
		{
			interactable.interactable = false;
			animator.SetTrigger("Open");
			animator.SetBool("Opened", true);
			Game.Instance.soundManager.Play("OpenCrate");

            // Only crates found by FindObjectsOfType, that is active loaded crates, are counted
            // toward the 20.
            if (FindObjectsOfType<Crate>().ToList().FindAll(c => c.state.collected).Count >= 20){
                Game.Instance.SetAchievement("OPEN_20_CRATES");
            }
		}
		interactable.InteractionEnd();
	}

	public override void Respawn()
	{
		state.collected = false;
		animator.SetBool("Opened", false);
	}
}
