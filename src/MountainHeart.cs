/*
 * Item subclass for the mountain heart. Interaction freezes the player, plays the given dialogue
 * block and then tries to collect the heart. On success it completes the findMountainHeart quest,
 * hides the heart and moves talia to taliaEndPosition before releasing the player.
 */
using UnityEngine;

public class MountainHeart : Item
{
    public Transform taliaEndPosition;
    public Talia talia;
    public string dialogueBlock;

    public override async void OnInteractionStart(Interactable interactable)
    {
        Player player = Game.Instance.player;

        player.controller.freeze = true;

        await interactable.DialogueStart(dialogueBlock);

        // When Collect fails, the quest, the heart and talia stay unchanged, but the player is
        // still released and the interaction ended.
        if (Collect())
        {
            Game.Instance.quest.Complete(Quest.Id.findMountainHeart);
            gameObject.SetActive(false);
            talia.transform.position = taliaEndPosition.position;
            talia.transform.rotation = taliaEndPosition.rotation;
        }

        player.controller.freeze = false;

        interactable.InteractionEnd();
    }
}
