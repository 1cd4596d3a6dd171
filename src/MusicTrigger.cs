/*
 * Sets an audio source's volume every frame from four factors: how close the player is to a mesh
 * collider, the daylight level, a discovery fade and an external override. With a camp assigned,
 * the music stays silent until the camp is discovered. A coroutine then fades it in over five
 * seconds.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
    public AudioSource audioSource;

    public MeshCollider meshCollider;

    public float attenuationDistance;

    public float initialVolume;

    public Camp camp;

    private float OverrideVolume;

    void Start()
    {
        initialVolume = audioSource.volume;

        // With a camp, both the live volume and the fade factor start at 0, so Update stays silent
        // until discovery.
        if (camp != null)
        {
            audioSource.volume = 0;
            discoveredVolume = 0;
        }

    }

    /// <summary>
    /// Starts at 1 so music without a camp plays unfaded.
    /// </summary>
    float discoveredVolume = 1f;


    void Update()
    {
        // Discovered raises this factor above 0 in its first step, so the fade is started only
        // once.
        if (camp != null && camp.state.discovered && discoveredVolume == 0)
        {
            StartCoroutine(Discovered());
        }

        if (camp == null || camp.state.discovered)
        {
            var playerPosition = Game.Instance.player.transform.position;
            // The daylight factor is clamped to 0–1 and multiplies the volume, so it gates the
            // music by time of day.
            var enableMusic = Game.Instance.weather.dayLight.Remap(0.8f, 0.83f, 0, 1f);
            enableMusic = Mathf.Clamp01(enableMusic);

            // Measured to the nearest point on the collider rather than to its centre, so the
            // volume depends on how far the player is from the shape itself.
            var distanceVolume = Vector3.Distance(meshCollider.ClosestPoint(playerPosition), playerPosition).Remap(0, attenuationDistance, 1, 0);
            // An override of 1 mutes the music fully, and 0 leaves it unchanged.
            audioSource.volume = initialVolume * distanceVolume * enableMusic * discoveredVolume * (1f - OverrideVolume);
        }
    }

    public void SetOverrideVolume(float volume)
    {
        OverrideVolume = Mathf.Clamp(volume, 0f, 1f);
    }

    private System.Collections.IEnumerator Discovered()
    {
        float elapsed = 0f;
        float duration = 5f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // Linear over five seconds, so 2.5 s in gives 0.5. The final assignment pins it at
            // exactly 1.
            discoveredVolume = Mathf.Lerp(0f, 1f, elapsed / duration);
            yield return null;
        }

        discoveredVolume = 1f;
    }
}
