/*
 * Places the NPC every frame according to story progress. Once the crown quest is completed it
 * stands at the outro spot. Otherwise, once the cable car quest is completed, it stands at the
 * turtle rock spot with the "midgame" dialogue; before that it stands at the intro spot.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

public class Nanna : Npc
{
    public GameObject IntroPosition;
    public GameObject turtleRockPosition;
    public GameObject OutroPosition;

    void Start()
    {
        // The navigation agent is switched off so that the positions written in Update are not
        // moved by it.
        agent.enabled = false;
        SetMode(Modes.sitting);
    }

    void OnEnable()
    {
        SetMode(Modes.sitting);
    }

    void Update()
    {
        var gameState = Game.Instance.state;

        // Deactivating the object also stops this Update, so after the outro stage it cannot
        // re-enable itself.
        gameObject.SetActive(gameState.stage != GameState.Stage.didOutro);

        // Checked before the cable car quest so that the later story position wins when both
        // quests are completed.
        if (Game.Instance.quest.isCompleted(Quest.Id.bringCrown))
        {
            transform.position = OutroPosition.transform.position;
            transform.rotation = OutroPosition.transform.rotation;
            return;
        }

        if (Game.Instance.quest.isCompleted(Quest.Id.fixCableCar))
        {
            transform.position = turtleRockPosition.transform.position;
            transform.rotation = turtleRockPosition.transform.rotation;
            state.dialogueBlock = "midgame";
            return;
        }

        transform.position = IntroPosition.transform.position;
        transform.rotation = IntroPosition.transform.rotation;
    }
}
