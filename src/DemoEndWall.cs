/*
 * Ends the demo when any collider enters this trigger.
 */
using UnityEngine;

public class DemoEndWall : MonoBehaviour
{
	public Demo demo;

	void OnTriggerEnter(Collider other)
	{
        demo.End();
	}
}
