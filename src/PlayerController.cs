/*
 * Moves the player with a rigidbody on each physics step. FixedUpdate runs, in order, surface
 * detection, a fall rescue, mode and acceleration from input, smoothed movement and effects.
 * Sphere overlaps fill the colliding flags that Controls turns into a mode. Move then eases toward
 * that acceleration and writes the resulting position into the shared game state. Jump is called
 * from outside and acts only on the ground; the freeze flag and an open window both block input.
 */
using UnityEngine;
using System.Linq;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Sent to the animator as an integer, so reordering or inserting members changes the values
    /// the animator receives.
    /// </summary>
    public enum Modes
    {
        idling,
        walking,
        running,
        flying,
        gliding,
        flapping,
        falling,
        swimming,
        floating,
        jumping,
        sitting
    };

    /// <summary>
    /// While set, input is zeroed, turning and movement are skipped, and Jump does nothing.
    /// </summary>
    public bool freeze = false;
    public float jumpForce;
    public float accelerationFactor;
    public Vehicule vehicule;
    public Modes mode;
    public Vector3 velocity;
    public Vector3 acceleration;
    public ParticleSystem rippleFx;
    public ParticleSystem dustFx;
    public PlayerAudioController playerAudioController;
    public Rigidbody rb;
    public WingTrails wingTrails;
    public Animator animator;
    public Transform groundSphere;
    public Transform wallSphere;
    /// <summary>
    /// Set by OnCollisionStay and cleared at the end of each FixedUpdate, so it holds only while a
    /// contact persists between steps.
    /// </summary>
    public bool colliding;
    public bool collidingGround;
    public bool collidingWater;
    public bool collidingWall;

    /// <summary>
    /// Eased toward acceleration by 20% of the gap per step, which gives gradual starts and stops.
    /// </summary>
    Vector3 smoothedAcceleration;
    Vector3 smoothedForward;
    /// <summary>
    /// Starts at the zero vector, so the first velocity is measured from the origin.
    /// </summary>
    Vector3 previousPosition;

    void FixedUpdate()
    {
        // The surface flags must be refreshed before SecurityNet and Controls read them, and Move
        // must follow Controls so that it uses this step's acceleration.
        DetectSurface();
        SecurityNet();
        Controls();
        Move();
        Fxs();
        colliding = false;
        animator.SetInteger("mode", (int)mode);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Water"))
        {
            playerAudioController.Play("Splash", 0.4f);
        }
        else
        {
            var relativeVelocity = collision.relativeVelocity.magnitude;

            // Impacts at 3 or below are silent. Volume scales up to 15, so a relative speed of 9
            // plays at 0.6 and anything from 15 up plays at full volume.
            if (relativeVelocity > 3)
            {
                var volume = Mathf.Clamp(relativeVelocity / 15, 0, 1);
                playerAudioController.Play("ImpactGround", 0.4f, volume);
                dustFx.Emit(5);
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        colliding = true;
    }

    void Controls()
    {
        Vector2 moveVector = Game.Instance.GetMoveVector();
        var previousMode = mode;

        // Zeroing input instead of returning still lets the mode settle, for example to idling or
        // falling, while frozen or while a window is open.
        if (freeze || Game.Instance.activeWindow != null)
            moveVector = Vector2.zero;

        var moving = moveVector != Vector2.zero;
        var grounded = collidingGround;
        var floating = collidingWater;
        var falling = !collidingGround;

        // Later checks override earlier ones. For example, grounded and moving in water ends as
        // swimming, and a wall contact on land forces idling, while in water it forces floating.
        mode = Modes.idling;
        acceleration = Vector3.zero;

        if (falling)
            mode = Modes.falling;

        if (grounded)
            mode = Modes.idling;

        if (grounded && moving)
            mode = Modes.walking;

        if (floating)
            mode = Modes.floating;

        if (floating && moving)
            mode = Modes.swimming;


        if (grounded && collidingWall)
            mode = Modes.idling;

        if (falling && collidingWall)
            mode = Modes.falling;

        if (floating && collidingWall)
            mode = Modes.floating;

        // Only walking, swimming and falling take input as acceleration.
        if (mode != Modes.idling && mode != Modes.floating)
            acceleration = new Vector3(moveVector.x, 0, moveVector.y);


        if (mode == Modes.running)
            acceleration *= 3;

        else if (mode == Modes.gliding)
            acceleration *= 3;

        else if (mode == Modes.swimming)
            acceleration *= 1.5f;

        else if (mode == Modes.falling && collidingWall)
            acceleration *= 0;

        else if (mode == Modes.falling && collidingGround)
            acceleration *= 0;

        else
            acceleration *= 2.4f;


        // For example, walking with input (1, 0), the athletism skill and an accelerationFactor of
        // 2 gives 1 × 2.4 × 1.25 × 2 = 6.
        if (IsAthlete())
            acceleration *= 1.25f;

        acceleration *= accelerationFactor;

        // With no input this is zero, so smoothedForward shrinks toward zero but keeps its
        // direction and the player keeps facing the last heading.
        Vector3 forward = new Vector3(moveVector.x, 0, moveVector.y).normalized;

        // this is to smoothout the rotation

        smoothedForward = Vector3.Lerp (smoothedForward, forward, 0.1f * accelerationFactor);

        // Skipped at exactly zero, because assigning a zero forward vector has no direction.
        if (!freeze && smoothedForward != Vector3.zero)
            transform.forward = smoothedForward;

        // For walking, the animation speed is half the acceleration; the 6 from the example above
        // gives 3.
        if (mode == Modes.walking)
            animator.SetFloat("speed", acceleration.magnitude / 2);
        else
            animator.SetFloat("speed", 1);

        // Audio is told only about real changes, with both modes, so the splash check can see
        // where the player came from.
        if (mode != previousMode)
            playerAudioController.ModeChange(previousMode, mode);
    }


    public void Jump()
    {       
        if (vehicule != null)
            return;

        if (freeze)
            return;

        if (Game.Instance.activeWindow != null)
            return;

        Vector3 dir = Vector3.up;
        // A local copy, so the athlete boost of 1.2 times never changes the configured field.
        var jumpForce = this.jumpForce;

        if (IsAthlete())
            jumpForce *= 1.2f;

        if (collidingGround)
        {
            // VelocityChange ignores mass, so the jump height does not depend on the rigidbody's
            // mass.
            rb.AddForce(dir * jumpForce, ForceMode.VelocityChange);
            animator.SetTrigger("jump");
            playerAudioController.Play("Jump", 0.2f);
        }
    }

    void Move()
    {
        // Freezing also stops position saving and the velocity update.
        if (freeze)
            return;

        // Applied only when a ground object exists, and before the new position is read.
        Game.Instance.ground?.Clamp(transform);

        Vector3 newPosition = transform.position;

        // From rest toward an acceleration of 6, the steps give 1.2, then 2.16, then 2.93, closing
        // 20% of the remaining gap each time.
        smoothedAcceleration = Vector3.Lerp(smoothedAcceleration, acceleration, 0.2f);

        newPosition += smoothedAcceleration * (Time.deltaTime * Time.timeScale);

        // apply velocity
        rb.MovePosition(newPosition);

        // Velocity is derived from the actual change in position rather than read from the
        // rigidbody.
        velocity = (transform.position - previousPosition) / (Time.deltaTime * Time.timeScale);
        previousPosition = transform.position;

        // Written every step; Player.Awake reads it back on load.
        Game.Instance.state.playerPosition = transform.position;
    }

    bool IsAthlete()
    {
        // The athletism skill counts only when the state does not disable it.
        return (Game.Instance.state.skills.Contains(Game.SkillID.athletism) && !Game.Instance.state.disableAthlete);
    }

    void DetectSurface()
    {
        // Uses the same exclusions for both overlap spheres.
        int mask = ~Physics.IgnoreRaycastLayer & ~(1 << 12); // (not the ignore raycast layer) & (not the glider layer)
        Player player = Game.Instance.player;

        var colliders = Physics.OverlapSphere(groundSphere.position, groundSphere.localScale.x / 2, mask);
        // Needs more than one collider in the ground sphere; a single overlap is not treated as
        // ground.
        collidingGround = (colliders.Length > 1);

        var wallColliders = Physics.OverlapSphere(wallSphere.position, wallSphere.localScale.x / 2, mask);
        // Any single collider in the wall sphere counts as a wall.
        collidingWall = (wallColliders.Length > 0);

        // Water is detected only among the ground-sphere colliders.
        collidingWater = colliders.Any(g => g.gameObject.CompareTag("Water"));
        
        LayerMask layerMask = LayerMask.GetMask("CampBoundaries");
        // The ray starts 4 units above the player and reaches 6 units down, so a camp boundary
        // counts from 4 units above to 2 units below the player.
        if (Physics.Raycast(transform.position + Vector3.up * 4, -Vector3.up, out RaycastHit hitInfo, 6, layerMask))
        {        
            CampBoundaries boundaries = hitInfo.collider.GetComponent<CampBoundaries>();
            // Enter is called only when the camp under the player differs from the current one,
            // not on every step.
            if (player.currentCamp != boundaries.camp)
                boundaries.camp.Enter();
        }
        
        else if (Game.Instance.player.currentCamp != null)
            Game.Instance.player.currentCamp.Exit();
    }

    void SecurityNet()
    {
        // Runs only while airborne; on ground or water nothing changes.
        if (collidingGround || collidingWater)
            return;

        var position = transform.position;

        // Below -50 the height is reset to 0 before the raycasts, and since the position is
        // written back at the end, the reset applies even when no rescue happens.
        if (position.y < -50)
            position.y = 0;

        int mask = ~(1 << 12); // not the glider layer

        // first we fire a raycast from current position directly at the ground.
        bool groundBelow = Physics.Raycast(position, -Vector3.up, Mathf.Infinity, mask);

        // When nothing lies below, a second ray is cast from 100 units higher. If it hits, the
        // player is placed on that point with its velocity zeroed; for example, after falling into
        // a gap, the player lands on the surface above.
        if (!groundBelow && Physics.Raycast(position + Vector3.up * 100, -Vector3.up, out RaycastHit hit, Mathf.Infinity, mask))
        {
            rb.velocity = Vector3.zero;
            position = hit.point;
            Debug.Log("saved from falling into the abyss");
        }

        transform.position = position;
    }

    void Fxs()
    {
        var emissionModule = dustFx.emission;

        // Dust is emitted per distance travelled only while walking or running, and ripples only
        // while swimming or floating.
        if (mode == Modes.walking || mode == Modes.running)
        {
            emissionModule.rateOverDistanceMultiplier = 3;
        }
        else
        {
            emissionModule.rateOverDistanceMultiplier = 0;
        }

        var emissionModuleRipple = rippleFx.emission;

        if (mode == Modes.swimming || mode == Modes.floating)
        {
            emissionModuleRipple.rateOverDistanceMultiplier = 3;
        }
        else
        {
            emissionModuleRipple.rateOverDistanceMultiplier = 0;
        }
    }
}
