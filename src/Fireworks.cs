/*
 * Sets the fireworks to run only in the evening. Every frame the buildable's active state,
 * particle emission, lights and audio follow the weather's evening flag, so any other change to
 * the active state is overwritten on the next frame.
 */
using UnityEngine;

public class Fireworks : Buildable
{
	public ParticleSystem firework;

	public GameObject lights;

	public AudioSource audioSource;

	private void Update()
	{
		bool isEvening = Game.Instance.weather.isEvening;
		state.active = isEvening;
		ParticleSystem.EmissionModule emission = firework.emission;
		emission.enabled = isEvening;
		lights.SetActive(isEvening);
		audioSource.enabled = isEvening;
	}
}
