/*
 * Lets the player operate a crane from its seat. Interaction start freezes the player and parents
 * them to the seat, turns on the lights and engine sounds, then waits until active is cleared by
 * the interaction ending or being dismissed. Meanwhile Update reads input each frame. Horizontal
 * movement turns the boom within its limits, vertical movement raises or lowers the hook and
 * resizes the cable to match, and holding Jump moves the trolley. Each Jump press reverses the
 * trolley's direction. When the wait ends, the player is moved to the spawn point, unparented and
 * unfrozen.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;

public class MineCrane : MonoBehaviour
{
    public bool active;
    public bool moveTroleyDir = false; //true for right, false for left;

    /// <summary>
    /// Limits on the boom's local Y angle in degrees; with both left at 0, the boom cannot turn.
    /// </summary>
    public float boomMinRotation = 0f;
    public float boomMaxRotation = 0f;

    public GameObject boom;
    public GameObject troley;
    public GameObject cable;
    public GameObject hook;

    public Transform troleyStartLimit;
    public Transform troleyEndLimit;
    public Transform hookDownLimit;

    public Transform seat;
    public Transform spawn;
    public Light[] lights;

    public AudioSource audioSourceBoom;
    public AudioSource audioSourceTroley;
    public AudioSource audioSourceHook;

    public AudioSource audioSourceStart;
    public AudioSource audioSourceLoop;
    public AudioSource audioSourceEnd;

    /// <summary>
    /// Values from the previous frame, compared so that each motion sound plays only while its part
    /// actually moves.
    /// </summary>
    private float previousBoomRotation;
    private float previousTroleyPosition;
    private float previoushookPosition;

    public async UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        Player player = Game.Instance.player;

        active = true;
        player.controller.freeze = true;

        // Lock player on seat
        player.transform.position = seat.transform.position;
        player.transform.forward = seat.transform.forward;
        // Keeping the world position while parenting makes the player follow the seat's transform
        // from here on.
        player.transform.SetParent(seat, true);

        foreach (Light light in lights)
        {
            light.enabled = true;
        }

        Game.Instance.cameraFollow.offsetFactor = 1.2f;

        audioSourceStart.Play();
        // The loop sound starts 500 ms after the start sound.
        await UniTask.Delay(500);
        audioSourceLoop.Play();

        await UniTask.WaitWhile(() => active);

        foreach (Light light in lights)
        {
            light.enabled = false;
        }

        // Motion sounds are switched off here because Update stops changing them once active is
        // false.
        audioSourceHook.enabled = false;
        audioSourceBoom.enabled = false;
        audioSourceTroley.enabled = false;

        Game.Instance.cameraFollow.offsetFactor = 1;

        // Expect limit touched, resume to default player position
        player.transform.position = spawn.transform.position;
        player.transform.forward = spawn.transform.forward;
        player.transform.SetParent(null);

        player.controller.freeze = false;

        // play endSound
        audioSourceLoop.Stop();
        audioSourceEnd.Play();
    }

    public void OnInteractionDismiss(Interactable interactable)
    {
        active = false;
    }

    public void OnInteractionEnd(Interactable interactable)
    {
        active = false;
    }

    void Update()
    {
        if (!active)
        {
            return;
        }
        // Get inputs
        PlayerInput inputs = Game.Instance.inputs;
        Vector2 moveVector = Game.Instance.GetMoveVector();
        string actionName = "Jump";
        bool moveTroley = inputs.actions[actionName].phase == InputActionPhase.Performed;
        bool moveTroleyDirChanged = inputs.actions[actionName].triggered;

        // Rotate boom clockwise
        boom.transform.Rotate(0, moveVector.x * 20 * Time.deltaTime, 0);

        //clamp rotation

        Vector3 boomRotationEuler = boom.transform.localEulerAngles;
        // The boom turns 20 degrees per second at full stick; localEulerAngles.y is reported
        // between 0 and 360, so the limits are compared in that range.
        boomRotationEuler.y = Mathf.Clamp(boomRotationEuler.y, boomMinRotation, boomMaxRotation);

        boom.transform.localEulerAngles = boomRotationEuler;
        //end clmap

        // Move hook up and down
        Vector3 hookPos = hook.transform.localPosition;
        // The hook stays between hookDownLimit's local y and -0.4, and the cable's Y scale is
        // derived from the clamped height.
        Vector3 cableScale = cable.transform.localScale;
        hookPos.y += moveVector.y * Time.deltaTime;
        hookPos.y = Mathf.Clamp(hookPos.y, hookDownLimit.localPosition.y, -0.4f);
        cableScale.y = ExtensionMethods.Remap(hookPos.y, -2.8f, -0.4f, 6.4f, 1f);

        hook.transform.localPosition = hookPos;
        cable.transform.localScale = cableScale;

        // Move troley left and right
        Vector3 troleyPos = troley.transform.localPosition;

        // The trolley moves 1 unit per second while Jump is held, toward negative x when
        // moveTroleyDir is true.
        troleyPos.x += (moveTroleyDir ? -1 : 1) * (moveTroley ? 1 : 0) * Time.deltaTime;
        // The end limit's local x is used as the minimum and the start limit's as the maximum.
        troleyPos.x = Mathf.Clamp(troleyPos.x, troleyEndLimit.localPosition.x, troleyStartLimit.localPosition.x);

        troley.transform.localPosition = troleyPos;

        // Play sound for changes
        audioSourceBoom.enabled = boomRotationEuler.y != previousBoomRotation;
        // Compared after clamping, so pushing against a limit leaves that part's sound off.
        audioSourceTroley.enabled = troleyPos.x != previousTroleyPosition;
        audioSourceHook.enabled = hookPos.y != previoushookPosition;

        // The reversal takes effect on the next frame's movement, not this one.
        if (moveTroleyDirChanged)
        {
            moveTroleyDir = !moveTroleyDir;
        }



        previousBoomRotation = boomRotationEuler.y;
        previousTroleyPosition = troleyPos.x;
        previoushookPosition = hookPos.y;
    }

}
