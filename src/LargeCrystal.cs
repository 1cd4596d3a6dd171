using UnityEngine;

/// <summary>
/// The hum pitch and the pulse rate are randomised per crystal, so neighbouring crystals don't
/// sound in unison.
/// </summary>
public class LargeCrystal : MonoBehaviour
{
    public AudioSource audioSource;
    
    private float randomPitch;
    private float initialVolume;
    private float randomPulsatingSpeed;

    // Start is called before the first frame update
    void Start()
    {
        randomPitch = Random.Range(0.2f, 0.6f);
        randomPulsatingSpeed = Random.Range(0.25f, 2);

        audioSource.pitch *= randomPitch;

        initialVolume = audioSource.volume;
    }

    // Update is called once per frame
    void Update()
    {
        // The volume swings between 0 and the initial volume.
        audioSource.volume = initialVolume * (Mathf.Sin(Time.time * randomPulsatingSpeed) + 1) / 2;
    }
}
