/*
 * Map page of the notebook that either lists discovered camps beside a map or, inside the mine,
 * shows only a message and an exit button. Each redraw destroys the old entries, builds one entry
 * per discovered camp, links it to its map pin, then places the player marker if the surveying
 * skill is owned. ExitMine switches to the main island and moves the player to a fixed point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowNotebookMap : Window
{
    public GameState gameState;

    public RectTransform list;
    public GameObject noCampFound;
    public GameObject noCampInMine;

    public GameObject uiItemCampPrefab;

    public GameObject flintHead;

    public GameObject mapPage;
    public Selectable exitMineButton;

    public List<UiPinCamp> mapPins;

    public override void OnFocus()
    {
        Draw();
    }

    public void Draw()
    {
        Game.Instance.soundManager.Play("PageTurn", 0f, 1f);

        bool mineMap = Game.Instance.state.map == Game.Map.mine;

        // Remove previous items in the list
        foreach (Transform t in list.transform)
        {
            Destroy(t.gameObject);
        }

        noCampInMine.SetActive(mineMap);
        mapPage.SetActive(!mineMap);
        exitMineButton.gameObject.SetActive(mineMap);

        // In the mine, the exit button is selected and the camp list stays empty, with no
        // navigation built and no marker placed.
        if (mineMap)
        {
            exitMineButton.Select();
            return;
        }

        // Only discovered camps are listed; the empty message shows when there are none.
        List<GameState.CampState> campList = gameState.camps.FindAll(c => c.discovered);

        // Generate UI items
        List<Button> buttons = new List<Button>();

        noCampFound.SetActive(campList.Count == 0);

        foreach (var campData in campList)
        {
            var m = Instantiate(uiItemCampPrefab);
            m.transform.SetParent(list.transform, false);
            UiItemCamp uiItemCamp = m.GetComponent<UiItemCamp>();

            uiItemCamp.campData = campData;
            uiItemCamp.Draw();

            // Links the entry to the pin whose campName equals the camp id, or to null when no pin
            // matches.
            uiItemCamp.mapPin = mapPins.Find((c)=>c.campName == campData.id);

            buttons.Add(uiItemCamp.button);
        }
        MakeNavigation(buttons);
        PositionFlintHead();
    }

    /// <summary>
    /// The position marker shows only with the surveying skill.
    /// </summary>
    public void PositionFlintHead()
    {
        bool hasSkill = Game.Instance.state.skills.Contains(Game.SkillID.surveying);
        flintHead.SetActive(hasSkill);

        if (!hasSkill)
        {
            return;
        }

        Vector3 pos = Game.Instance.player.transform.position;

        // World x in -75..75 goes onto -190..190 and world z in -20..230 onto -277.5..277.5; world
        // z becomes the map's vertical axis.
        float x = pos.x.Remap(-75, 75, -190, 190);
        float y = pos.z.Remap(-20, 230, -277.5f, 277.5f);

        Vector3 newPos = new Vector3(x, y, 0f);

        flintHead.transform.localPosition = newPos;
    }

    public void ExitMine()
    {
        // Fixed point on the main island, written to the live player and to the game state.
        Vector3 outsideCampfirePosition = new Vector3(-51.6f, 10.52f, 176.45f);


        Game.Instance.LoadMap(Game.Map.mainIsland);
        Game.Instance.player.transform.position = outsideCampfirePosition;
        Game.Instance.state.playerPosition = outsideCampfirePosition;
    }
}
