/*
 * Moves a collectable firefly around its spawn point and makes it glow with a flicker. It can be
 * caught only at night. Each time it reaches its target it picks a new one. It flees from a close
 * player, moves away when the player is near, rests on the ground when tired and drifts back when
 * it strays far from where it started. Between targets it glides toward the target, whose position
 * jitters.
 */
using UnityEngine;

public class Firefly : Item
{
	public float speed;

	/// <summary>
	/// Energy starts at 1 and drops by 0.1 per flight from a close player, so about ten flights
	/// make the firefly rest.
	/// </summary>
	public float energy;

	public AudioSource audioSource;

	public Light pointLight;

	private float initialIntensity;

	private Vector3 startPosition;

	private Vector3 targetPosition;

	private float restDuration;

	private float restCounter;

	private Interactable interactable;

	private void Start()
	{
		initialIntensity = pointLight.intensity;
		startPosition = base.transform.position;
		targetPosition = base.transform.position;
		energy = 1f;
		audioSource.pitch = Random.Range(1f, 1.2f);
		base.gameObject.SetActive(!state.collected);
		interactable = GetComponent<Interactable>();
	}

	private void Update()
	{
		Player player = Game.Instance.player;
		float distanceToPlayer = Vector3.Distance(base.transform.position, player.transform.position);
		float distanceToTarget = Vector3.Distance(base.transform.position, targetPosition);
		float distanceToStart = Vector3.Distance(base.transform.position, startPosition);
		bool isPlayerNear = distanceToPlayer < 5f;
		bool isPlayerClose = distanceToPlayer < 2f;
		bool reachedTarget = distanceToTarget < 0.05f;
		bool isTired = energy <= 0f;
		// Rest time counts up only while the firefly sits at its target, so a new rest begins when
		// restCounter is reset to 0.
		bool isResting = restCounter < restDuration;
		bool isFarFromStart = distanceToStart > 3f;
		interactable.interactable = !Game.Instance.weather.isDay;
		if (reachedTarget)
		{
			if (isPlayerClose)
			{
				targetPosition = GetRandomPosition(randomRange: 0.5f);
				// When fleeing, the new target is placed two units along the player's facing
				// direction, near a point within 0.5 units of the old target.
				targetPosition += player.transform.forward * 2f;
				energy -= 0.1f;
			}
			else if (isPlayerNear)
			{
				targetPosition = GetRandomPosition();
			}
			else if (isTired)
			{
				energy = 1f;
				targetPosition = GetRandomPosition(grounded: true);
				restDuration = Random.Range(2f, 5f);
				restCounter = 0f;
			}
			else if (isResting)
			{
				restCounter += Time.deltaTime * Time.timeScale;
			}
			else if (isFarFromStart)
			{
				Vector3 directionToStart = startPosition - base.transform.position;
				// A firefly more than 3 units from its start aims at a random point shifted one
				// unit toward its start.
				targetPosition = GetRandomPosition() + Vector3.Normalize(directionToStart);
			}
			else
			{
				targetPosition = GetRandomPosition();
			}
		}
		else
		{
			targetPosition += Wiggle(0.05f);
			// Dividing by the distance keeps each step near 0.02 × speed × scaled delta time long
			// whatever the distance, so the firefly flies at a steady speed. Lerp limits the step
			// so it never goes past the target.
			base.transform.position = Vector3.Lerp(base.transform.position, targetPosition, 0.02f / distanceToTarget * speed * (Time.deltaTime * Time.timeScale));
		}
		// The start x offsets the time so fireflies flicker out of step.
		float time = Time.time + startPosition.x;
		float flicker = time.Wiggle(8.05f, 0.6f, 1.4f);
		pointLight.intensity = initialIntensity * flicker;
		// The flicker scales both the light's intensity and its transform size.
		pointLight.transform.localScale = Vector3.one * flicker;
	}

	private Vector3 GetRandomPosition(bool grounded = false, float randomRange = 1f)
	{
		// Picks a point within ±randomRange on x and z around the current target, 50 units up,
		// then casts a ray down up to 100 units to find the ground.
		Vector3 position = new Vector3(Random.Range(-randomRange, randomRange), 50f, Random.Range(-randomRange, randomRange));
		position.x += targetPosition.x;
		position.z += targetPosition.z;
		if (Physics.Raycast(position, -Vector3.up, out var hitInfo, 100f))
		{
			// If the ray hits, the point is placed on the ground, and 0.3 to 1.5 units above it
			// unless grounded is set. If nothing is hit, the height stays at 50.
			position.y = hitInfo.point.y;
			if (!grounded)
			{
				position.y += Random.Range(0.3f, 1.5f);
			}
		}
		return position;
	}

	private Vector3 Wiggle(float intensity = 0.1f)
	{
		// The random offset is only on the horizontal plane; y is always 0.
		return new Vector3(Random.Range(-intensity, intensity), 0f, Random.Range(-intensity, intensity));
	}
}
