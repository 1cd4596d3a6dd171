/*
 * Begins the Yellow Baron quest when the dialogue ends on "startQuest" and stores "ongoingQuest"
 * so later talks resume there. Any other outcome becomes the next starting block.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class Stuart : Npc
{
    public override async UniTask OnNpcInteractionStart(Interactable interactable)
    {
        string newBlock = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = newBlock;

        if (state.dialogueBlock == "startQuest")
        {
            state.dialogueBlock = "ongoingQuest";
            Game.Instance.quest.Begin(Quest.Id.findYellowBaron);
        }

        interactable.InteractionEnd();

    }
}
