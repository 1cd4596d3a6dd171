/*
 * When the player enters the trigger after Turtle Rock, this completes the Pilgrim Peak quest. It
 * then shows the hot air balloon, copies the main camera's background colour to the cutscene
 * camera and starts the outro cinematic.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CinematicOutro : MonoBehaviour
{
	public PlayableDirector playableDirector;
	public GameObject nanna;
	public HotAirBalloon hotAirBalloon;
	public Camera cam;

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player") && Game.Instance.state.stage == GameState.Stage.didTurtleRock && !Game.Instance.quest.isCompleted(Quest.Id.meetAtPilgrimPeak))
		{
			// Completing the quest first makes the condition above false, so the outro starts only
			// once.
			Game.Instance.quest.Complete(Quest.Id.meetAtPilgrimPeak);
			hotAirBalloon.gameObject.SetActive(true);
			cam.backgroundColor = Game.Instance.mainCamera.backgroundColor;
			// The cinematic is started without being awaited.
			Game.Instance.PlayCinematic(playableDirector, true);
		}
	}
}
