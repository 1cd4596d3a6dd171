/*
 * Sets the weather's cloud opacity to full while any collider is inside this trigger and back to
 * zero when one leaves.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		Game.Instance.weather.cloudOpacity = 1f;
	}

	private void OnTriggerExit(Collider other)
	{
		Game.Instance.weather.cloudOpacity = 0f;
	}
}
