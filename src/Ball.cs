/*
 * Interacting kicks the ball directly away from the player with a fixed force, then ends the
 * interaction at once.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public float kickForce;
    public Rigidbody rb;

    public void OnInteractionStart(Interactable interactable)
    {
        // The direction keeps its vertical part, so the kick also lifts or presses down when the
        // heights differ.
        Vector3 dir = Vector3.Normalize(transform.position - Game.Instance.player.transform.position);
        rb.AddForce(dir * kickForce);
        interactable.InteractionEnd();
    }
}
