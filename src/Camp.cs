/*
 * Runs one camp. Awake finds or creates the camp's saved CampState and rebuilds its buildings from
 * it. Each frame it burns fire fuel from the wood stock, tries to spawn a camper on a random
 * timer, and recomputes happiness, energy and building counts. A camper spawns only when the built
 * roles cover the camp's required roles plus the wants of campers already spawned. Enter and Exit
 * handle the player arriving and leaving: first-discovery rewards, tutorial and quest steps, and
 * the camp HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using static GameState;

public class Camp : MonoBehaviour
{
    /// <summary>
    /// The id is the key for the saved state and forms the translation key camp_{id} in GetName.
    /// </summary>
    public enum Id { 
        turtleRock,
        willowsBeach,
        blackTower,
        westernCreek,
        sunshineCove,
        oldCastle,
        wishingWell,
        abandonnedMill,
        yellowfields,
        pilgrimsPeak,
        lighthouseBay,
        atoll,
        park
    };

    public Id id;
    public List<Buildable.Role> buildingsRequired;

    public CampBoundaries boundaries;
    public Sprite icon;
    public List<Game.ItemType> startStock = new List<Game.ItemType>();
    
    public CampState state;
    public List<Npc> campers = new List<Npc>();

    public float happiness;
    public float energy;

    public int placesToSleep;
    public int placesToEat;
    public int placesToHaveFun;

    float counterChecker = 0f;

    void Awake()
    {
        // If no saved state exists for this id, a new one is appended to the game state so later
        // saves include it.
        state = Game.Instance.state.camps.Find(camp => camp.id == id);

        if(state == null)
        {
            state = new CampState();
            state.id = id;

            Game.Instance.state.camps.Add(state);
        }

        foreach (BuildingState building in state.buildings)
        {
            InstantiateBuilding(building);
        }

        // Random.Range with ints excludes the maximum, so checks come every 30 to 49 seconds of
        // scaled time.
        counterChecker = Random.Range(30, 50);
    }

    void Update()
    {
        if(state.fireBurning)
        {
            // At this rate one unit of fuel lasts 5000 seconds of scaled time. Then one wood from
            // the stock refills it to 1. With no wood, the fire goes out and a notification is
            // shown.
            state.fireFuel -= Time.deltaTime * Time.timeScale * 0.0002f;

            if(state.fireFuel <= 0)
            {
                if (state.stock.Contains(Game.ItemType.wood))
                {
                    state.stock.Remove(Game.ItemType.wood);
                    state.fireFuel = 1.0f;
                }
                else
                {
                    state.fireBurning = false;
                    Game.Instance.CreateNotification(Game.Instance.Translate("fire_out_of_wood", GetName()));
                }
            }
        }

        if(counterChecker <= 0f)
        {
            counterChecker = Random.Range(30, 50);
            CheckSpawnCamper();
        }

        counterChecker -= Time.deltaTime * Time.timeScale;

        // This list holds the roles of buildings already built; each required
        // role is matched and removed once, so duplicates need separate buildings.
        List<Buildable.Role> builtRoles = state.buildings.Select(b => Game.Instance.buildings.Find(t => t.type == b.type).role).ToList();

        int validatedRequired = 0;

        foreach (Buildable.Role required in buildingsRequired)
        {
            if (builtRoles.Contains(required))
            {
                validatedRequired++;
            }

            // For example, required [sleep, sleep, eat] against built [sleep, eat] validates 2 of
            // 3.
            builtRoles.Remove(required);
        }


        var buildings = Game.Instance.buildings;

        float buildingsHappiness = System.Convert.ToSingle(validatedRequired) / System.Convert.ToSingle(buildingsRequired.Count);
        // Mean camper happiness divided by Npc.maxHappiness. The camp's happiness averages this
        // with the building fraction, so 0.5 for buildings and 0.8 for campers gives 0.65.
        float campersHappiness = campers.Aggregate(0f, (acc, npc) => acc + npc.state.happiness) / Npc.maxHappiness / campers.Count;

        // Energy is the plain mean of the campers' energy, not normalised.
        energy = campers.Aggregate(0f, (acc, npc) => acc += npc.state.energy) / campers.Count;
        happiness = (buildingsHappiness + campersHappiness) / 2f;

        // Counts of built sleep and eat buildings, found by looking up each building type's role.
        placesToSleep = state.buildings.Count(b => buildings.Find(x => x.type == b.type).role == Buildable.Role.sleep);
        placesToEat = state.buildings.Count(b => buildings.Find(x => x.type == b.type).role == Buildable.Role.eat);
    }

    public async UniTaskVoid Enter()
    {        
        var gameState = Game.Instance.state;

        // currentCamp is set even for the park, which then returns before any discovery or HUD
        // handling.
        Game.Instance.player.currentCamp = this;

        if(id == Id.park)
        {
            return;
        }

        if (!state.discovered)
        {
            // These checks run before discovered is set, so the counts exclude this camp.
            // lastCampDiscovered is true when every other camp in Game.Instance.camps is already
            // discovered.
            var isSunshineCove = id == Id.sunshineCove && !Game.Instance.quest.isCompleted(Quest.Id.findSunshineCove);
            var firstCampDiscovered = gameState.camps.Count(x => x.discovered) == 0;
            var lastCampDiscovered = gameState.camps.Count(x => x.discovered) == Game.Instance.camps.Count - 1;

            state.discovered = true;
            state.stock = startStock;

            Game.Instance.AddExperience(50);
            Game.Instance.soundManager.Play("CampFound");

            if (isSunshineCove)
            {
                Game.Instance.quest.Complete(Quest.Id.findSunshineCove);
                await UniTask.Delay(750);
            }

            // The very first discovery plays the player's self-talk, begins the findCamps quest
            // and marks the tutorial done. Later discoveries show a popup with the camp name and a
            // smaller map-updated line.
            if (firstCampDiscovered)
            {
                await Game.Instance.player.TalkToSelf("firstCampDiscovered");
                Game.Instance.quest.Begin(Quest.Id.findCamps);

                Game.Instance.state.didTutorial = true;

            }
            else
            {
                var newCampPopup = Game.Instance.Translate("new_camp_found") + ": " + GetName() + "\n";
                newCampPopup += "<size=20>" + Game.Instance.Translate("new_camp_map_updated") + "</size>";

                Game.Instance.CreateMessage(newCampPopup, icon);
            }

            if (lastCampDiscovered)
            {
                await UniTask.Delay(1000);
                Game.Instance.quest.Complete(Quest.Id.findCamps);
            }
        }

        // The HUD is shown on every entry, not only on discovery.
        Game.Instance.hud.campInfos.Show(true);
        Game.Instance.hud.DisplayResources(true);
    }

    public void Exit()
    {
        if (id == Id.park)
        {
            return;
        }

        Game.Instance.hud.campInfos.Show(false);
        Game.Instance.hud.DisplayResources(false);
        Game.Instance.player.currentCamp = null;
    }

    public string GetName()
    {
        return Game.Instance.Translate($"camp_{id}");
    }

    /// <summary>
    /// Update calls this on its timer. When the requirements are met it spawns a camper and
    /// refreshes the HUD if the player is in this camp.
    /// </summary>
    public void CheckSpawnCamper()
    {
        if(HasRequiredBuildings())
        {
            SpawnNewCamper();

            if(Game.Instance.player.currentCamp == this)
            {
                Game.Instance.hud.campInfos.Refresh();
            }
        }
    }

    public void SpawnNewCamper()
    {
        // At most one camper spawns per check: the first one not yet spawned. If the player is
        // within 7 units, nothing happens until the next check.
        Npc camper = campers.Find(c => !c.state.spawned);

        if (camper != null)
        {
            float distance = Vector3.Distance(Game.Instance.player.transform.position, camper.transform.position);

            // Don't spawn when player is too close to camp
            if(distance > 7)
            {
                camper.gameObject.SetActive(true);
                camper.state.spawned = true;
                camper.GetComponent<Interactable>().interactable = true;

                var popup = Game.Instance.Translate("new_camper_in_camp", GetName());
                Game.Instance.CreateNotification(popup);
            }
        }
    }

    /// <summary>
    /// Duplicates are kept. If the camp needs [sleep] and a spawned camper wants [eat, sleep], the
    /// result is [sleep, eat, sleep], so two sleep buildings are needed.
    /// </summary>
    public List<Buildable.Role> GetRequiredBuildings()
    {
        List<Buildable.Role> roles = new List<Buildable.Role>(buildingsRequired);

        foreach (Npc npc in campers)
        {
            if (npc.state.spawned)
            {
                roles = roles.Concat(npc.buildingsWanted).ToList();
            }
        }

        return roles;
    }

    public bool HasRequiredBuildings()
    {
        List<Buildable.Role> builtRoles = state.buildings.Select(b => Game.Instance.buildings.Find(n => n.type == b.type).role).ToList();

        List<Buildable.Role> buildablesNeeded = GetRequiredBuildings();

        // Each built role removes one matching need, so one building satisfies one entry only.
        foreach (Buildable.Role required in builtRoles)
        {
            buildablesNeeded.Remove(required);
        }

        return buildablesNeeded.Count == 0;
    }

    /// <summary>
    /// A camp is complete when the building requirements are met and every camper has spawned.
    /// </summary>
    public bool isCompleted()
    {
        if (HasRequiredBuildings())
        {
            return campers.All(c => c.state.spawned);
        }

        return false;
    }

    /// <summary>
    /// Instantiates the prefab of the matching building type at the saved position and rotation. It
    /// makes the result interactable with the "buildable" caption block and links its Buildable to
    /// the state and to this camp.
    /// </summary>
    public Buildable InstantiateBuilding(BuildingState buildingState)
    {        
        GameObject buildingInstance = Instantiate(Game.Instance.buildings.Find(x => x.type == buildingState.type).gameObject, buildingState.position, buildingState.rotation);
        
        Interactable interactable = buildingInstance.GetComponent<Interactable>();
        interactable.interactable = true;
        interactable.captionBlock = "buildable";

        Buildable buildable = buildingInstance.GetComponent<Buildable>();
        buildable.state = buildingState;
        buildable.camp = this;

        return buildable;
    }
}
