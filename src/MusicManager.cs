/*
 * Gathers the AudioSources on this object and its children at Start, replacing any set in the
 * inspector, and plays each one that has a clip.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioSource[] audioSources;

    void Start()
    {
        audioSources = GetComponentsInChildren<AudioSource>();

        foreach(AudioSource audioSource in audioSources)
        {
            if (audioSource.clip != null)
            {
                audioSource.Play();
            }
        }
    }
}
