/*
 * Plays the Turtle Rock cinematic when the player enters the trigger at the didIntro stage. When
 * the cinematic finishes, it advances the stage and starts the Pilgrim Peak quest.
 */
using UnityEngine;
using UnityEngine.Playables;
using Cysharp.Threading.Tasks;

public class CinematicTurtleRock : MonoBehaviour
{
	public PlayableDirector playableDirector;
	public float soundVolume;


	private async UniTaskVoid OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			GameState gameState = Game.Instance.state;
			if (gameState.stage == GameState.Stage.didIntro)
			{
				await Game.Instance.PlayCinematic(playableDirector, true);
				// The stage changes only after the cinematic has finished playing.
				gameState.stage = GameState.Stage.didTurtleRock;
				Game.Instance.quest.Begin(Quest.Id.meetAtPilgrimPeak);
			}
		}
	}
}
