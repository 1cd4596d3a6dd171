/*
 * Turns a Ferris wheel while it is active, easing its speed up and down, and plays its music only
 * while active. The wheel counts as active when it has no Buildable or when its Buildable state is
 * active. The hooks are turned upright every frame so the cabins hang level.
 */
using UnityEngine;

public class FerrisWheel : MonoBehaviour
{
	public float speed;

	public float smoothSpeed;

	public GameObject wheel;

	public GameObject[] hooks;

	public GameObject music;

	private Buildable buildable;

	private void Start()
	{
		// Starts the wheel slightly turned, at 5 degrees.
		wheel.transform.Rotate(0f, 0f, 5f);
		buildable = GetComponent<Buildable>();
	}

	private void Update()
	{
		bool isActive;
		if (buildable == null)
		{
			isActive = true;
		}
		else
		{
			isActive = buildable.state.active;
		}
		music.SetActive(isActive);
		if (isActive)
		{
			speed = 10f;
		}
		else
		{
			speed = 0f;
		}
		// The speed eases 2% of the way to its target each frame; starting from 0 toward 10, it
		// reaches 0.2, then about 0.4, and so on. The easing depends on frame rate.
		smoothSpeed = Mathf.Lerp(smoothSpeed, speed, 0.02f);
		// The speed is applied in degrees per second of scaled game time, so pausing with
		// timeScale 0 stops the wheel.
		wheel.transform.Rotate(0f, 0f, smoothSpeed * (Time.deltaTime * Time.timeScale));
		foreach (GameObject hook in hooks)
		{
			hook.transform.up = Vector3.up;
		}
	}
}
