/*
 * Playing the guitar starts its sound, ends the interaction at once, and unlocks the ROCKSTAR
 * achievement.
 */
using UnityEngine;
using static Game;

public class Guitar : MonoBehaviour
{
    public AudioSource audioSource;

    public void OnInteractionStart(Interactable interactable)
    {
        audioSource.Play();
        interactable.InteractionEnd();
        Instance.SetAchievement("ROCKSTAR");
    }
}
