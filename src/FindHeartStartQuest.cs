/*
 * Offers the Mountain Heart quest the first time the player approaches, when the quest has been
 * neither started nor completed. The player is frozen while the dialogue runs. If the dialogue
 * ends on the "startQuest" block, the quest begins and the saved block becomes "questStarted".
 * Dismissing the dialogue also starts the quest, so both ways lead to the same state.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class FindHeartStartQuest : Dialoguable
{
	public async void OnInteractionEnter(Interactable interactable)
	{
        bool isMountainHeartQuestStarted = Game.Instance.quest.isStarted(Quest.Id.findMountainHeart);
        bool isMountainHeartQuestCompleted = Game.Instance.quest.isCompleted(Quest.Id.findMountainHeart);
        bool isFirstTime = !isMountainHeartQuestStarted && !isMountainHeartQuestCompleted;
		if (!isFirstTime) { return; }

        Player player = Game.Instance.player;
        player.controller.freeze = true;
        // Waiting a frame before hiding the caption lets the caption shown on entering be removed.
        await UniTask.WaitForEndOfFrame();
        interactable.HideCaption();

        string block = await interactable.DialogueStart(this.state.block);
		state.block = block;

		if (state.block == "startQuest") {
			Game.Instance.quest.Begin(Quest.Id.findMountainHeart);
			await UniTask.WaitForEndOfFrame();
			// The block is set after the quest begins, so later talks resume from "questStarted"
			// instead of offering the quest again.
			state.block = "questStarted";
		}
        
        player.controller.freeze = false;
        interactable.InteractionEnd();
	}

    public void OnInteractionDismiss(Interactable interactable)
    {
        Game.Instance.player.controller.freeze = false;
        Game.Instance.quest.Begin(Quest.Id.findMountainHeart);
        state.block = "questStarted";
    }
}
