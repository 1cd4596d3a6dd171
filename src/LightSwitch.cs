/*
 * Switches a light and its optional halo for night, either by fading the intensity against the
 * weather's daylight value or by following the day flag.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightSwitch : MonoBehaviour
{
    public bool useDaylight;
    public GameObject halo;

    private Light li;
    private float initialIntensity;

    void Start()
    {
        li = GetComponent<Light>();
        initialIntensity = li.intensity;
    }

    void Update()
    {
        if (useDaylight)
        {
            li.intensity = initialIntensity * (1 - Game.Instance.weather.dayLight);
            // Example: an initial intensity of 2 with dayLight 0.96 gives 0.08, which is below the
            // 0.1 cutoff, so the light and halo are off.
            li.enabled = li.intensity > 0.1f;

            if (halo != null)
            {
                halo.SetActive(li.intensity > 0.1f);
            }
        }
        else
        {
            li.enabled = !Game.Instance.weather.isDay;

            if (halo != null)
            {
                halo.SetActive(!Game.Instance.weather.isDay);
            }
        }
    }
}
