/*
 * Opens the door animation when an object tagged GameController enters the trigger and closes it
 * when one leaves.
 */
using UnityEngine;

public class MineDoor : MonoBehaviour
{
    public Animator animator;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("GameController"))
        {
            animator.SetBool("open", true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("GameController"))
        {
            animator.SetBool("open", false);
        }
    }
}
