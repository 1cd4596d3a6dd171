/*
 * Lets the player pick a building for a camp: Browse opens the window and waits for it to close,
 * DrawBuildingsList fills the grid with one role's available buildings, and DrawBuildingDetails
 * shows one entry's cost or missing requirements. Clicking an entry runs OnSelect, which validates
 * the choice and, on success, records it and closes the window so Browse can return it.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class WindowWorkshop : Window {
    public GameObject          buildingsList;
    public UiBuilding          uiBuildingPrefab;
    public Buildable           selectedBuilding;
    public bool                purchased;
    public Text                buildingName;
    public Text                buildingCost;
    public Text                buildingRequirements;
    public Text                buildingDescription;
    public Image               buildingIcon;
    /// <summary>
    /// Assigned by Browse; the building requirement and per-camp limit checks read its state, so
    /// Browse must run before a list is drawn or an entry clicked.
    /// </summary>
    public Camp                activeCamp;
    public Buildable.Role      activeRole;

    public override void OnFocus() {}

    public bool HasAllRequirements(Buildable building) {
        return HasRequiredBuildings(building) && HasRequiredSkills(building);
    }

    /// <summary>
    /// True when the active camp holds at least one building of every required type; an empty
    /// requirement list gives true.
    /// </summary>
    public bool HasRequiredBuildings(Buildable building) {
        foreach (var requiredBuilding in building.requiredBuildings) {
            var existingBuilding = activeCamp.state.buildings.Find(b=>b.type == requiredBuilding);
            if (existingBuilding == null) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Skills come from the global game state, not the camp.
    /// </summary>
    public bool HasRequiredSkills(Buildable building) {

        foreach (var skill in building.requiredSkills) {
            if (Game.Instance.state.skills.Contains(skill) == false) {
                return false;
            }
        }

        return true;
    }

    public string DrawRequiredBuildings(Buildable building) {
        List<string> requirementNames = new();
        foreach (var requiredBuildingType in building.requiredBuildings) {
            var b = Game.Instance.buildings.Find(b=> b.type == requiredBuildingType);

            requirementNames.Add($"- {Game.Instance.Translate(b.name)}");
        }

        return Game.Instance.Translate("required_buildings") + "\n" + string.Join("\n", requirementNames);
    }

    /// <summary>
    /// Each cost entry is one unit, so duplicates are grouped: wood, wood, stone gives "2 wood, 1
    /// stone", with an item shown red when the inventory holds fewer copies than needed.
    /// </summary>
    public string DrawCost(List<Game.ItemType> cost) {
        List<string> texts = new();

        var inventory = Game.Instance.state.inventory;
        var counts    = from s in cost group s by s into g select g;

        foreach (var count in counts) {
            var color = "black";
            var name  = Game.Instance.Translate($"item_{count.Key}_title");

            if (inventory.Count(x => x == count.Key) < count.Count()) {
                color = "red";
            }

            var text = $"<color='{color}'>{count.Count()} {name}</color>";
            texts.Add(text);
        }

        return string.Join(", ", texts);
    }

    /// <summary>
    /// Resets the result after Open, then polls the window's open flag once per Update until it
    /// turns false; closing without a successful OnSelect throws, which callers treat as a cancel.
    /// </summary>
    public async UniTask<Buildable> Browse(Camp camp) {
        this.activeCamp = camp;
        Open();
        purchased        = false;
        selectedBuilding = null;

        await UniTask.WaitUntil(() => open == false, PlayerLoopTiming.Update);

        if (purchased == false) {
            throw new Exception("Nothing selected");
        }

        return selectedBuilding;
    }

    /// <summary>
    /// roleID arrives as an int and is cast to Buildable.Role; any value outside the five handled
    /// roles falls back to the sleep list.
    /// </summary>
    public void DrawBuildingsList(int roleID) {
        var roleType = (Buildable.Role)roleID;
        List<Buildable.Type> buildingsToList;
        switch (roleType) {
            case Buildable.Role.sleep:
                buildingsToList = buildingsTypeSleep;
                break;
            case Buildable.Role.eat:
                buildingsToList = buildingsTypeEat;
                break;
            case Buildable.Role.rest:
                buildingsToList = buildingsTypeRest;
                break;
            case Buildable.Role.entertain:
                buildingsToList = buildingsTypeEntertain;
                break;
            case Buildable.Role.aesthetic:
                buildingsToList = buildingsTypeAesthetic;
                break;
            default:
                buildingsToList = buildingsTypeSleep;
                break;
        }
        activeRole = roleType;

        // Unity's Destroy takes effect at the end of the frame, so old entries are still children
        // while the new ones are appended.
        foreach (Transform transform in buildingsList.transform) {
            GameObject.Destroy(transform.gameObject);
        }

        foreach (var buildingType in buildingsToList) {
            var building = Game.Instance.buildings.Find(x => x.type == buildingType);
            if (!building.IsAvailable()) continue;
            var uiBuildingObject = Instantiate(uiBuildingPrefab.gameObject);
            var uiBuilding       = uiBuildingObject.GetComponent<UiBuilding>();
            // Unavailable buildings are left out; available ones whose requirements are not met
            // still appear, with their icon dimmed to translucent black.
            uiBuilding.icon.color = HasAllRequirements(building) ? Color.white : new Color(0,0,0,0.3f)   ;
            uiBuilding.windowWorkshop = this;
            uiBuildingObject.GetComponent<Button>().onClick.AddListener(delegate { OnSelect(building); });

            uiBuildingObject.transform.SetParent(buildingsList.transform, false);
            uiBuilding.building = building;
        }
        // The details panel shows the first type in the role list, whether or not that building
        // passed the availability filter above.
        if (buildingsToList.Count > 0) {
            var building         = Game.Instance.buildings.Find(x => x.type == buildingsToList[0]);
            if (building) {
                DrawBuildingDetails(building);
            }
        }
        Game.Instance.soundManager.Play("NextBuilding");
    }

    /// <summary>
    /// Everything optional is hidden and the icon dimmed first; then one branch reveals content,
    /// missing skills taking priority over missing buildings, and only a building meeting both
    /// shows cost and description at full colour.
    /// </summary>
    public void DrawBuildingDetails(Buildable building) {
        buildingName.text        = Game.Instance.Translate($"building_{building.type}_title");
        buildingDescription.text = Game.Instance.Translate($"building_{building.type}_description");
        buildingCost.text        = DrawCost(building.cost);
        buildingIcon.sprite      = building.icon;
        buildingDescription.gameObject.SetActive(false);
        buildingCost.gameObject.SetActive(false);
        buildingRequirements.gameObject.SetActive(false);
        buildingIcon.color = new Color(0, 0, 0, 0.3f);
        if(!HasRequiredSkills(building))
        {
            buildingRequirements.gameObject.SetActive(true);
            buildingRequirements.text = Game.Instance.Translate("more_skills_to_build");
        }
        else if(!HasRequiredBuildings(building))
        {
            buildingRequirements.gameObject.SetActive(true);
            buildingRequirements.text = DrawRequiredBuildings(building);
        }
        else
        {
            buildingCost.gameObject.SetActive(true);
            buildingDescription.gameObject.SetActive(true);
            buildingIcon.color = Color.white;
        }
        Game.Instance.soundManager.Play("NextBuilding");
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure with one notification: skills,
    /// resources, the per-camp limit, then required buildings.
    /// </summary>
    public void OnSelect(Buildable building) {
        var notEnough     = Game.Instance.CheckCost(building.cost) == false;
        // At the limit counts as full: with maxPerCamp 1 and one building of that type already in
        // the camp, 1 >= 1 blocks the pick.
        var alreadyExists = activeCamp.state.buildings.Count(x => x.type == building.type) >= building.maxPerCamp;
        var requires = HasRequiredBuildings(building) == false;

        if (!HasRequiredSkills(building)) 
        {
            Game.Instance.CreateNotification(Game.Instance.Translate("more_skills_to_build"));
            return;
        }
        if (notEnough) 
        {
            Game.Instance.CreateNotification(Game.Instance.Translate("not_required_ressources"));
            return;
        }

        if (alreadyExists) 
        {
            Game.Instance.CreateNotification(Game.Instance.Translate("max_building_per_camp_exceeded", building.maxPerCamp.ToString()));
            return;
        }
        

        if (requires) {
            Game.Instance.CreateNotification(Game.Instance.Translate("more_buildings_needed"));
            return;
        }
        
        
        // Setting purchased and selectedBuilding before Close lets Browse, which waits for the
        // window to close, return this building instead of throwing.
        purchased        = true;
        selectedBuilding = building;
        Game.Instance.soundManager.Play("BrowsedBuilding");
        Close();
    }

    /// <summary>
    /// Per-role building types; list order sets the grid order and which type DrawBuildingsList
    /// details first.
    /// </summary>
    public List<Buildable.Type> buildingsTypeSleep = new();
    public List<Buildable.Type> buildingsTypeEat = new();
    public List<Buildable.Type> buildingsTypeRest = new();
    public List<Buildable.Type> buildingsTypeEntertain = new();
    public List<Buildable.Type> buildingsTypeAesthetic = new();
}
