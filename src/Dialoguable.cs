/*
 * Gives an object a dialogue whose position persists in the game state under the GameObject's
 * name. Each conversation starts from the saved block and stores the block the dialogue returns,
 * so the next talk resumes from there. The player controller is frozen during a conversation and
 * unfrozen when it ends, is exited or is dismissed.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class Dialoguable : MonoBehaviour
{
    public bool freezePlayer = false;

    public GameState.DialogueState state;

	private void Awake(){
		// Objects that share a name share one saved dialogue state.
		state = Game.Instance.state.dialogues.Find(i => i.name == name);
		if (state == null){
			state = new GameState.DialogueState();
			state.name = name;
            // A new state starts from the block field, which is "default" unless it is set in the
            // inspector.
            state.block = block;
			Game.Instance.state.dialogues.Add(state);
		}
	}


    public virtual async UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        Game.Instance.player.controller.freeze = true;
		// The dialogue returns the block to resume from next time.
		string nextBlock = await interactable.DialogueStart(state.block);
		state.block = nextBlock;
        Game.Instance.player.controller.freeze = false;
		interactable.InteractionEnd();
    }


    public virtual void OnInteractionExit(Interactable interactable)
	{
        Player player = Game.Instance.player;
        Game.Instance.player.controller.freeze = false;
		// The interaction is ended only when the player's current interactor is this object; the
		// controller is unfrozen in either case.
		if (player.interactor == this)
		{
			interactable.InteractionEnd();
		}
    }

    public void OnInteractionDismiss(Interactable interactable)
    {
        Game.Instance.player.controller.freeze = false;
    }

    public string block = "default";
}
