/*
 * Freezes the player's controller and loads the configured map when an object tagged Player enters
 * the trigger.
 */
using UnityEngine;

public class LoadMapTrigger : MonoBehaviour
{
    public Game.Map map;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Game.Instance.player.controller.freeze = true;
            Game.Instance.LoadMap(map);
        }
    }
}
