/*
 * Moves the NPC to an idle spot after briefing the player. When the dialogue ends on
 * "toldMission", the saved block becomes "repeat" and the interaction ends before the NPC walks
 * away. It then reaches its idle position and turns to that position's rotation.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class Talia : Npc
{
    public Transform idlePosition;

    void Start()
    {
        SetCancellationToken();
    }

    public async override UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        string newBlock = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = newBlock;

        if (state.dialogueBlock == "toldMission")
        {
            state.dialogueBlock = "repeat";
            // Ended before walking, so the player is not held while the NPC moves.
            interactable.InteractionEnd();
            await ReachDestination(idlePosition.position);
            // Applied only after the destination is reached.
            transform.rotation = idlePosition.rotation;
        }
        else
        {
            interactable.InteractionEnd();
        }
    }
}
