using UnityEngine;

public class Lighthouse : MonoBehaviour
{
    public Light spot;

    // Update is called once per frame
    void Update()
    {
        spot.enabled = !Game.Instance.weather.isDay;
        // Turns at 10 degrees per second scaled by timeScale, so it stops while the game is
        // paused.
        spot.gameObject.transform.Rotate(0, Time.deltaTime * Time.timeScale * 10, 0, Space.World);
    }
}
