/*
 * Refreshes the HUD every frame from the shared GameState. It shows the level panel unless hidden,
 * and either an experience gauge toward the next level or laurels at the last level. It also shows
 * counts of coins, wood, metal, fabric and mushrooms in the inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Game;

public class HeadUpDisplay : MonoBehaviour
{
    public GameObject resourcesContainer;

    public Text coinsText;
    public Text woodText;
    public Text metalText;
    public Text fabricText;
    public Text mushroomsText;

    public GameObject levelPanel;
    public UiCampInfos campInfos;

    public GameObject experiencePopups;
    public bool hidden;

    [SerializeField]
    GameObject experienceGauge;
    [SerializeField]
    GameObject maxLevelReachedLaurels;
    [SerializeField]
    Image experienceGaugeFill;
    [SerializeField]
    Text experienceText;
    [SerializeField]
    Text levelText;

    void Update()
    {
        List<LevelData> levels = Game.Instance.levels;
        GameState state = Game.Instance.state;

        levelPanel.SetActive(!hidden);

        // In the Menu scene the gauge is hidden and the laurels keep whatever state they last had.
        if (Game.Instance.currentScene.name == "Menu")
        {
            experienceGauge.SetActive(false);
        }
        else
        {
            // The last entry in levels has no next threshold, so reaching it shows total
            // experience instead of a fraction.
            if (state.level >= levels.Count - 1)
            {
                maxLevelReachedLaurels.SetActive(true);
                experienceGauge.SetActive(false);
                experienceText.text = string.Format("{0}XP", state.experience);
                experienceGaugeFill.fillAmount = 1;
            }
            else
            {
                // Progress is measured within the current level. With thresholds 100 and 250 for
                // levels 1 and 2, and 175 experience at level 1, totalExp is 150 and exp is 75.
                // The text then reads "75 / 150XP" and the fill is 0.5.
                float totalExp = levels[state.level + 1].experienceRequired - levels[state.level].experienceRequired;
                float exp = state.experience - levels[state.level].experienceRequired;
                maxLevelReachedLaurels.SetActive(false);
                experienceGauge.SetActive(true);
                experienceText.text = string.Format("{0} / {1}XP", exp, totalExp);
                experienceGaugeFill.fillAmount = exp / totalExp;
            }
        }


        levelText.text = state.level.ToString();
        coinsText.text = state.inventory.FindAll(i => i == ItemType.coin).Count.ToString();
        woodText.text = state.inventory.FindAll(i => i == ItemType.wood).Count.ToString();
        metalText.text = state.inventory.FindAll(i => i == ItemType.metal).Count.ToString();
        fabricText.text = state.inventory.FindAll(i => i == ItemType.fabric).Count.ToString();
        mushroomsText.text = state.inventory.FindAll(i => i == ItemType.mushrooms).Count.ToString();
    }
    /// <summary>
    /// Resources show only when requested and when the HUD is not hidden.
    /// </summary>
    public void DisplayResources(bool display)
    {
        if (display && !hidden)
        {
            resourcesContainer.SetActive(true);
            return;
        }
        resourcesContainer.SetActive(false);
    }
}
