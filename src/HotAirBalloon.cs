/*
 * Shown at start only once the meetAtPilgrimPeak quest is completed. Interacting seats the player
 * in the balloon, then waits until a dismiss or interaction end clears active, and then restores
 * the player at spawn. While active, FixedUpdate turns move input and Jump into forces on the
 * body, clamps it to the ground bounds, and copies its pose into state.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using static Game;
using static PlayerController;

public class HotAirBalloon : Vehicule
{
    public bool active;
    public float buoyancyForce;
    public float jumpForce;
    public float moveForce;
    public Transform spawn;
    public Rigidbody rb;

    void Start()
    {
        var visible = Instance.quest.isCompleted(Quest.Id.meetAtPilgrimPeak);
        gameObject.SetActive(visible);
    }

    public async UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        var player = Instance.player;
        player.gameObject.layer = 2; // ignore raycast
        player.controller.vehicule = this;
        player.controller.freeze = true;
        player.transform.position = seat.position;
        player.transform.rotation = seat.rotation;
        player.controller.mode = Modes.idling;
        // Parenting plus a kinematic body lets the player ride with the balloon without any
        // physics of their own.
        player.transform.SetParent(transform);
        player.controller.rb.isKinematic = true;
        active = true;
        Instance.cameraFollow.offsetFactor = 1.8f;

        string key = Instance.GetKeyName("Jump");
        string exit = Instance.GetKeyName("Clear");
        Instance.CreateNotification(Instance.Translate("balloon_commands_hint", key, exit));
        // Checks each frame until active is false, which OnInteractionDismiss or OnInteractionEnd
        // sets.
        await UniTask.WaitWhile(() => active);

        Instance.cameraFollow.offsetFactor = 1;
        player.controller.rb.isKinematic = false;
        player.transform.SetParent(null);
        player.transform.position = spawn.position;
        player.controller.vehicule = null;
        player.gameObject.layer = 0;
        player.controller.freeze = false;

        // dialogueBlock marks the tip as shown, so it appears only after the first ride.
        if (state.dialogueBlock != "did_notification")
        {
            Instance.CreateNotification(Instance.Translate("call_balloon_from_fires"));
            state.dialogueBlock = "did_notification";
        }

        Instance.SetAchievement("HOT_AIR_BALLOON");
        interactable.InteractionEnd();
    }

    public void OnInteraction(Interactable interactable)
    {
        Instance.player.Pew();
    }

    public void OnInteractionDismiss(Interactable interactable)
    {
        active = false;
    }

    public void OnInteractionEnd(Interactable interactable)
    {
        active = false;
    }

    void FixedUpdate()
    {
        // Buoyancy is applied on every physics step, even while the balloon is not active.
        rb.AddForce(Vector3.up * buoyancyForce);
        if (!active) return;

        // While a menu is open, the body is put to sleep and input is ignored; it is woken once
        // the menu closes.
        if (Instance.IsInMenu())
        {
            if (!rb.IsSleeping())
            {
                rb.Sleep();
            }
            return;
        }
        else
        {
            if (rb.IsSleeping())
            {
                rb.WakeUp();
            }
        }

        var inputs = Instance.inputs;
        var leftStick = Instance.GetMoveVector();
        var moveVector = new Vector3(leftStick.x, 0, leftStick.y);
        bool pressing = leftStick != Vector2.zero;
        bool action = inputs.actions["Jump"].phase == InputActionPhase.Performed;
        // With neither stick nor Jump pressed, a force of 8 pulls down against the buoyancy.
        if (!pressing && !action)
        {
            rb.AddForce(-Vector3.up * 8);
        }
        if (action)
        {
            rb.AddForce(Vector3.up * jumpForce);
        }
        rb.AddForce(moveVector * moveForce);

        // If ground is null, no clamping happens.
        Instance.ground?.Clamp(transform);
        state.position = transform.position;
        state.rotation = transform.rotation;
    }
}
