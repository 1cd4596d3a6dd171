using UnityEngine;

// Flame whose owner sets on and lightIntensity every frame (the player by skill, a campfire by
// fire state and fuel); the torch passes them to its light and particles.
public class Torch : MonoBehaviour
{
    public bool on = true;
    public float lightIntensity = 1f;
    public ParticleSystem flameParticleSystem;
    public Light flameLight;

    void Update()
    {
        // An unlit torch keeps its light component but gives no light and emits no flame.
        flameLight.intensity = on ? lightIntensity : 0f;

        var emission = flameParticleSystem.emission;
        emission.enabled = on;
    }
}
