/*
 * Enables the dirt-footstep audio only while the linked Npc is moving.
 */
using UnityEngine;

public class NpcAudioController : MonoBehaviour
{
    public AudioSource footstepOnDirt;
    public Npc npc;

    private void Update()
    {
        footstepOnDirt.enabled = npc.moving;
    }
}
