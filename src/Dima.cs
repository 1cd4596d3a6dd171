/*
 * Drives an NPC whose boat toy needs replacing. An "angry" answer starts ShowResource without
 * awaiting it, so the resource can appear later while the talk has already ended. A "goToBoat"
 * answer marks the toy fixed, shows the new boat and stops the routine. It then creates a fresh
 * cancellation source and walks the NPC to the play position through GoToBoat.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class Dima : Npc
{
    public GameObject newBoat;
    public Transform playPosition;
    public NewBoatResources newBoatResources;



    public override async UniTask OnNpcInteractionStart(Interactable interactable)
    {
        var answer = await interactable.DialogueStart(state.dialogueBlock);
        state.dialogueBlock = answer;

        if (state.dialogueBlock == "angry" || state.dialogueBlock == "angry2")
        {
            ShowResource();
        }

        if (state.dialogueBlock == "goToBoat")
        {
            Game.Instance.state.fixedBoatToy=true; 
            newBoat.SetActive(true);
            StopRoutine();
            // Delay reads cts.Token, and StopRoutine can leave cts null, so a new source is
            // created before GoToBoat runs.
            SetCancellationToken();
            GoToBoat();
        }
    }

    /// <summary>
    /// Waits until the player is more than 6 units from the resource, wherever they walk meanwhile.
    /// </summary>
    public async UniTask ShowResource()
    {
        await UniTask.WaitUntil(() => Vector3.Distance(newBoatResources.gameObject.transform.position, Game.Instance.player.transform.position) > 6f, PlayerLoopTiming.Update);
        // Rechecked after the wait, because the dialogue may have moved past the angry blocks in
        // the meantime.
        if (state.dialogueBlock == "angry" || state.dialogueBlock == "angry2")
        {
            newBoatResources.gameObject.SetActive(true);
        }
    }

    public async UniTask GoToBoat()
    {
        // Uses the same obstacle-off, short-delay, agent-on pattern as Npc.ReachDestination.
        // Arrival here means within 1 unit of the play position, after which the NPC exclaims and
        // its next talk opens at "nearBoat".
        obstacle.enabled = false;
        await Delay(100);
        agent.enabled = true;
        agent.SetDestination(playPosition.position);
        await UniTask.WaitUntil(() => Vector3.Distance(transform.position, playPosition.position) < 1f, PlayerLoopTiming.Update);
        agent.enabled = false;
        obstacle.enabled = true;
        await Talk("exclamation");
        state.dialogueBlock = "nearBoat";
    }
}
