/*
 * Item subclass for a lantern that takes a firefly from the inventory instead of giving items.
 * Here state.collected means the lantern is lit, and an animated firefly is shown while it is lit.
 * Once five or more lanterns in the scene are lit, the FIREFLIES achievement is set.
 */
using System.Linq;
using UnityEngine;

public class Lantern : Item
{
    public GameObject firefly;

    private Vector3 initialPosition;

    void Start()
    {
        // The recorded position is the centre the firefly wiggles around.
        initialPosition = firefly.transform.position;
    }

    void Update()
    {
        firefly.SetActive(state.collected);

        // Offsetting time by the lantern's x position gives each lantern its own phase.
        float t = Time.time + transform.position.x;

        firefly.transform.position = initialPosition + new Vector3(t.Wiggle(3.254f, -0.1f, 0.1f), 0, t.Wiggle(5.783f, -0.1f, 0.1f));
        firefly.transform.localScale = Vector3.one * t.Wiggle(6.564f, 0.75f, 1.25f);
    }

    public void OnInteractionEnter(Interactable interactable)
    {
        // A lit lantern stops being interactable; this runs from InteractionEnter's broadcast,
        // before that method checks the flag.
        interactable.interactable = !state.collected;
    }

    public override void OnInteractionStart(Interactable interactable)
    {
        if (!state.collected && Game.Instance.RemoveInventory(Game.ItemType.firefly))
        {
            state.collected = true;

            // Trigger achievement if needed
            int count = Object.FindObjectsOfType<Lantern>().ToList().Count(l => l.state.collected == true);

            // The count covers every loaded Lantern whose state is collected, including this one.
            if (count >= 5)
            {
                Game.Instance.SetAchievement("FIREFLIES");
            }
        }
        
        interactable.InteractionEnd();
    }
}
