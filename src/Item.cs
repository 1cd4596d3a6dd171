/*
 * Collectable pickup whose collected flag and collect time are stored in a GameState entry matched
 * by object name. Awake finds or creates that entry, and Start hides the object when it is already
 * collected. Starting an interaction adds content to the inventory, plays a sound, grants
 * experience and then ends the interaction. CheckRespawn reactivates a collected item once day
 * progression passes its collect time plus respawnDuration.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    public List<Game.ItemType> content = new List<Game.ItemType>();
    public GameState.ItemState state;
    public bool respawnable;
    public float respawnDuration;

    // Start is called before the first frame update
    void Awake()
    {
        // Init game data
        state = Game.Instance.state.items.Find(d => d.name == name);
        
        // Objects with the same name share one state entry, because the lookup uses the name.
        if (state == null)
        {
            state = new GameState.ItemState();
            state.name = gameObject.name;
            // A new entry starts uncollected, with its timestamp set to the current day
            // progression plus respawnDuration.
            state.collectTimestamp = Game.Instance.state.dayProgression + respawnDuration;

            Game.Instance.state.items.Add(state);
        }
    }

    void Start()
    {
        gameObject.SetActive(!state.collected);
    }

    public virtual void OnInteractionStart(Interactable interactable)
    {
        // Collect
        if (Collect())
        {
            gameObject.SetActive(false);
        }

        interactable.InteractionEnd();
    }

    public bool Collect()
    {
        if (!state.collected)
        {
            // When AddInventory returns false, the item stays uncollected and visible and Collect
            // returns false; when it succeeds, three contained items give 15 experience.
            if (Game.Instance.AddInventory(content))
            {
                Game.Instance.soundManager.Play("CollectItem", 0, 1);

                Game.Instance.AddExperience(content.Count * 5);

                state.collected = true;
                state.collectTimestamp = Game.Instance.state.dayProgression;

                return true;
            }
        }

        return false;
    }

    public void CheckRespawn()
    {
        // Example: collected at 2.0 with respawnDuration 0.5, the item respawns on the first check
        // where dayProgression exceeds 2.5.
        if (state.collected && Game.Instance.state.dayProgression > (state.collectTimestamp + respawnDuration))
        {
            Respawn();
        }
    }

    public virtual void Respawn()
    {
        state.collected = false;
        gameObject.SetActive(true);

        GameObject poofGameObject = Instantiate(Game.Instance.refs.poofFX, transform.position, Quaternion.identity);
        // The poof effect is spawned at a quarter of its prefab scale.
        poofGameObject.transform.localScale *= 0.25f;
    }
}
