using UnityEngine;
using UnityEngine.UI;

// HUD panel for the camp the player is in: its name and a smiley for its happiness.
public class UiCampInfos : MonoBehaviour
{
    public Text campName;
    public UiSmiley happiness;

    public void Show(bool show)
    {
        gameObject.SetActive(show);

        if (show)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        // Camp.Enter sets the current camp before showing the panel; outside a camp there is
        // nothing to show.
        Camp camp = Game.Instance.player.currentCamp;

        if (camp == null)
        {
            return;
        }

        campName.text = camp.GetName();
        happiness.value = camp.happiness;
    }
}
