/*
 * An item that can only be used while Dima's dialogue is in an angry block. Choosing "makeNewBoat"
 * fixes the boat toy, shows the new toy and sets Dima's next block to "gift". Any other answer
 * collects the item through Item.Collect. The player is frozen for the dialogue and released
 * afterwards in every branch.
 */
using UnityEngine;
using Garleria;

public class NewBoatResources : Item
{
    public Dima dima;
    public BoatToyNew boatToyNew;

    void Start()
    {
        // Shown while Dima is angry ("angry" or "angry2") and the boat is not fixed yet.
        gameObject.SetActive((dima.state.dialogueBlock == "angry" || dima.state.dialogueBlock == "angry2") && !Game.Instance.state.fixedBoatToy);
    }

    public override async void OnInteractionStart(Interactable interactable)
    {
        Game.Instance.player.controller.freeze = true;
        if (dima.state.dialogueBlock == "angry" || dima.state.dialogueBlock == "angry2")
        {
            // Only the "makeNewBoat" answer builds the boat; any other answer takes the collect
            // path instead.
            if (await interactable.DialogueStart("newBoatResource") == "makeNewBoat")
            {
                state.collected = true;
                gameObject.SetActive(false);
                Game.Instance.state.fixedBoatToy = true;
                boatToyNew.gameObject.SetActive(true);

                dima.state.dialogueBlock = "gift";
            }
            else
            {
                // In both branches the object is hidden, so it cannot be interacted with again
                // this session.
                Collect();
                gameObject.SetActive(false);
            }
        }
        Game.Instance.player.controller.freeze = false;
        interactable.InteractionEnd();
    }
}
