/*
 * Runs the mine wagon quest from one NPC. The dialogue either starts the quest or, once the oil
 * can is carried, uses it up to repair the wagon. SetOilCan and SetWagon read quest state and
 * bring the scene in line with it: the oil can is interactable only while the quest is in
 * progress, and the broken or fixed wagon shows according to completion. Both are called on Start
 * and again after each quest change made here.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class Hugo : Npc
{
    public Interactable oilCanInteractable;
    public GameObject brokenWagon;
    public GameObject fixedWagon;

    void Start()
    {
        SetOilCan();
        SetWagon();
    }

    public async override UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        bool hasOilCanInInventory = Game.Instance.state.inventory.Contains(Game.ItemType.oilCan);
        bool questAlreadyStarted = Game.Instance.quest.isStarted(Quest.Id.fixMineWagon);

        // The saved block is overridden only when both hold, so carrying an oil can before the
        // quest starts leaves the dialogue as it was.
        if (hasOilCanInInventory && questAlreadyStarted)
        {
            state.dialogueBlock = "foundOilCan";
        }

        string newBlock = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = newBlock;

        if (state.dialogueBlock == "startQuest")
        {
            Game.Instance.quest.Begin(Quest.Id.fixMineWagon);
            SetOilCan();
            // Replaces "startQuest" so the next talk resumes the quest instead of reaching its
            // start again.
            state.dialogueBlock = "questStarted";
        }
        else if (state.dialogueBlock == "fixing")
        {
            Game.Instance.RemoveInventory(Game.ItemType.oilCan);
            // Waits 500 ms between removing the oil can and completing the quest, so the wagon
            // swap and the "fixed" dialogue follow a short pause.
            await UniTask.Delay(1000 / 2);
            Game.Instance.quest.Complete(Quest.Id.fixMineWagon);
            SetWagon();
            newBlock = await interactable.DialogueStart("fixed");
            state.dialogueBlock = newBlock;
        }

        interactable.InteractionEnd();
    }

    public void SetOilCan()
    {
        var questStarted = Game.Instance.quest.isStarted(Quest.Id.fixMineWagon);
        oilCanInteractable.interactable = questStarted;
    }

    public void SetWagon()
    {
        var completed = Game.Instance.quest.isCompleted(Quest.Id.fixMineWagon);
        brokenWagon.SetActive(!completed);
        fixedWagon.SetActive(completed);
    }
}
