/*
 * Spins a pylon's pulleys and scales their sound from the station's speed every frame. The big
 * wheel turns about its own Y axis, and the left and right wheel sets turn in opposite directions
 * about Z.
 */
using UnityEngine;

public class CableCarPylon : MonoBehaviour
{
    public CableCarStation cableCarStation;
    public GameObject[] wheelsLeft;
    public GameObject[] wheelsRight;
    public GameObject bigWheel;

    public AudioSource wheelsSound;
    public AudioSource bigWheelSound;

    void Update()
    {
        // An absolute speed of 1.4 gives full volume, and Unity keeps AudioSource volume within 0
        // to 1.
        float volume = Mathf.Abs(cableCarStation.speed) / 1.4f;

        bigWheel.transform.Rotate(0f, cableCarStation.speed * 5f, 0f, Space.Self);

        foreach (GameObject wheel in wheelsLeft)
        {
            wheel.transform.Rotate(0f, 0f, -cableCarStation.speed * 60f, Space.Self);
        }

        foreach (GameObject wheel in wheelsRight)
        {
            wheel.transform.Rotate(0f, 0f, cableCarStation.speed * 60f, Space.Self);
        }

        wheelsSound.volume = volume;
        bigWheelSound.volume = volume;
    }
}
