/*
 * Runs the build flow at a camp's workshop: it waits for a building choice, spawns an inactive
 * copy near the player, lets the player move then rotate it, and only after both finish records it
 * in the camp, charges its cost and grants experience.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class Workshop : MonoBehaviour {
    public Camp camp;

    public void Awake() {
        if(camp == null) throw new System.Exception("No camp attached");
    }
    
    public async UniTaskVoid OnInteractionStart(Interactable interactable) {
        interactable.InteractionEnd();
        
        Buildable building;
        try {
            building = await Game.Instance.windowCamp.Browse(camp);
        } catch (System.Exception) {
            return;
        }
        
        var player = Game.Instance.player;

        var buildingData = new GameState.BuildingState();
        buildingData.type = building.type;
        buildingData.active = false;
        // Placed one unit along world forward from the player and facing like the workshop until
        // the player moves and rotates it.
        buildingData.position = player.transform.position + Vector3.forward;
        buildingData.rotation = transform.rotation;

        var buildable = camp.InstantiateBuilding(buildingData);
        player.interactor = buildable.GetComponent<Interactable>();

        try {
            var buildPosition = await buildable.MovingStart();
            buildingData.position = buildPosition;

            var buildRotation = await buildable.RotatingStart();
            buildingData.rotation = buildRotation;


            buildingData.active = true;
            camp.state.buildings.Add(buildingData);
            camp.campers.ForEach(c => {
                if(c.state.mode == Npc.Modes.sleeping) return;
                // Each camper that is not asleep has a 15% chance to cheer.
                if(Random.value < 0.85f) return;
                c.Talk("positiveExclamation");
            });

            Game.Instance.RemoveInventory(building.cost);
            Game.Instance.AddExperience(building.experienceBonus);
            if(buildingData.type == Buildable.Type.ferrisWheel) {
                Game.Instance.SetAchievement("BUILD_FERRIS_WHEEL");
            }

            Instantiate(Game.Instance.refs.poofFX, buildPosition, Quaternion.identity);
            player.interactor.InteractionEnd();

            // When no camper has spawned yet, a spawn check runs five seconds after the build.
            if(camp.campers.All(a=>a.state.spawned == false)) {
                await UniTask.Delay(5000);
                camp.CheckSpawnCamper();
            }

            if(camp.isCompleted()) {
                Game.Instance.SetAchievement("ALL_CAMPERS_HAPPY");
            }


        } catch (System.Exception e) {
            
            // Any failure during placement or afterwards removes the spawned object before the
            // exception reaches the caller.
            Destroy(buildable.gameObject);
            throw e;
        }
    }
}
