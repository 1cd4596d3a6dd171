/*
 * Runs the Christmas gift quest. The NPC is present only in the Christmas flavour or while that
 * quest is in progress. Each talk plays one fixed dialogue chosen by progress and ignores how it
 * ends.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using static Game;

public class Santa : Npc
{
    void Start()
    {
        // Checked only once, at Start, so beginning the quest later does not make the NPC appear.
        this.gameObject.SetActive(Game.Instance.flavour.christmas || Game.Instance.quest.isStarted(Quest.Id.findChristmasGifts));
    }

    public override async UniTask OnNpcInteractionStart(Interactable interactable)
    {
        var questStarted = Game.Instance.quest.isStarted(Quest.Id.findChristmasGifts);
        var questCompleted = Game.Instance.quest.isCompleted(Quest.Id.findChristmasGifts);

        var i = Game.Instance.state.inventory;
        var c = i.Count(c => c == ItemType.christmasGift);

        // Ten or more gifts complete the quest and add 10 coins, even if the quest was never
        // begun, since Complete creates missing entries; the gifts stay in the inventory.
        if (c >= 10 && !questCompleted)
        {
            await interactable.DialogueStart("foundGifts");
            Game.Instance.quest.Complete(Quest.Id.findChristmasGifts);
            Game.Instance.AddInventory(ItemType.coin, 10);
        }

        else if (questStarted)
        {
            // Checked before the final case; the default dialogue plays only when the quest has
            // neither started nor completed.
            await interactable.DialogueStart("questStarted");
        }

        else if (!questCompleted)
        {
            await interactable.DialogueStart("default");
        }

        else
        {
            await interactable.DialogueStart("last");
        }

        interactable.InteractionEnd();
    }
}
