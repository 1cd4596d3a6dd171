/*
 * Drives a book that hosts a dialogue game for a gem. A closed book must first be opened, and then
 * Play chooses a dialogue block from the saved state, taking a shovel or lantern from the
 * inventory when the block asks for one. The answer drives what follows: "pay" spends a coin and
 * replays, "lost" replays with the "newAttempts" block, and "win" grants the gem. The player stays
 * frozen until the whole chain resolves.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class BookGemOfBlackTower : Dialoguable
{ 
    public GameObject closedBook;
    public string checkPoint;
    public bool paid;
    public bool lost;

    /// <summary>
    /// The "bookClosed" block decides which model shows: the closed-book object or this object's
    /// own renderer.
    /// </summary>
    private void Start()
    {
        closedBook.SetActive(state.block == "bookClosed");
        gameObject.GetComponent<Renderer>().enabled = state.block != "bookClosed";
    }

    public override async UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        Player player = Game.Instance.player;
        player.controller.freeze = true;

        // Opening the book only runs its dialogue and swaps the models; the game itself starts on
        // the next interaction.
        if (state.block == "bookClosed")
        {
            await interactable.DialogueStart("bookClosed");
            closedBook.SetActive(false);
            gameObject.GetComponent<Renderer>().enabled = true;
            state.block = "default";
            interactable.InteractionEnd();
            interactable.InteractionEnter();
        }
        else
        {
            await Play(interactable);
            interactable.InteractionEnd();
        }

        player.controller.freeze = false;
    }

    /// <summary>
    /// Leaving the trigger ends the interaction only while the player is still interacting with
    /// this book.
    /// </summary>
    public override void OnInteractionExit(Interactable interactable)
    {
        if (Game.Instance.player.interactor == this)
            interactable.InteractionEnd();
    }

    public async UniTask Play(Interactable interactable)
    {
        bool hasShovel = Game.Instance.state.inventory.Contains(Game.ItemType.shovel);
        bool hasLantern = Game.Instance.state.inventory.Contains(Game.ItemType.campingLantern);

        // Each item is taken only when the block is waiting for it, and the block then moves on to
        // its "got" variant.
        if (state.block == "getShovel" & hasShovel)
        {
            Game.Instance.RemoveInventory(Game.ItemType.shovel);
            state.block = "gotShovel";
        }

        if (state.block == "getLight" & hasLantern)
        {
            Game.Instance.RemoveInventory(Game.ItemType.campingLantern);
            state.block = "gotLight";
        }

        string block = state.block;
        // After a loss the next round opens with the "newAttempts" block, whatever the saved block
        // is.
        if (lost) block = "newAttempts";

        string answer = await interactable.DialogueStart(block);

        // The dialogue may set a "checkPoint" variable; when it does, it becomes the saved block,
        // so later visits resume there.
        checkPoint = interactable.dialogueSystem.GetVariable("checkPoint");
        if (checkPoint != null) state.block = checkPoint;

        // If "pay" arrives but no coin can be removed, none of the branches match and the game
        // ends.
        if (answer == "pay" && Game.Instance.RemoveInventory(Game.ItemType.coin))
        {
            lost = false;
            // Paying and losing both recurse into Play, so a run of rounds stays inside one
            // interaction, with the player frozen.
            await Play(interactable);
        }
        else if (answer == "lost")
        {
            lost = true;
            await Play(interactable);
        }
        else if (answer == "win")
        {
            Game.Instance.AddInventory(Game.ItemType.gemBlackTower);
            state.block = "won";

            // The extra dialogue plays only after a win while the snowman quest is started, half a
            // second after the gem is granted.
            if(Game.Instance.quest.isStarted(Quest.Id.snowman))
            {
                // Get the nose!
                await UniTask.Delay(500);
                await interactable.DialogueStart("royalNose");
            }
        }
    }
}
