/*
 * Monolith conversation that can repair the mountain heart. The player is frozen, and the dialogue
 * runs from the stored block, or from "monolithWithHeart" when the heart is in the inventory. The
 * block the dialogue ends in is saved for the next visit. Ending in "fixHeart" plays the repair
 * cinematic, swaps the heart for 100 coins, moves talia, sets fixedMountainHeart and refreshes the
 * scene. SetEnv maps that single game-state flag onto lights, particles, heartbeat, exit door and
 * wagon, and Start calls it so the scene matches the saved state.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;

public class MountainHeartMonolith : Dialoguable
{
    public PlayableDirector mountainHeartRepaired;
    public GameObject repairedLights;
    public GameObject brokenLights;
    public GameObject mountainHeart;
    public ParticleSystem particles;
    public AudioSource heartBeat;
    public Animator exitDoor;
    public GameObject exitWagon;
    public Transform TaliaEndPosition;
    public Talia talia;

    void Start()
    {
        SetEnv();
    }

    public override async UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        Player player = Game.Instance.player;

        player.controller.freeze = true;
        GameState gameState = Game.Instance.state;

        bool hasHeart = Game.Instance.state.inventory.Contains(Game.ItemType.mountainHeart);
        bool fixedHeart = false;

        if (hasHeart)
        {
            // Holding the heart overrides any stored block.
            state.block = "monolithWithHeart";
        }

        string endBlock = await interactable.DialogueStart(state.block);

        // Saving the end block means a later visit resumes wherever this conversation finished.
        state.block = endBlock;

        if (state.block == "fixHeart")
        {
            mountainHeart.SetActive(true);

            // The heart is shown 700 ms before the cinematic starts.
            await UniTask.Delay(700);

            await Game.Instance.PlayCinematic(mountainHeartRepaired, false);

            // The heart has left the inventory by this point, so the next visit starts at
            // "fixedHeart".
            state.block = "fixedHeart";
            fixedHeart = true;

            talia.state.dialogueBlock = "last";
            Game.Instance.RemoveInventory(Game.ItemType.mountainHeart);
            Game.Instance.AddInventory(Game.ItemType.coin, 100);

            talia.transform.position = TaliaEndPosition.position;
            talia.transform.rotation = TaliaEndPosition.rotation;

            gameState.fixedMountainHeart = true;

            SetEnv();
        }
        // The player is released before the 4 second wait, so they can move while the notification
        // is pending.
        player.controller.freeze = false;
        interactable.InteractionEnd();

        // Will still show after dev leaves crystal island ;)
        if (fixedHeart)
        {
            await UniTask.Delay(4000);
            // Activate buildings: Crystals
            Game.Instance.CreateNotification(Game.Instance.Translate("new_building_available", Game.Instance.Translate("building_crystals_title")));
        }
    }
    
    /// <summary>
    /// Can be called any number of times; every object follows the current fixedMountainHeart flag.
    /// </summary>
    public void SetEnv()
    {
        mountainHeart.SetActive(Game.Instance.state.fixedMountainHeart);
        particles.gameObject.SetActive(Game.Instance.state.fixedMountainHeart);

        repairedLights.SetActive(Game.Instance.state.fixedMountainHeart);
        brokenLights.SetActive(!Game.Instance.state.fixedMountainHeart);

        heartBeat.enabled = Game.Instance.state.fixedMountainHeart;

        exitDoor.SetBool("open", Game.Instance.state.fixedMountainHeart);
        exitWagon.SetActive(Game.Instance.state.fixedMountainHeart);
    }
}
