/*
 * Parents the Player-tagged object to this platform while it is inside the trigger, so it is
 * carried along, and unparents it to the scene root on exit.
 */
using UnityEngine;

public class PlateformConstraint : MonoBehaviour
{
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
            collision.gameObject.transform.SetParent(gameObject.transform);
    }

    void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
            collision.gameObject.transform.SetParent(null);
    }
}
