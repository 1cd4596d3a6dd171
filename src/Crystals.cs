/*
 * Makes a decorative crystal buildable that becomes available once the Mountain Heart is fixed.
 * Its light pulses the same way as the interactive crystals, and its audio pitch is randomised
 * once at start.
 */
using UnityEngine;

public class Crystals : Buildable
{
	public Light pointLight;

	public float initialIntensity;

	private AudioSource audioSource;

	private void Start()
	{
		initialIntensity = pointLight.intensity;
		audioSource = GetComponent<AudioSource>();
		// Pitch is set once, between 0.9 and 1.1, so each crystal sounds slightly different.
		audioSource.pitch = Random.Range(0.9f, 1.1f);
	}

	private void Update()
	{
		pointLight.intensity = initialIntensity + Mathf.Sin(Time.realtimeSinceStartup * 2f + base.transform.position.x * 0.3f) * 0.2f;
	}

	public override bool IsAvailable()
	{
		return Game.Instance.state.fixedMountainHeart;
	}
}
