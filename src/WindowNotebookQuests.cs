/*
 * Quest page of the notebook that rebuilds one entry per quest in the game state each time it
 * gains focus, split across two pages. Each entry shows a completion check and a translated title,
 * and the park maintenance quest on the main island also shows repair progress. Clicking an entry
 * opens the quest viewer with that quest's title and description.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowNotebookQuests : Window
{
    public GameObject UiItemQuest;
    
    public GameObject listLeft;
    public GameObject listRight;

    public WindowQuestViewer windowQuestViewer;

    private List<Repairable> repairables = new List<Repairable>();

    public void Awake()
    {
        // The repairables are collected once when the window wakes; objects created later are not
        // counted.
        repairables = FindObjectsOfType<Repairable>().ToList();
    }

    public override void OnFocus()
    {
        Game.Instance.soundManager.Play("PageTurn", 0f, 1f);
        // Remove previous items in the list

        foreach (Transform t in listLeft.transform)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in listRight.transform)
        {
            Destroy(t.gameObject);
        }

        // Generate UI items
        List<Button> buttons = new List<Button>();

        for (int i = 0; i < Game.Instance.state.quests.Count; i++)
        {
            var questState = Game.Instance.state.quests[i];
            var m = Instantiate(UiItemQuest);
            // The first 10 quests fill the left page and the rest go right.
            if (i < 10)
            {
                m.transform.SetParent(listLeft.transform, false);
            }
            else
            {
                m.transform.SetParent(listRight.transform, false);
            }
            Button c = m.GetComponent<Button>();
            var uiItemQuest = m.GetComponent<UiItemQuest>();

            uiItemQuest.Check(questState.completed);
            uiItemQuest.title.text = Game.Instance.Translate("quest_" + questState.id + "_title");
              
            // Progress is collected repairables over all repairables; for example, 7 of 20 gives
            // 0.35, shown as " (35%)".
            if (questState.id == Quest.Id.maintainPark && Game.Instance.state.map == Game.Map.mainIsland)
            {
                float repaired = repairables.Count(r => r.state.collected) / (float)repairables.Count;
                uiItemQuest.title.text += " (" + Mathf.Round(repaired * 100f) + "%)";
            }
            
            // questState is declared inside the loop, so each listener keeps its own quest.
            c.onClick.AddListener(delegate { ClickOnItem(questState); });
            buttons.Add(c);
        }
    
        MakeNavigation(buttons);
    }

    private void ClickOnItem(GameState.QuestState questState)
    {
        windowQuestViewer.Open();
        windowQuestViewer.textTitle.text = Game.Instance.Translate("quest_" + questState.id + "_title");
        windowQuestViewer.textDescription.text = Game.Instance.Translate("quest_" + questState.id + "_description");
    }
}
