/*
 * Freezes the player's controller for the length of its dialogue. When the dialogue ends on
 * "startQuest", it only moves its saved block to "ongoingQuest"; no quest is begun here.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class MrBarrel : Npc
{
    public Collider destinationCollider;

    public async override UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        Game.Instance.player.controller.freeze = true;

        string newBlock = await interactable.DialogueStart(state.dialogueBlock);

        Game.Instance.player.controller.freeze = false;

        if (newBlock == "startQuest")
        {
            state.dialogueBlock = "ongoingQuest";
        }

        interactable.InteractionEnd();
    }

    /// <summary>
    /// Overrides the base exit handling with an empty body.
    /// </summary>
    public override void OnInteractionExit(Interactable interactable)
    {
    }

}
