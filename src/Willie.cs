/*
 * Runs the firefly quest. The saved block moves from the start to "questStarted", and switches to
 * "hasFireflies" once eight fireflies are carried. On "completeQuest" the quest completes and the
 * fireflies are traded for a pebble.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using static Game;

public class Willie : Npc
{
    public override async UniTask OnNpcInteractionStart(Interactable interactable)
    {
        var insectCount = Game.Instance.state.inventory.Count(i => i == Game.ItemType.firefly);
        var foundAllInsects = insectCount >= 8;

        // Upgrades only from "questStarted", so every other block is kept even when eight
        // fireflies are carried.
        if (state.dialogueBlock == "questStarted" && foundAllInsects)
            state.dialogueBlock = "hasFireflies";

        var newBlock = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = newBlock;

        if (state.dialogueBlock == "startQuest")
        {
            Game.Instance.quest.Begin(Quest.Id.findFireflies);
            state.dialogueBlock = "questStarted";
        }

        else if (state.dialogueBlock == "completeQuest")
        {
            Game.Instance.quest.Complete(Quest.Id.findFireflies);
            state.dialogueBlock = "last";
            // Waits one second after completing the quest before the inventory changes.
            await UniTask.Delay(1000);
            // Passes a count of -8 for fireflies, then adds a nicePebble.
            Game.Instance.AddInventory(ItemType.firefly, -8);
            Game.Instance.AddInventory(ItemType.nicePebble);
        }

        interactable.InteractionEnd();
    }
}
