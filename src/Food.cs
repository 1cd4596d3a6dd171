/*
 * Collectible food item: it hides itself at start if already collected, and on interaction records
 * collection with the current day progression, plays chewing audio and ends the interaction.
 */
using UnityEngine;

public class Food : Item {

    public float endurance = 10f;

    void Start(){
        gameObject.SetActive(!state.collected);
    }

    public override void OnInteractionStart(Interactable interactable) {
        state.collected = true;
        state.collectTimestamp = Game.Instance.state.dayProgression;
        Game.Instance.player.playerAudioController.Play("Chewing");

        gameObject.SetActive(false);
        interactable.InteractionEnd();
    }
}
