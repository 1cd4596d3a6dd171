/*
 * Lets the player manage a camp building. An interaction opens the building editor window, and the
 * action string it returns is handled in DefaultActions; unknown actions go to the virtual Actions
 * so that subclasses can add their own. Moving and rotating run per-frame loops in which the
 * building follows the player. A confirming interaction ends a loop only if CheckPlacement passes,
 * and a dismissal restores the old transform and makes the loop throw, so the saved state is never
 * written. NPCs occupy Spots through Stay and Leave, and NobodyIn blocks placing, rotating,
 * recycling, sleeping and using while anyone is inside.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using System.Linq;

public class Buildable : MonoBehaviour
{
    [System.Serializable]
    public class Spot
    {
        public Transform spawn;
        public Transform transform;
        public Npc occupant;
    }

    public enum Type
    {
        torch,
        table,
        tent,
        garlands,
        cabin,
        radio,
        pool,
        bench,
        beachUmbrella,
        bungalow,
        icecreamStand,
        ferrisWheel,
        fireworks,
        foodTruck,
        flowerPot,
        campfire,
        marketplace,
        gate,
        teepee,
        palmtree,
        bigPool,
        woodFountain,
        fence,
        tikiBar,
        pergola,
        barbecue,
        swing,
        crystals,
        hammock,
        christmasTree
    }

    public enum Role
    {
        sleep,
        rest,
        eat,
        entertain,
        aesthetic
    }

    public Type type;
    public Role role;

    public List<Game.ItemType> cost, recyclingValue;
    public List<Game.SkillID> requiredSkills;
    public List<Type> requiredBuildings;
    public int experienceBonus;

    /// <summary>
    /// Stay and Leave fill and clear these in list order; a building with no spots always counts as
    /// empty.
    /// </summary>
    public List<Spot> spots = new List<Spot>();

    public Sprite icon;
    public int maxPerCamp;
    /// <summary>
    /// True only while OnInteractionStart is awaiting the editor and its chosen action.
    /// </summary>
    public bool editing;

    /// <summary>
    /// Persisted building data; position and rotation are written only after a move or rotate
    /// completes, and inventory holds coins until the player collects them.
    /// </summary>
    [HideInInspector] public GameState.BuildingState state;
    public Camp camp;

    /// <summary>
    /// Kept parallel to meshRenderers by index, so CheckPlacement can swap in the forbidden
    /// material and later restore the original.
    /// </summary>
    private readonly List<Material> originalMaterials = new List<Material>();
    private readonly List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
    /// <summary>
    /// Set by a dismissal and read at the end of the move and rotate loops to decide whether to
    /// throw.
    /// </summary>
    private bool dismissed;

    /// <summary>
    /// Disabled while the building is being moved or rotated.
    /// </summary>
    public Collider[] collidersToDisable;

    private GameObject gizmo;
    [SerializeField] private bool moving;
    private bool rotating;
    /// <summary>
    /// The transform at the start of a move or rotate, restored when it is cancelled.
    /// </summary>
    private Vector3 initialPosition;
    private Quaternion initialRotation;

    /// <summary>
    /// The player is frozen while the editor window is open; "place" and "rotate" unfreeze it early
    /// so that the player can walk the building around.
    /// </summary>
    public virtual async UniTaskVoid OnInteractionStart(Interactable interactable)
    {
        Game.Instance.player.controller.freeze = true;
        editing = true;

        // Any exception from the editor or from an action is swallowed, so the freeze and editing
        // flags are always reset and the interaction always ends.
        try
        {
            string action = await Game.Instance.refs.windowBuildingEditor.Edit(state);
            await DefaultActions(action, interactable);
        }
        catch { }
            
        Game.Instance.player.controller.freeze = false;
        editing = false;
        interactable.InteractionEnd();
    }

    /// <summary>
    /// Handles the shared editor actions; any other action string goes to Actions.
    /// </summary>
    public virtual async UniTask DefaultActions(string action, Interactable interactable)
    {
        if (action == "place")
        {
            Game.Instance.player.controller.freeze = false;

            if(NobodyIn())
            {
                try
                {
                    // Rotation starts only after the move is confirmed, and both are saved
                    // together; a dismissal throws out of either await and leaves the saved state
                    // untouched.
                    Vector3 pos = await MovingStart();
                    Quaternion rot = await RotatingStart();
                    state.position = pos;
                    state.rotation = rot;
                }
                catch { }
            }
            else
                Game.Instance.CreateNotification(Game.Instance.Translate("building_busy"));

            interactable.InteractionEnd();
        }
        else if (action == "rotate")
        {
            Game.Instance.player.controller.freeze = false;

            if(NobodyIn())
            {
                try
                {
                    Quaternion rot = await RotatingStart();
                    state.rotation = rot;
                }
                catch { }
            }
            else
                Game.Instance.CreateNotification(Game.Instance.Translate("building_busy"));

            interactable.InteractionEnd();
        }
        else if (action == "collect")
        {
            // Coins leave the building only when AddInventory accepts the whole list; otherwise
            // they stay stored here.
            List<Game.ItemType> coins = state.inventory.FindAll(c => c == Game.ItemType.coin).ToList();
            if (coins.Count > 0 && Game.Instance.AddInventory(coins))
            {
                state.inventory.RemoveAll(c => c == Game.ItemType.coin);
                Game.Instance.soundManager.Play("CashRegister", 0f, 1f);
                Game.Instance.SetAchievement("KA_CHING");
            }

            interactable.InteractionEnd();
        }
        else if (action == "recycle")
        {
            Recycle();
            interactable.InteractionEnd();
        }
        else if (action == "cancel")
        {
            interactable.InteractionEnd();
        }
        else if(action == "switchFire")
        {
            // Only toggles the camp fire; the interaction is ended later by OnInteractionStart.
            camp.state.fireBurning = !camp.state.fireBurning;
        }
        else if (action == "sleep")
        {
            // Sleeping is refused while any spot is occupied and does nothing in daytime.
            if (!NobodyIn())
            {
                await Game.Instance.player.TalkToSelf("someoneSleeps");
            }
            else if (!Game.Instance.weather.isDay)
            {
                state.active = false;

                await Game.Instance.FadeOut();

                // Runs the game at 100 times speed until the weather reports day, behind a fade
                // and the sleep text.
                Time.timeScale = 100f;
                Game.Instance.refs.sleepText.SetActive(true);

                await UniTask.WaitUntil(() => Game.Instance.weather.isDay);

                Time.timeScale = 1f;
                // Keeps the whole-number part of dayProgression and sets the fraction to 0.15; for
                // example, 4.03 becomes 4.15.
                Game.Instance.state.dayProgression = Mathf.Floor(Game.Instance.state.dayProgression) + 0.15f;
                // After waking, the mixer goes to the "Silence" snapshot for a second, then back
                // to "Default", before the screen fades in.
                Game.Instance.settings.audioMixer.FindSnapshot("Silence").TransitionTo(1f);

                await UniTask.Delay(1000);
                Game.Instance.settings.audioMixer.FindSnapshot("Default").TransitionTo(1f);
                await UniTask.Delay(1000);

                Game.Instance.refs.sleepText.SetActive(false);

                await Game.Instance.FadeIn();

                state.active = true;
            }
        }
        else if (action == "use")
        {
            if (NobodyIn())
            {
                await OnUse();
            }
            else
                Game.Instance.CreateNotification(Game.Instance.Translate("building_busy"));
        }
        else
        {
            await Actions(action, interactable);
        }
    }

    /// <summary>
    /// By default an unknown action just waits one frame and ends the interaction; subclasses
    /// override this for their own actions.
    /// </summary>
    public virtual async UniTask Actions(string action, Interactable interactable)
    {
        await UniTask.Yield();
        interactable.InteractionEnd();
    }

    /// <summary>
    /// Confirms a move or rotate: clearing the flag lets the running loop finish and return. An
    /// invalid spot keeps the loop running and shows a notification.
    /// </summary>
    public void OnInteraction(Interactable interactable)
    {
        if (moving)
        {
            if (CheckPlacement())
            {
                moving = false;
                Game.Instance.soundManager.Play("Built", 0f, 1f);
            }
            else
            {
                Game.Instance.CreateNotification(Game.Instance.Translate("cannot_place_building"));
            }
        }
        else if (rotating)
        {
            if (CheckPlacement())
            {
                rotating = false;
                Game.Instance.soundManager.Play("Built", 0f, 1f);
            }
            else
            {
                Game.Instance.CreateNotification(Game.Instance.Translate("cannot_place_building"));
            }
        }
    }

    /// <summary>
    /// Ending the interaction during a move snaps the building back and clears moving without
    /// setting dismissed, so MovingStart returns the original position instead of throwing.
    /// </summary>
    public void OnInteractionEnd(Interactable interactable)
    {
        dismissed = false;
        if (moving)
        {
            transform.position = initialPosition;
            transform.rotation = initialRotation;
            moving = false;
        }
    }

    /// <summary>
    /// Cancels a move or rotate, restoring the start transform; because dismissed is set, the
    /// awaiting loop throws when it sees the cleared flag.
    /// </summary>
    public void OnInteractionDismiss(Interactable interactable)
    {
        dismissed = true;
        if (moving)
        {
            transform.position = initialPosition;
            transform.rotation = initialRotation;
            moving = false;
        }

        if (rotating)
        {
            transform.rotation = initialRotation;
            rotating = false;
        }
    }

    /// <summary>
    /// Each frame, places the building at the player's position minus the offset captured at the
    /// start, so it moves as if fixed to the player, until OnInteraction or a cancel clears moving.
    /// </summary>
    public async UniTask<Vector3> MovingStart()
    {
        moving = true;

        Player player = Game.Instance.player;
        // Slows the player while carrying the building; both loops restore the factor to 1 when
        // they finish.
        player.controller.accelerationFactor = 0.75f;

        gizmo = Instantiate(Game.Instance.refs.gizmoMove, transform.position, Quaternion.identity);

        var positionOffset = player.transform.position - transform.position;
        initialPosition = transform.position;
        initialRotation = transform.rotation;

        SetTransformMode(true);
        while (moving)
        {
            Vector3 pos = player.transform.position - positionOffset;

            // Snaps the building to the terrain surface, adding the terrain's own world height to
            // the sampled height.
            if (Terrain.activeTerrain != null)
                pos.y = Terrain.activeTerrain.SampleHeight(pos) + Terrain.activeTerrain.gameObject.transform.position.y;

            transform.position = pos;
            gizmo.transform.position = transform.position;
            CheckPlacement();
            await UniTask.NextFrame();
        }
        player.controller.accelerationFactor = 1f;
        DestroyImmediate(gizmo);
        SetTransformMode(false);

        // Cancelling must throw, so that the caller's try block skips saving the new position.
        if (dismissed)
            throw new System.Exception("Moving dismissed");

        return transform.position;
    }

    /// <summary>
    /// Each frame, turns the building to face the player and then applies the starting angle
    /// offset, so it keeps its orientation relative to the player. For example, if its forward
    /// starts 90° from the direction to the player, it stays 90° from that direction as the player
    /// circles.
    /// </summary>
    public async UniTask<Quaternion> RotatingStart()
    {
        rotating = true;

        Player player = Game.Instance.player;
        player.controller.accelerationFactor = 0.75f;

        gizmo = Instantiate(Game.Instance.refs.gizmoRotate, transform.position, Quaternion.identity);

        var playerDirection = player.transform.position - transform.position; 
        var rotationOffset = Vector3.SignedAngle(playerDirection, transform.forward, Vector3.up);

        initialRotation = transform.rotation;

        SetTransformMode(true);
        while (rotating)
        {
            // Flattening the target to the building's height keeps the rotation around the
            // vertical axis only.
            var posWithouHeight = player.transform.position;
            posWithouHeight.y = transform.position.y;
            transform.rotation = Quaternion.LookRotation(posWithouHeight - transform.position) * Quaternion.Euler(0, rotationOffset, 0);
            CheckPlacement();
            await UniTask.NextFrame();
        }
        player.controller.accelerationFactor = 1f;
        DestroyImmediate(gizmo);
        SetTransformMode(false);

        if (dismissed)
            throw new System.Exception("Moving dismissed");

        return transform.rotation;
    }

    /// <summary>
    /// Layer 2 is Unity's Ignore Raycast and layer 1 is TransparentFX. With the building and player
    /// moved off the Default layer, CheckPlacement's box test, which uses mask 1 (Default only),
    /// does not collide with either of them.
    /// </summary>
    private void SetTransformMode(bool active)
    {
        Player player = Game.Instance.player;

        gameObject.layer = active ? 2 : 0;
        player.gameObject.layer = active ? 1 : 0;

        foreach (var c in collidersToDisable)
            c.enabled = !active;

        // Save the buildings MeshRenderer amd its Materials
        if (active)
        {
            // Records every child MeshRenderer and its material by index so that they can be
            // restored when the mode ends.
            foreach (var mr in GetComponentsInChildren<MeshRenderer>(true))
            {
                originalMaterials.Add(mr.material);
                meshRenderers.Add(mr);
            }
        }
        // Restore the saved Materials
        else
        {
            for (int i = 0; i < meshRenderers.Count; i++)
            {
                meshRenderers[i].material = originalMaterials[i];
            }

            originalMaterials.Clear();
            meshRenderers.Clear();
        }
        
        // While editing, the camp boundaries are shown if this object's Buildable has a camp with
        // boundaries.
        Buildable building = GetComponent<Buildable>();
        if (building != null && building.camp != null && building.camp.boundaries != null)
            building.camp.boundaries.Show(active);
    }

    /// <summary>
    /// Check if the currently selected building can be placed at its current position
    /// by checking if the ground is too steep, the building is outside its camp or colliding with another object.
    /// </summary>
    /// <returns> True if the building can be placed </returns>
    private bool CheckPlacement()
    {
        // The overlap box uses half the collider's extents, so it covers only the central half of
        // the building along each axis and touching edges are allowed.
        Bounds b = GetComponent<Collider>().bounds;
        LayerMask lm = LayerMask.GetMask("CampBoundaries");
        var terrainPos = WorldToTerrain(transform.position);
        float steepness = 0;

        if (Terrain.activeTerrain != null)
            steepness = Terrain.activeTerrain.terrainData.GetSteepness(terrainPos.x, terrainPos.y);

        // Collide with something
        bool collide = Physics.CheckBox(b.center, b.extents * 0.5f, transform.rotation, 1);
        // Too steep
        bool tooSteep = steepness > 10f;
        // Not in camp area
        bool notInCampArea = true;
        // Casts down from 4 units above the building against the CampBoundaries layer only; no
        // hit, or a hit on another camp's boundary, counts as outside the camp.
        if (Physics.Raycast(transform.position + Vector3.up * 4f, -Vector3.up, out var hits, 500f, lm))
            notInCampArea = hits.collider.GetComponent<CampBoundaries>().camp != camp; //We placed it another camp


        // Change current material of the building based on obstacles
        for (int i = 0; i < meshRenderers.Count; ++i)
        {
            MeshRenderer mr = meshRenderers[i];
            if (collide || tooSteep || notInCampArea)
                mr.material = Game.Instance.refs.forbiddenPlacement;
            else
                mr.material = originalMaterials[i];
        }

        return !collide && !tooSteep && !notInCampArea;
    }

    /// <summary>
    /// Converts a world position to 0–1 terrain coordinates for GetSteepness; for example, a
    /// terrain at x 100 with width 200 maps world x 150 to 0.25. With no terrain it returns the
    /// world x and y, which go unused because steepness is not sampled then.
    /// </summary>
    private Vector2 WorldToTerrain(Vector3 worldPos)
    {
        Terrain ter = Terrain.activeTerrain;
        if (ter == null) return worldPos;
        Vector3 terPos = worldPos - ter.transform.position;
        return new Vector2
            ( Mathf.InverseLerp(0, ter.terrainData.size.x, terPos.x)
            , Mathf.InverseLerp(0, ter.terrainData.size.z, terPos.z));
    }

    /// <summary>
    /// With the recycling skill, the building is removed only if its recycling value fits into the
    /// inventory; without the skill it is removed with no refund. In both cases SetHappiness(-1) is
    /// called on every camper.
    /// </summary>
    public void Recycle()
    {
        if (NobodyIn())
        {
            if (Game.Instance.state.skills.Contains(Game.SkillID.recycling))
            {
                if (Game.Instance.AddInventory(recyclingValue))
                {
                    Destroy(gameObject);
                    camp.state.buildings.Remove(state);
                    camp.campers.ForEach(c => c.SetHappiness(-1));
                }
            }
            else
            {
                Destroy(gameObject);
                camp.state.buildings.Remove(state);
                camp.campers.ForEach(c => c.SetHappiness(-1));
            }
        }
        else
            Game.Instance.CreateNotification(Game.Instance.Translate("building_busy"));
    }

    /// <summary>
    /// Coins are stored in the building until collected; the icon and sound appear only when the
    /// player is within 7 units.
    /// </summary>
    public void AddCoins(int amount)
    {
        for (int i = 0; i < amount; i++)
            state.inventory.Add(Game.ItemType.coin);

        if (InSight())
        {
            GameObject newCaptionIcon = Instantiate(Game.Instance.refs.captionIcon.gameObject);
            CaptionIcon captionIcon = newCaptionIcon.GetComponent<CaptionIcon>();
            captionIcon.icon = CaptionIcon.Icon.coin;
            captionIcon.position = transform.position + Vector3.up;
            newCaptionIcon.transform.SetParent(Game.Instance.captionsContainer.transform);
            Game.Instance.soundManager.Play("CashRegister", 0f, 1f);
        }
    }

    public bool InSight()
    {
        return Vector3.Distance(Game.Instance.player.transform.position, transform.position) < 7f;
    }

    public bool NobodyIn()
    {
        if (spots.Count == 0) return true;
        return spots.All(s => s.occupant == null);
    }

    /// <summary>
    /// Expects at least one free spot; the NPC takes the first one and is parented to it so that it
    /// moves with the building.
    /// </summary>
    public void Stay(Npc npc)
    {
        Spot spot = spots.Find(s => s.occupant == null);

        spot.occupant = npc;
        npc.transform.position = spot.transform.position;
        npc.transform.rotation = spot.transform.rotation;
        npc.transform.SetParent(spot.transform);
        npc.currentBuilding = this;

        OnStay(npc);
    }

    /// <summary>
    /// Expects the NPC to be in one of the spots; it is released at that spot's spawn point and
    /// unparented.
    /// </summary>
    public void Leave(Npc npc)
    {
        Spot spot = spots.Find(s => s.occupant == npc);

        spot.occupant = null;
        npc.transform.position = spot.spawn.position;
        npc.transform.rotation = spot.spawn.rotation;
        npc.transform.SetParent(null);
        npc.currentBuilding = null;

        OnLeave(npc);
    }

    /// <summary>
    /// Hooks for subclasses; by default they do nothing, and IsAvailable always returns true.
    /// </summary>
    public virtual void OnStay(Npc npc) { }
    public virtual void OnLeave(Npc npc) { }
    public virtual async UniTask OnUse() { await UniTask.CompletedTask; }
    public virtual bool IsAvailable() { return true; }
}
