/*
 * A campfire building that mirrors its camp's fire in the torch and stockpile visuals. It handles
 * two actions: moving one wood from the player's inventory into the camp stock, and bringing the
 * hot air balloon to the fire.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine.AI;

public class Campfire : Buildable
{
    public Torch torch;
    public GameObject stockpile;

    public List<Game.ItemType> woodRequired;

    void Update()
    {
        if(camp == null) { return; }

        state.active = camp.state.fireBurning;
        torch.on = camp.state.fireBurning;

        // The stockpile shows while any wood or fuel remains.
        stockpile.SetActive(camp.state.stock.Count + camp.state.fireFuel > 0.01f);

        // Fuel plus stock count, capped at 1. For example, fuel 0.3 with an empty stock gives
        // light intensity 0.6 and 12 particles per second, while any wood in stock gives full
        // strength.
        var fuelRelative = Mathf.Clamp(camp.state.fireFuel + camp.state.stock.Count, 0f, 1f);

        torch.lightIntensity = fuelRelative * 2f;

        var emission = torch.flameParticleSystem.emission;
        emission.rateOverTime = fuelRelative * 40;
    }

    public override async UniTask Actions(string action, Interactable interactable)
    {
        if (action == "refill")
        {
            await UniTask.Yield(PlayerLoopTiming.Update);

            var items = new List<Game.ItemType>() { Game.ItemType.wood };

            // Wood is added to the stock only if the inventory removal succeeds.
            if (Game.Instance.RemoveInventory(items))
            {
                camp.state.stock.Add(Game.ItemType.wood);
            }
            
        } 
        else if(action == "call_balloon")
        {
            HotAirBalloon balloon = Game.Instance.refs.hotAirBalloon;
            balloon.rb.isKinematic = true;
            // The balloon is placed 4 units above the fire and one unit along world forward.
            balloon.transform.position = transform.position + Vector3.up * 4f + Vector3.forward;
            balloon.rb.isKinematic = false;
        }
        
    }
}
