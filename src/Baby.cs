/*
 * Makes a baby follow the player once they come within 3 units. While the player moves, a counter
 * resets and the agent heads for the player. After a randomized attention span with the player
 * still, it wanders to random points within 8 units of the player.
 */
using UnityEngine;

public class Baby : Npc
{
    public float attentionSpan;
    bool wandering;
    float randAttentionSpan;
    public bool collected;



    void Start()
    {
        // The span is randomized one second either side of the set value, so 5 gives a value from
        // 4 to 6.
        randAttentionSpan = Random.Range(attentionSpan - 1, attentionSpan + 1);
    }

    private float counter;
    void Update()
    {
        var player = Game.Instance.player;

        //Collected
        if (Vector3.Distance(player.transform.position, transform.position) < 3)
        {
            collected = true;
        }

        //Is player moving
        counter += Time.deltaTime * Time.timeScale;
        if (player.controller.rb.velocity.magnitude > 0.1f && collected)
        {
            counter = 0;
            agent.SetDestination(player.transform.position);
        }
        wandering = counter > randAttentionSpan;
        // New wander points are only picked once the agent is within 3 units of its current
        // destination.
        if(collected && wandering && agent.remainingDistance < 3f)
        {
            var destination = player.transform.position + Random.insideUnitSphere * 8f;
            agent.SetDestination(destination);
        }

        animator.SetInteger("mode", (int)state.mode);
    }

}
