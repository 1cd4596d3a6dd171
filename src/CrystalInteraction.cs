/*
 * Plays a musical note on a crystal when interacted with and passes the note to the Mountain Heart
 * riddle if one is assigned. Its light pulses slowly all the time.
 */
using UnityEngine;

public class CrystalInteraction : MonoBehaviour
{
	public Light pointLight;

	public float initialIntensity;

	/// <summary>
	/// The note is in semitones relative to the clip's own pitch.
	/// </summary>
	public float note;

	public bool useRandomPitch;

	public MountainHeartRiddle mountainHeartRiddle;

	private float randomPitch;

	private AudioSource audioSource;

	private void Start()
	{
		initialIntensity = pointLight.intensity;
		audioSource = GetComponent<AudioSource>();
		// Chosen once per crystal, so repeated notes from the same crystal keep the same slight
		// detuning.
		randomPitch = Random.Range(0.9f, 1.1f);
	}

	public void OnInteractionStart(Interactable interactable)
	{
		float noteOffset = 0f;
		// Pitch doubles every 12 semitones: note 12 gives pitch 2, note -12 gives 0.5, and note 0
		// leaves the clip unchanged.
		audioSource.pitch = Mathf.Pow(2f, (note + noteOffset) / 12f);
		if (useRandomPitch)
		{
			audioSource.pitch *= randomPitch;
		}
		audioSource.Play();
		if (mountainHeartRiddle != null)
		{
			// The cast truncates a fractional note toward zero before it reaches the riddle.
			mountainHeartRiddle.AddNote((int)note);
		}
		interactable.InteractionEnd();
	}

	private void Update()
	{
		// Intensity swings by ±0.2 around its starting value with a period of about 3.14 s of real
		// time. The x position shifts the phase, so crystals at different places pulse out of
		// step.
		pointLight.intensity = initialIntensity + Mathf.Sin(Time.realtimeSinceStartup * 2f + base.transform.position.x * 0.3f) * 0.2f;
	}
}
