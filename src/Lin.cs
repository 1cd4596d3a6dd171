/*
 * Runs a three-round betting quiz. The block the dialogue ends on decides whether coins are paid
 * out or taken, and the saved block then moves on to the next round. Wins add 10, 50 or 100 coins
 * and lead to "quiz2", "quiz3" or "last". Losses try to Purchase the same amount, and when that
 * returns false the next talk goes to "notFair" instead of advancing.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using static Game;
using static GameState;

public class Lin : Npc
{
    public override async UniTask OnNpcInteractionStart(Interactable interactable)
    {
        var newBlock = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = newBlock;

        // The outcome is stored first, so an unlisted block simply becomes the starting block of
        // the next talk.
        if (state.dialogueBlock == "win10coins")
        {
            Game.Instance.AddInventory(Coins(10));
            state.dialogueBlock = "quiz2";
        }

        else if (state.dialogueBlock == "lose10coins")
        {
            // Purchase's bool result picks the next block: false sends the next talk to "notFair"
            // rather than to round two.
            if (Game.Instance.Purchase(10))
                state.dialogueBlock = "quiz2";
            else
                state.dialogueBlock = "notFair";
        }

        else if (state.dialogueBlock == "win50coins")
        {
            Game.Instance.AddInventory(Coins(50));
            state.dialogueBlock = "quiz3";
        }

        else if (state.dialogueBlock == "lose50coins")
        {
            if (Game.Instance.Purchase(50))
                state.dialogueBlock = "quiz3";
            else
                state.dialogueBlock = "notFair";
        }

        else if (state.dialogueBlock == "win100coins")
        {
            Game.Instance.AddInventory(Coins(100));
            state.dialogueBlock = "last";
        }

        else if (state.dialogueBlock == "lose100coins")
        {
            if (Game.Instance.Purchase(100))
                state.dialogueBlock = "last";
            else
                state.dialogueBlock = "notFair";
        }

        interactable.InteractionEnd();
    }

    /// <summary>
    /// Adds one coin entry per unit, so Coins(10) is a list of ten ItemType.coin values; a zero or
    /// negative amount gives an empty list.
    /// </summary>
    List<ItemType> Coins(int amount)
    {
        var items = new List<ItemType>();
        for (var i = 0; i < amount; i++)
            items.Add(ItemType.coin);
        return items;
    }

}
