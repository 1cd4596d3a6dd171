/*
 * Makes the hammock swing while an NPC stays in it. When the player uses it, they are seated in
 * the first spot for five seconds and then put back at that spot's spawn point.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class Hammock : Buildable
{
    public Animator animator;

    public override void OnStay(Npc npc) 
    {
        animator.SetBool("swing", true); 
    }

    public override void OnLeave(Npc npc) 
    { 
        animator.SetBool("swing", false); 
    }

    public override async UniTask OnUse()
    {
        var player = Game.Instance.player;
        editing = true;
        player.transform.position = spots[0].transform.position;
        player.transform.rotation = spots[0].transform.rotation;
        player.transform.SetParent(spots[0].transform);
        // Kinematic, so physics does not push the player off the seat while they are parented to
        // the swinging spot.
        player.controller.rb.isKinematic = true;
        player.controller.animator.Play("Sitting");
        animator.SetBool("swing", true);
        // 5000 ms; the player is released only after this delay.
        await UniTask.Delay(5000);
        player.transform.SetParent(null);
        player.transform.position = spots[0].spawn.position;
        player.transform.rotation = spots[0].spawn.rotation;
        player.controller.animator.Play("Idling");
        player.controller.rb.isKinematic = false;
        animator.SetBool("swing", false);
        editing = false;
    }
}
