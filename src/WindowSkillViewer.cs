/*
 * Activation toggle for a deactivable skill, bound to the skill entry it is given. On focus the
 * toggle shows whether the athletism or exploration effect is enabled, and toggling writes the
 * inverse into the matching disable flag, then redraws the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowSkillViewer : Window
{
    public Toggle toggle;
    public UiSkill uiSkill;

    public override void OnFocus()
    {
        if (uiSkill.skill.id == Game.SkillID.athletism)
        {
            // The game state stores a disable flag, so the toggle shows its inverse; other skills
            // leave the toggle as it was.
            toggle.isOn = !Game.Instance.state.disableAthlete;
        }
        else if (uiSkill.skill.id == Game.SkillID.exploration)
        {
            toggle.isOn = !Game.Instance.state.disableBirdsEye;
        }
    }

    public void Toggle(bool t)
    {
        if (uiSkill.skill.id == Game.SkillID.athletism)
        {
            // Enabled becomes disableAthlete false, and disabled becomes true.
            Game.Instance.state.disableAthlete = !t;
        }
        else if (uiSkill.skill.id == Game.SkillID.exploration)
        {
            Game.Instance.state.disableBirdsEye = !t;
        }
        uiSkill.Draw();
    }
}
