/*
 * Turns a trunk's light, particles and sound on when dayLight drops below 0.2. While they are on,
 * it flickers the light and drifts it around a point 0.6 above the trunk.
 */
using UnityEngine;
using static Game;

public class GlowingTrunk : MonoBehaviour
{
    public bool on;
    public Light glowingLight;
    public ParticleSystem floatingParticules;
    public float lightIntensity;
    public AudioSource source;

    float offset;

    void Start()
    {
        // Random phase between 0 and 10, so that separate trunks do not flicker in sync.
        offset = Random.value * 10;
    }

    void Update()
    {
        var weather = Game.Instance.weather;
        var dayLight = weather.dayLight;
        if (dayLight < 0.2f) on = true;
        else on = false;
        glowingLight.enabled = on;
        floatingParticules.gameObject.SetActive(on);
        var emission = floatingParticules.emission;
        // The rate rises as light falls; at dayLight 0.1 it is 225 per second.
        emission.rateOverTime = (1 - dayLight) * 250;
        source.mute = !on;

        if (on)
        {
            var time = Time.time;
            var rand = Mathf.Sin(time * .154f + offset * 1);
            rand *= Mathf.Sin(time * 7.257f + offset * 1.247f);
            rand *= Mathf.Sin(time * 3.493f + offset * 3.015f);
            // The product of three sines lies between -1 and 1, so intensity varies between 0.5
            // and 1.5 times lightIntensity.
            var intensity = lightIntensity + rand * lightIntensity * .5f;
            glowingLight.intensity = intensity;

            var noiseX = Mathf.PerlinNoise(Time.time/2, transform.position.y) - 0.5f;
            var noiseZ = Mathf.PerlinNoise(Time.time/4.54f, transform.position.y) - 0.5f;
            var newPos = new Vector3(noiseX * 0.5f, 0.6f, noiseZ * 0.5f);
            glowingLight.gameObject.transform.localPosition = newPos;
        }
    }
}
