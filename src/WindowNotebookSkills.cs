/*
 * Skill page of the notebook that lists every skill across two pages and lets the player buy, or
 * toggle, skills. Update keeps the unspent point count and its hint current every frame, and Draw
 * rebuilds the entries when the window opens. A click runs ClickOnItem asynchronously and then
 * redraws that entry, so a purchase shows at once.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class WindowNotebookSkills : Window
{
    public GameObject UiSkill;

    public GameObject listLeft;
    public GameObject listRight;

    public Window windowTooExpensive;
    public Window windowConfirm;
    public Window windowNotAvailable;
    public WindowSkillViewer windowToggleActivation;

    public Text skillPoints;
    public Text skillPointsHint;

    public List<Game.SkillID> deactivableSkills;

    private void Update()
    {
        GameState gameState = Game.Instance.state;
        skillPoints.text = gameState.skillPoints.ToString();
        // At zero points the count turns red and the hint appears; any other value hides the hint.
        if (gameState.skillPoints == 0)
        {
            skillPoints.color = Game.Instance.refs.colors.danger;
            skillPointsHint.gameObject.SetActive(true);
        }
        else
        {
            skillPoints.color = Game.Instance.refs.colors.grey;
            skillPointsHint.gameObject.SetActive(false);
        }
    }

    public override void OnOpen()
    {
        Draw();
    }

    public void Draw()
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

        for (int i = 0; i < Game.Instance.skills.Count; i++)
        {
            var data = Game.Instance.skills[i];
            var m = Instantiate(UiSkill);
            // The first 6 skills fill the left page and the rest go right.
            if (i < 6)
            {
                m.transform.SetParent(listLeft.transform, false);
            }
            else
            {
                m.transform.SetParent(listRight.transform, false);
            }
            UiSkill uiSkill = m.GetComponent<UiSkill>();
            uiSkill.skill = data;
            // The entry redraws only after the click flow finishes, including any confirmation
            // awaited inside it.
            uiSkill.button.onClick.AddListener(async delegate
            {
                await ClickOnItem(uiSkill);
                uiSkill.Draw();
            });
            buttons.Add(uiSkill.button);
        }

        MakeNavigation(buttons);
    }

    private async UniTask ClickOnItem(UiSkill uiSkill)
    {
        GameState gameState = Game.Instance.state;

        // Demo-locked skills are checked first, so in the demo they cannot be bought or toggled
        // even when already owned.
        if (Game.Instance.flavour.demo && uiSkill.skill.lockedInDemo)
        {
            
            await windowNotAvailable.OpenAsync();
        }
        else if (gameState.skills.Contains(uiSkill.skill.id))
        {
            // Owned skills open the activation toggle only when listed as deactivable; otherwise
            // the click does nothing.
            if (deactivableSkills.Contains(uiSkill.skill.id))
            {
                windowToggleActivation.uiSkill = uiSkill;
                windowToggleActivation.Open();
            }
        }
        else
        {
            // A skill is affordable when its cost is at most the unspent points; for example, 3
            // points buy a 3-point skill and leave 0.
            if (uiSkill.skill.points <= gameState.skillPoints)
            {
                string response = await windowConfirm.OpenAsync();
                if (response == "yes")
                {
                    gameState.skillPoints -= uiSkill.skill.points;
                    gameState.skills.Add(uiSkill.skill.id);
                    Game.Instance.soundManager.Play("LevelUp", 0f, 1f);
                    // The achievement is granted when the owned count equals the number of defined
                    // skills, which can happen only after the last purchase.
                    if (gameState.skills.Count == Game.Instance.skills.Count)
                    {
                        Game.Instance.SetAchievement("ALL_SKILLS");
                    }
                }
                // This return stops a declined confirmation from falling through to the
                // too-expensive notice.
                return;
            }
            windowTooExpensive.Open();
        }
    }
}
