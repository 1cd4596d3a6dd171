/*
 * Runs a hide-and-seek quest on top of the base NPC dialogue. Start keeps the wandering routine
 * off once the quest has begun. Talking into the "startHideAndSeek" block begins the quest,
 * briefly shows the cache and freezes the player through a counting dialogue, then moves the NPC
 * to the hide spot. The "completed" block finishes the quest and restarts the routine.
 * OnInteractionDismiss does the same hiding when the count is cut short, and leaves the next talk
 * at "youFoundMe".
 */
using UnityEngine;

public class Adriana : Npc
{
    public Transform hideSpot;
    public GameObject cache;



    public void Start()
    {
        // enableRoutine has to be set before StartRoutine, which returns at once while it is
        // false.
        enableRoutine = !Game.Instance.quest.isStarted(Quest.Id.hideAndSeek);
        StartRoutine();
    }

    public override async Cysharp.Threading.Tasks.UniTask OnNpcInteractionStart(Interactable interactable)
    {
        var player = Game.Instance.player;

        var answer = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = answer;

        if (state.dialogueBlock == "startHideAndSeek")
        {
            Game.Instance.quest.Begin(Quest.Id.hideAndSeek);
            await Cysharp.Threading.Tasks.UniTask.Delay(500);
            cache.SetActive(true);

            // Forcing the block plays the counting dialogue next, and its answer becomes the block
            // for the following talk.
            state.dialogueBlock = "countToTen";
            player.controller.freeze = true;
            answer = await interactable.DialogueStart(state.dialogueBlock);
            state.dialogueBlock = answer;
            enableRoutine = false;
            transform.position = hideSpot.position;
            transform.rotation = hideSpot.rotation;
            cache.SetActive(false);
            player.controller.freeze = false;
        }
        else if (state.dialogueBlock == "completed")
        {
            Game.Instance.quest.Complete(Quest.Id.hideAndSeek);
            enableRoutine = true;
            StartRoutine();
        }

        interactable.InteractionEnd();
    }

    public void OnInteractionDismiss(Interactable interactable)
    {
        // Dismissing during the count runs the same hiding steps as finishing the count in
        // dialogue.
        if (state.dialogueBlock == "countToTen")
        {
            var player = Game.Instance.player;
            enableRoutine = false;
            transform.position = hideSpot.position;
            transform.rotation = hideSpot.rotation;
            cache.SetActive(false);
            player.controller.freeze = false;
            state.dialogueBlock = "youFoundMe";
        }

    }
}
