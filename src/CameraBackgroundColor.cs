/*
 * Copies the current weather background color to this object's Camera every frame.
 */
using UnityEngine;

public class CameraBackgroundColor : MonoBehaviour
{
    Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        cam.backgroundColor = Game.Instance.weather.backgroundColor;
    }
}
