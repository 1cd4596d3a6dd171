using System.Collections.Generic;
using UnityEngine;

// Plays sounds by clip name on one audio source; PlayerAudioController adds the player's feet
// loop.
public class SoundManager : MonoBehaviour
{
    public AudioSource audioSource;
    public List<AudioClip> clips = new List<AudioClip>();

    // Pitch varies at random by up to pitchSpread either way, e.g. 0.1 gives 0.9 to 1.1; UI sounds
    // pass 0 and keep the normal pitch.
    public void Play(string name, float pitchSpread = 0f, float volume = 1f)
    {
        AudioClip clip = clips.Find(c => c != null && c.name == name);

        if (clip == null)
        {
            Debug.LogWarning($"Sound '{name}' not found");
            return;
        }

        audioSource.pitch = 1f + Random.Range(-pitchSpread, pitchSpread);
        audioSource.volume = volume;
        audioSource.clip = clip;
        audioSource.Play();
    }
}
