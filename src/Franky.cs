/*
 * An Npc holding a ticket cost, with empty Start and interaction-end handlers.
 */
using UnityEngine;

public class Franky : Npc
{
    public int ticketCost;

    void Start()
    {
        
    }

    public void OnInteractionEnd(Interactable interactable)
    {

    }


}
