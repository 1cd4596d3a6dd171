/*
 * Extends the base dialogue so that choosing to pay 10 or 8 coins spends them through
 * Game.Purchase, then plays either the quest-telling block or the not-enough-coins block. When the
 * final answer is "toldQuest", the treasure quest begins and the next talk opens at "remindQuest".
 */
using UnityEngine;

public class Chen : Npc
{
    public override async Cysharp.Threading.Tasks.UniTask OnNpcInteractionStart(Interactable interactable)
    {
        var answer = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = answer;

        if (state.dialogueBlock == "give10coins" || state.dialogueBlock == "give8coins")
        {
            // Only the two pay blocks reach this line, so any block other than "give10coins" costs
            // 8.
            int coins = state.dialogueBlock == "give10coins" ? 10 : 8;

            if (Game.Instance.Purchase(coins))
            {
                state.dialogueBlock = "tellQuest";
                answer = await interactable.DialogueStart(state.dialogueBlock);
                state.dialogueBlock = answer;
            }
            else
            {
                state.dialogueBlock = "notEnoughCoins";
                answer = await interactable.DialogueStart(state.dialogueBlock);
                state.dialogueBlock = answer;
            }
        }


        // Checked after the payment branch, so an answer from the quest-telling dialogue can start
        // the quest in the same talk.
        if (state.dialogueBlock == "toldQuest")
        {
            Game.Instance.quest.Begin(Quest.Id.findTreasure);
            state.dialogueBlock = "remindQuest";
        }

        

        interactable.InteractionEnd();
    }
}
