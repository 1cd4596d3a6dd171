/*
 * Lets this item be picked up only while the book's dialogue state is at a chosen block. Picking
 * it up plays a dialogue, then collects the item and hides it if collection succeeds.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using static Game;


public class GemOfBlackTowerItem : Item
{
    public BookGemOfBlackTower gemOfBlackTower;
    public string dialogueBlock;
    public string targetBlockName;

    public void OnInteractionEnter(Interactable interactable)
    {
        var isTargetBlock = gemOfBlackTower.state.block == targetBlockName;
        interactable.interactable = isTargetBlock;
    }

    public async override void OnInteractionStart(Interactable interactable)
    {
        await interactable.DialogueStart(dialogueBlock);

        if (Collect())
        {
            gameObject.SetActive(false);
        }

        // Ends the interaction whether or not Collect succeeded.
        interactable.InteractionEnd();
    }
}
