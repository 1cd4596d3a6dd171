/*
 * Scales an audio source's volume linearly with the player's distance to the nearest point of a
 * collider, so a large sound body fades out smoothly.
 */
using UnityEngine;

public class AudioSourceMesh : MonoBehaviour
{
    public AudioSource audioSource;
    public Collider coll;
    public float maxDistance;

    private void Update()
    {
        Player player = Game.Instance.player;
        float d = Vector3.Distance(coll.ClosestPoint(player.transform.position), player.transform.position);
        // Gives 1 when the player is on or inside the collider and 0 at maxDistance or beyond; for
        // example, with maxDistance 10 and d 4 the volume is 0.6.
        float v = (maxDistance - Mathf.Min(d, maxDistance)) / maxDistance;
        audioSource.volume = v;
    }
}
