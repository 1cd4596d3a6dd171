/*
 * Closes the story when this object is enabled. It marks the outro as done, saves to the current
 * slot, fades the audio mixer to the Default snapshot over two seconds and shows the player again.
 */
using UnityEngine;

public class EndGameTrigger : MonoBehaviour
{
	private void OnEnable()
	{
		GameState gameState = Game.Instance.state;
		Settings settings = Game.Instance.settings;
		gameState.stage = GameState.Stage.didOutro;
		gameState.Save(gameState.slotName);
		settings.audioMixer.FindSnapshot("Default").TransitionTo(2f);
		Game.Instance.player.Show();
	}
}
