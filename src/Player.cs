/*
 * Handles the player's action input and per-frame status. Update derives torch visibility and
 * brightness, the weight limit and the backpack from day or night, vehicle use and skills. Action
 * chooses, in order, an active interactor, then the first nearby candidate, then a "pew". Hide,
 * Show and TalkToSelf set this component's freeze flag and the controller's, and together those
 * two flags block input.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

public class Player : MonoBehaviour
{
    public bool freeze = false;
    public List<Interactable> interactableCandidates = new List<Interactable>();
    public int maxWeight;
    public Animator animator;
    public Interactable interactor;
    public GameObject backpack;
    public GameObject head;
    public GameObject holder;
    public PlayerAudioController playerAudioController;
    public PlayerController controller;
    public Interactable selfInteractable;
    public GameObject kevin;
    public Torch torch;
    public Camp currentCamp;

    void Awake()
    {
        // Only a non-frozen player is moved to the saved position when it wakes.
        if (!freeze)
            transform.position = Game.Instance.state.playerPosition;
    }

    void Update()
    {
        Blink();

        // The torch is lit only at night and while not in a vehicle.
        var torchLit = !Game.Instance.weather.isDay && controller.vehicule == null;
        torch.gameObject.SetActive(torchLit);
        torch.flameLight.enabled = torchLit;

        // Skills are read again every frame, so gaining one takes effect at once: torch intensity
        // goes from 0.7 to 1.6, and max weight from 300 to 1000 with the backpack shown.
        var nightSkill = Game.Instance.state.skills.Contains(Game.SkillID.night);
        var backpackingSkill = Game.Instance.state.skills.Contains(Game.SkillID.backpacking);

        if (nightSkill)
            torch.lightIntensity = 1.6f;

        else
            torch.lightIntensity = 0.7f;

        if (backpackingSkill)
            maxWeight = 1000;

        else
            maxWeight = 300;

        backpack.SetActive(backpackingSkill);
    }

    public async void Action()
    {
        if (freeze)
            return;

        if (Game.Instance.activeWindow != null)
            return;

        // An interaction already in progress is continued before any new candidate is started.
        if (interactor)
        {
            playerAudioController.Play("Interaction");
            interactor.Interaction();
        }
        else if (interactableCandidates.Count > 0)
        {
            playerAudioController.Play("Interaction");
            await interactableCandidates[0].InteractionStart();
        }
        else
        {
            Pew();
        }
    }

    public void Pew()
    {
        playerAudioController.Play("Pew", 0.1f);
        Game.Instance.CreateCaption(Game.Instance.Translate("pew"), transform.position + Vector3.up, 0.5f, null);
        Game.Instance.state.pewCount++;
        // From the 200th pew on, SetAchievement is called on every pew.
        if (Game.Instance.state.pewCount >= 200)
            Game.Instance.SetAchievement("PEW_MASTER");
    }

    public void Blink()
    {
        // About a 3% chance per frame, so the blink rate follows frame rate: at 60 fps that is
        // roughly 1.8 blinks per second.
        if (Random.value > 0.97f)
            animator.SetTrigger("blink");
    }

    public void Hide()
    {
        freeze = true;
        controller.freeze = true;
        kevin.SetActive(false);
    }

    public void Show()
    {
        freeze = false;
        controller.freeze = false;
        kevin.SetActive(true);
    }

    public async UniTask<string> TalkToSelf(string dialogueBlock)
    {
        // Any current interactor is dismissed first, so the self-dialogue is the only interaction
        // running.
        controller.freeze = true;
        if (interactor != null)
        {
         interactor.InteractionDismiss();
        }
        selfInteractable.InteractionStart();
        string end = null;
        try
        {
            // A dialogue that throws is swallowed, so the method returns null and still unfreezes
            // the controller.
            end = await selfInteractable.DialogueStart(dialogueBlock);
        }
        catch
        {
            // nothing to do
        }
        // Cleared so that a later Action looks for candidates instead of continuing this dialogue.
        interactor = null;
        controller.freeze = false;
        return end;
    }
}
