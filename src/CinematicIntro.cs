/*
 * Runs the opening sequence for a new game. It fills in the skip hint with the bound Clear key
 * and, for a game at the notStarted stage, plays the intro cinematic. It then runs Nanna's
 * dialogue, starts the first quest and later shows a movement hint. Start launches Begin without
 * awaiting it, so the whole sequence runs asynchronously over several seconds.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class CinematicIntro : MonoBehaviour
{
	public PlayableDirector playableDirector;
	public Text skipIntro;
	public Nanna nanna;

	void Start()
	{
		Begin();
	}


	private async UniTaskVoid Begin()
	{
		GameState state = Game.Instance.state;

		#region KEYBINDING

		// Both capitalisations of the placeholder are replaced so either spelling in the text gets
		// the key name.
		skipIntro.text = skipIntro.text.Replace("$clearKey", Game.Instance.GetKeyName("Clear"));
		skipIntro.text = skipIntro.text.Replace("$ClearKey", Game.Instance.GetKeyName("Clear"));

        #endregion

		if (state.stage == GameState.Stage.notStarted)
		{
			if (!Game.Instance.flavour.convention)
			{
				// Convention builds skip the cinematic but still go through the dialogue and quest
				// steps below.
				await Game.Instance.PlayCinematic(playableDirector, true);
			}
				// The stage is advanced before the dialogue is awaited, so the intro counts as
				// done even if the steps below never finish.
				state.stage = GameState.Stage.didIntro;
				Interactable nannaInteractable = nanna.GetComponent<Interactable>();

                // The interaction is started only after Nanna's dialogue reports it is ready.
                await new WaitUntil(() => nannaInteractable.IsDialogueInitialized());

				nannaInteractable.InteractionEnter();
                
                try
                {
                    await nannaInteractable.InteractionStart();
                }
                catch
                {
                    Debug.Log("Intro dialogue dismissed");
                }

                await UniTask.Delay(500);
				Game.Instance.quest.Begin(Quest.Id.findSunshineCove);
				// The movement hint appears about six seconds after the quest starts.
				await UniTask.Delay(6000);
				Game.Instance.CreateNotification(Game.Instance.Translate("arrow_keys_to_move"), null);
		}
	}
}
