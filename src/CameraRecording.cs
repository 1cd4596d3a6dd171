/*
 * Moves this object to the player's position every frame; Start does nothing.
 */
using UnityEngine;

public class CameraRecording : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        transform.position = Game.Instance.player.transform.position;
    }
}
