/*
 * Lets the player hand in the lost letter. Carrying the letter forces the "hasLostLetter"
 * dialogue. A dialogue ending on "broughtLetter" completes the letter quest and takes the letter
 * out of the inventory.
 */
using static Game;
using Cysharp.Threading.Tasks;

public class PostBox : Dialoguable
{
    public async override UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        var gameState = Game.Instance.state;
        var hasLostLetter = gameState.inventory.Contains(Game.ItemType.lostLetter);

        if (hasLostLetter)
            state.block = "hasLostLetter";

        string newBlock = await interactable.DialogueStart(state.block);
        // The outcome becomes the stored block, so the next talk starts where this dialogue ended
        // unless the letter is still carried.
        state.block = newBlock;

        if (state.block == "broughtLetter")
        {
            Game.Instance.quest.Complete(Quest.Id.bringLetterBack);
            Game.Instance.RemoveInventory(new System.Collections.Generic.List<ItemType>() { Game.ItemType.lostLetter });
        }

        interactable.InteractionEnd();
    }
}
