/*
 * Each frame, moves the firefly and dust particle systems to the player and sets their emission
 * rates from the weather's daylight value using Remap, with daylight 0 to 0.1 driving fireflies
 * and 0.3 to 1 driving dust.
 */
using UnityEngine;

public class Atmosphere : MonoBehaviour
{
    public ParticleSystem fireflies, dust;

    private void Update()
    {
        Player player = Game.Instance.player;

        float dayLight = Game.Instance.weather.dayLight;

        fireflies.gameObject.transform.position = player.transform.position;
        dust.gameObject.transform.position = player.transform.position;

        var firefiliesEmission = fireflies.emission;
        firefiliesEmission.rateOverTime = dayLight.Remap(0f, 0.1f, 3f, 0f);

        var dustEmission = dust.emission;
        dustEmission.rateOverTime = dayLight.Remap(0.3f, 1f, 0f, 50f);
    }
}
