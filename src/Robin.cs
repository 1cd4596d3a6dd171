/*
 * Runs the crown quest at a gate. Carrying the crown or having started the snowman quest changes
 * which dialogue opens. "startQuest" begins the crown quest, and "openGate" completes it and takes
 * the crown. Update shows the crown object once the quest is completed.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class Robin : Npc
{
    public GameObject crown;

    void Start()
    {
    }

    public async override UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        var gameState = Game.Instance.state;
        var hasCrown = gameState.inventory.Contains(Game.ItemType.crown);
        var startedSnowMan = Game.Instance.quest.isStarted(Quest.Id.snowman);

        // The crown takes precedence over the snowman hint; with neither, the saved block is used.
        if (hasCrown)
            state.dialogueBlock = "hasCrown";

        else if (startedSnowMan)
            state.dialogueBlock = "somethingRoyal";

        var newBlock = await interactable.DialogueStart(state.dialogueBlock);

        // Only these two outcomes change the saved block; any other outcome leaves it as it was.
        if (newBlock == "startQuest")
        {
            Game.Instance.quest.Begin(Quest.Id.bringCrown);
            state.dialogueBlock = "questPending";
        }

        else if (newBlock == "openGate")
        {
            Game.Instance.quest.Complete(Quest.Id.bringCrown);
            // Removes the first crown entry directly from the inventory list.
            gameState.inventory.Remove(Game.ItemType.crown);
            state.dialogueBlock = "questCompleted";
        }

        interactable.InteractionEnd();
    }

    void Update()
    {
        // With no crown object assigned, the check is skipped entirely.
        if (crown == null)
            return;

        var completed = Game.Instance.quest.isCompleted(Quest.Id.bringCrown);
        crown.SetActive(completed);
    }
}
