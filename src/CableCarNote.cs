/*
 * Shows the note's default dialogue. If it ends on "startQuest", the note is collected and hidden
 * and the cable car quest begins; the interaction ends either way.
 */
using Cysharp.Threading.Tasks;
using static Game;

public class CableCarNote : Item
{
    public override async void OnInteractionStart(Interactable interactable)
    {
        var interaction = await interactable.DialogueStart("default");

        if (interaction == "startQuest")
        {
            Collect();
            gameObject.SetActive(false);
            Game.Instance.quest.Begin(Quest.Id.fixCableCar);
        }

        interactable.InteractionEnd();
    }
}
