/*
 * Collects a snow flower. The first successful pickup begins the snow flower quest, and once the
 * inventory holds five or more flowers the quest completes.
 */
using static Game;

public class RareFlower : Item
{
    public override void OnInteractionStart(Interactable interactable)
    {
        var collected = Collect();

        // A failed Collect leaves the flower visible and in place but still ends the interaction.
        if (collected)
        {
            gameObject.SetActive(false);

            var startedQuest = Game.Instance.quest.GetById(Quest.Id.findSnowFlowers);

            if (startedQuest == null)
            {
                Game.Instance.quest.Begin(Quest.Id.findSnowFlowers);
            }

            var flowerCount = Game.Instance.state.inventory.FindAll(i => i == Game.ItemType.rareFlower).Count;

            // Complete ignores quests that are already completed, so a sixth flower grants nothing
            // further.
            if (flowerCount >= 5)
            {
                Game.Instance.quest.Complete(Quest.Id.findSnowFlowers);
            }
        }

        interactable.InteractionEnd();
    }
}
