/*
 * Carries the player along a spline in a wagon. Interaction start places and freezes the player,
 * parents them to the wagon and shows a throttle hint, then waits until FixedUpdate reaches the
 * end of the track. On each physics step, FixedUpdate adds throttle from the Jump action, applies
 * slope gravity and friction, moves along the spline and places the follower at that sample. Once
 * progress passes the spline length, the player is released, the rolling sound gives way to the
 * impact sound and the interaction ends.
 */
using Cysharp.Threading.Tasks;
using SplineMesh;
using UnityEngine;
using UnityEngine.InputSystem;

public class MineWagon : MonoBehaviour
{
    public Spline spline;
    public GameObject follower;
    public Transform playerPosition;
    public float friction;
    public float gravity;
    public float strength;
    public float maxSpeed;

    public AudioSource audioRolling;
    public AudioSource audioImpact;

    public Camera cam;

    [ReadOnly]
    public float speed;

    [ReadOnly]
    public float slope;

    [ReadOnly]
    private bool running = false;

    [ReadOnly]
    public float progress;
    
    public async UniTask OnInteractionStart(Interactable interactable)
    {
        running = true;
        // progress is reset for each ride; speed is set to 0 when a ride ends.
        progress = 0;

        Player player = Game.Instance.player;

        player.transform.position = playerPosition.position;
        player.transform.rotation = playerPosition.rotation;
        player.gameObject.transform.SetParent(transform);
        player.controller.freeze = true;

        Game.Instance.CreateNotification(Game.Instance.Translate("hint_mine_wagon_throttle", Game.Instance.GetKeyName("Jump")));

        audioRolling.Play();

        await UniTask.WaitUntil(() => !running);

        player.gameObject.transform.SetParent(null);
        player.controller.freeze = false;

        audioRolling.Stop();
        audioImpact.Play();

        interactable.InteractionEnd();
    }

    void FixedUpdate()
    {
        if (running)
        {
            if (Game.Instance.inputs.actions["Jump"].phase == InputActionPhase.Performed)
            {
                // Throttle only helps below half the top speed; for example, with maxSpeed 10 and
                // strength 0.5, it adds 0.5 per step while speed is under 5.
                if (speed < maxSpeed/2)
                {
                    speed += strength;
                }
            }

            // slope is the x component of the last sample's rotation quaternion, not an angle.
            speed += slope * gravity;
            // Friction removes that fraction of the speed on each step, for example 2 percent with
            // a friction of 0.02.
            speed -= speed * friction;

            speed = Mathf.Clamp(speed, -maxSpeed, maxSpeed);

            // Example: a speed of 5 moves 0.05 along the spline per step; a negative speed moves
            // backward, and only passing the far end stops the ride.
            progress += speed * 0.01f;

            if (progress > spline.Length)
            {
                running = false;
                speed = 0;
            }
            else
            {
                CurveSample sample = spline.GetSampleAtDistance(progress);
                follower.transform.localPosition = sample.location;
                follower.transform.localRotation = sample.Rotation;
                slope = sample.Rotation.x;
            }

            float s = Mathf.Abs(speed);

            // Example: a speed of 3.5 gives volume 0.5 and pitch 1.05.
            audioRolling.volume = Mathf.Clamp(s / 7, 0f, 1f);
            audioRolling.pitch = Mathf.Clamp(s / 10 + 0.7f, 0.7f, 1.4f);
        }
    }
}
