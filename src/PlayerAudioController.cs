/*
 * Switches the feet audio source whenever the controller's movement mode changes. Walking,
 * running, flying and swimming set a clip and a pitch and restart playback. Gliding only sets its
 * clip and pitch, and any other mode stops the source.
 */
using UnityEngine;

public class PlayerAudioController : SoundManager
{
    public PlayerController controller;
    public AudioSource audioSourceFeet;
    public AudioClip footstepsOnGrass;
    public AudioClip gliding;
    public AudioClip swimming;
    public AudioClip flapping;
    public GameObject waterSplashFX;

    public void ModeChange(PlayerController.Modes previousMode, PlayerController.Modes mode)
    {
        // Reset first, so a mode that sets no pitch, such as walking, plays at normal speed.
        audioSourceFeet.pitch = 1;

        if (mode == PlayerController.Modes.walking)
        {
            audioSourceFeet.clip = footstepsOnGrass;
            audioSourceFeet.Play();
        }
        else if (mode == PlayerController.Modes.running)
        {
            audioSourceFeet.clip = footstepsOnGrass;
            // Running reuses the grass footsteps, played 1.6 times faster.
            audioSourceFeet.pitch = 1.6f;
            audioSourceFeet.Play();
        }
        else if (mode == PlayerController.Modes.gliding)
        {
            audioSourceFeet.clip = gliding;
            audioSourceFeet.pitch = 1.5f;
        }
        else if (mode == PlayerController.Modes.flying)
        {
            audioSourceFeet.clip = flapping;
            audioSourceFeet.pitch = 1.2f;
            audioSourceFeet.Play();
        }

        else if (mode == PlayerController.Modes.swimming)
        {
            audioSourceFeet.clip = swimming;
            audioSourceFeet.pitch = 1.5f;
            audioSourceFeet.Play();

            // The splash effect spawns only when swimming begins from a mode other than floating,
            // for example when falling straight into water, not when starting to swim from rest.
            if (previousMode != PlayerController.Modes.floating)
                Instantiate(waterSplashFX, transform.position, Quaternion.identity);
        }

        else
            audioSourceFeet.Stop();
    }
}
