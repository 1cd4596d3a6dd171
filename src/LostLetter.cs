using static Game;
using Cysharp.Threading.Tasks;

/// <summary>
/// Letter that starts the bring-back quest when accepted in dialogue.
/// </summary>
public class LostLetter : Item
{
    public override async void OnInteractionStart(Interactable interactable)
    {
        var interaction = await interactable.DialogueStart("default");

        if (interaction == "startQuest" && Collect())
        {
            // Collected and hidden only when accepted and carried; otherwise it stays in place.
            gameObject.SetActive(false);
            Game.Instance.quest.Begin(Quest.Id.bringLetterBack);
        }

        interactable.InteractionEnd();
    }
}
