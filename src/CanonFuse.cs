/*
 * A cannon fuse that shows a hint dialogue while its state block is "hint". Otherwise it lights,
 * keeping on true for 3.5 seconds, then fires the cannon.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class CanonFuse : Dialoguable
{
    public GameObject CanonFuseFX;
    public Canon canon;
    public bool on = false;

    public override async UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        if (state.block == "hint")
        {
            string nextBlock = await interactable.DialogueStart(state.block);
            state.block = nextBlock;
        }
        else
        {
            Fire();
        }

        // Fire is not awaited, so the interaction ends as soon as the fuse is lit, while the
        // countdown is still running.
        interactable.InteractionEnd();
    }

    public async UniTaskVoid Fire()
    {
        on = true;
        Instantiate(CanonFuseFX, transform.position, transform.rotation);
        await UniTask.Delay(3500);
        canon.Fire();
        on = false;
    }
}
