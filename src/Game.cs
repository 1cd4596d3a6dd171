/*
 * Central singleton that holds the shared GameState and references to the player, UI, audio and
 * settings. Input callbacks go to the player, the windows and the cheat recorder, and per-frame
 * flags stop one key press from both closing and reopening a window. Inventory changes pass
 * CheckCost or CheckWeight before changing state.inventory and posting notifications, and
 * experience gain raises the level and grants skill points. Update drives playtime, autosave and
 * respawn checks on timers, while async helpers run fades, scene loads and cinematics. Translate
 * turns text slugs into the current language and fills in placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using Steamworks;
using Cysharp.Threading.Tasks;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Set by the first Game to run Awake; any later Game object destroys itself, so other code
    /// reaches this one through Instance.
    /// </summary>
    private static Game instance;
    public static Game Instance {
        get { return instance;}
    }
    // Common
    public GameState state;
    public GameFlavour flavour;
    public PlayerInput inputs;
    public Weather weather;
    public Quest quest;
    public SoundManager soundManager;
    public Player player;
    public Camera mainCamera;
    public CameraFollow cameraFollow;
    public Camera UICamera;
    public Ground ground;
    public Cheats cheats;
    //Visuals
    public Image fader;
    public HeadUpDisplay hud;
    public Fonts fonts;
    //Settings
    public Settings	settings;
    public Refs refs;
    
    private List<Item> respawnableItems = new List<Item>();

    //UI
    public GameObject captionsContainer;
    public GameObject messagesContainer;
    public GameObject notificationsContainer;
    public Window activeWindow;
    public Window lastWindow;
    public WindowWorkshop windowCamp;
    public Window menuWindow;
    public Window mapWindow;
    public Scene currentScene;
    public PlayableDirector currentCinematic;
    private bool executedClear;
    private bool bRequestedAutoMove;
    private Vector2 lastMousePosition = Vector3.zero;

    // DATA
    public List<LevelData> levels = new List<LevelData>();

    public List<SkillData> skills = new List<SkillData>();
    public List<Camp> camps = new List<Camp>();
    public List<ItemData> items = new List<ItemData>();
    public List<Buildable> buildings = new List<Buildable>();
    private bool justOpenedMenu = true;
    [System.Serializable]
    public class LevelData {
        public int experienceRequired;
        public int skillPointsReward;
    }
    [System.Serializable]
    public class SkillData {
        public string title;
        public string description;
        public SkillID id;
        public int points;
        public Sprite icon;
        public bool lockedInDemo;
    }
    public enum SkillID {
        salesmanship,
        camping,
        coinCollect,
        blacksmith,
        woodWork,
        mushrooms,
        surveying,
        night,
        exploration,
        athletism,
        recycling,
        chef,
        backpacking,
        fabric,
    }
    [System.Serializable]
    public class ItemData {
        public string name;
        public ItemType type;
        public float weight;
        public Sprite icon;
        public bool removable;
    }
    public enum ItemType {
        coin,
        ferrisWheelDayPass,
        snack,
        rareFlower,
        lostLetter,
        crown,
        wood,
        metal,
        mushrooms,
        fabric,
        rope,
        tractorWheel,
        cableCarNote,
        firefly,
        nicePebble,
        gemBlackTower,
        campingLantern,
        shovel,
        mountainHeart,
        oilCan,
        christmasGift
    }

    public enum Map {mainIsland,mine};

    void Awake()
    {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}

        Cursor.visible = false;
        // Collected once here, so only Items present when this Awake runs are checked for respawn;
        // Food hides itself in Start, which runs after Awake, so collected food is still gathered.
        respawnableItems = FindObjectsOfType<Item>().ToList().FindAll(i => i.respawnable);
        settings.InitTexts();
        settings.LoadSavedSettings();
        // Paging starts from the main menu until OnNextPage or OnPreviousPage changes it.
        lastWindow = menuWindow;
        flavour.Init();
    }

    void Start(){
        settings.Init();
        currentScene = SceneManager.GetActiveScene();
        FadeIn();
        settings.audioMixer.FindSnapshot("Default").TransitionTo(1f);
        // Only a fresh game gets this starting day progression, which evaluates to 0.24; a loaded
        // game keeps its saved value.
        if(state.stage == GameState.Stage.notStarted)
            state.dayProgression = 1f * 0.24f;
        
        lastMousePosition = Input.mousePosition;
        Cursor.lockState = CursorLockMode.Confined;
        
        if(flavour.GOG) {
            _ = GogGalaxyManager.Instance;
        }
        
        // adjust skill buying operation when there are more skills than expected
        if(instance.state.level == 10) {
            var total = 0;
            var current = 0;
            foreach(var skillData in instance.skills) {
                total += skillData.points;
            }
            current = instance.state.skillPoints;
            foreach(var skill in instance.state.skills) {
                var skillData = instance.skills.Find(c => c.id == skill);
                if(skillData.id == skill) {
                    current += skillData.points;
                }
            }
            // add skill points if we added skills
            if(current < total) {
                instance.state.skillPoints += total-current;
            }
        }
        
        // Quest progress from the demo quest is dropped when running a full build.
        if(instance.quest.isStarted(Quest.Id.demoQuest) && !instance.flavour.demo) {
            instance.state.quests.RemoveAll(q => q.id == Quest.Id.demoQuest);
        }
        CheckIfAllQuestsCompleted(instance.state);
    }

    private float autoSaveIntervalCounter;
    private float respawnCheckCounter;
    void Update()
    {
        // Time.deltaTime is already scaled by Time.timeScale, so multiplying again means that at
        // timeScale 2 these counters advance four times as fast as real time.
        state.playtime += Time.deltaTime*Time.timeScale;
        autoSaveIntervalCounter += Time.deltaTime*Time.timeScale;
        respawnCheckCounter -= Time.deltaTime*Time.timeScale;
        // A convention build ends the session once playtime passes 30*60 = 1800 seconds; the call
        // repeats every frame after that.
        if(flavour.convention && state.playtime > 30*60) {
            refs.demo.End();
        }
        // The counter resets every 30 seconds even outside the Game scene, but a save is written
        // only there.
        if(autoSaveIntervalCounter >= 30.0f){
            autoSaveIntervalCounter = 0.0f;
            if(currentScene.name == "Game"){
                state.Save(state.slotName);
            }
        }
        
        // Respawn checks run about once a second rather than every frame.
        if(respawnCheckCounter <= 0f) {
            foreach(var item in respawnableItems) {
                item.CheckRespawn();
            }
            respawnCheckCounter = 1f;
			
        }

        // Modify BlurredVolume
        refs.blurredVolume.enabled = activeWindow != null;

        // Exec
        if(executedClear) executedClear = false;
        if(justOpenedMenu) justOpenedMenu = false;
        lastMousePosition = Input.mousePosition;
        // cheats
        if (Input.GetKeyDown(KeyCode.PageUp) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt)) {
            Time.timeScale++;
        }
        if (Input.GetKeyDown(KeyCode.PageDown) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt)) {
            Time.timeScale = 1;
        }
    }

    /////////////////
    /// INPUT ///////
    /////////////////
    
    public void OnAction(){
        player.Action();
        cheats.RegisterAction(Cheats.ActionName.action);
    }
    public void OnJump(){
        player.controller.Jump();
        cheats.RegisterAction(Cheats.ActionName.jump);
    }
    /// <summary>
    /// A cinematic can be skipped only after 3 seconds and never at the didTurtleRock stage;
    /// jumping time to the end lets PlayCinematic's wait finish and restore the game.
    /// </summary>
    public void OnClear() {
        if(currentCinematic != null){
            if(currentCinematic.time > 3.0f && state.stage != GameState.Stage.didTurtleRock) {
                currentCinematic.time = currentCinematic.duration; // skip
                executedClear = true;
            }
        }
        else if(player.interactor != null && activeWindow == null) {
            // With no cinematic and no window open, Clear dismisses the current interaction
            // instead.
            player.interactor.InteractionDismiss();
            executedClear = true;
        }
        cheats.RegisterAction(Cheats.ActionName.clear);
    }
    public void OnUICancel() {
        // justOpenedMenu stops the press that opened the menu from also closing it in the same
        // frame.
        if(activeWindow != null && !justOpenedMenu) {
            activeWindow.Close();
            executedClear = true;
        }
    }
    public bool IsInMenu() {
        return activeWindow != null;
    }
    public void OnMenu() {
        // If Clear already handled this press, the menu is not toggled; the flag is then reset so
        // the next press works.
        if(!executedClear && currentCinematic == null){
            if(activeWindow == null) {
                menuWindow.Open();
                justOpenedMenu = true;
            }
            else if(activeWindow == menuWindow) {
                activeWindow.Close();
            }
        }
        executedClear = false;
    }
    public void OnRequestMove() {
        bRequestedAutoMove = true;
        Debug.Log("OnRequestMove");
    }
    public void OnStopRequestMove() {
        bRequestedAutoMove = false;
        Debug.Log("OnStopRequestMove");
    }
    /// <summary>
    /// Only exact unit values are recorded, checked up before down before right before left, so
    /// diagonals and partial stick tilts record nothing.
    /// </summary>
    public void OnMove(){
        Vector2 dir = GetMoveVector();
        if(dir.y == 1.0f) {
            cheats.RegisterAction(Cheats.ActionName.up);
        }
        else if(dir.y == -1.0f) {
            cheats.RegisterAction(Cheats.ActionName.down);
        }
        else if(dir.x == 1.0f) {
            cheats.RegisterAction(Cheats.ActionName.right);
        }
        else if(dir.x == -1.0f) {
            cheats.RegisterAction(Cheats.ActionName.left);
        }
    }
    public bool HasRequestedAutoMove() {
        // Holding the left mouse button counts as a move request even without OnRequestMove.
        return bRequestedAutoMove || Input.GetMouseButton(0);
    }
    /// <summary>
    /// Adds the normalized screen-space direction from the player to the mouse onto the Move
    /// action, so with keys also held the result can exceed length 1.
    /// </summary>
    public Vector2 GetMoveVector() {
        var output = inputs.actions["Move"].ReadValue<Vector2>();
        if(HasRequestedAutoMove()) {
            var position1 = Input.mousePosition;
            var position2 = Camera.main.WorldToScreenPoint(player.transform.position);
            output += (Vector2)(position1-position2).normalized;
        }
        return output;
    }
    /// <summary>
    /// Paging closes the current window before opening its neighbour and remembers the neighbour in
    /// lastWindow; with no neighbour nothing happens.
    /// </summary>
    public void OnNextPage(){
        if(activeWindow != null){
            Window w = activeWindow.nextWindow;
            if(w != null){
                activeWindow.Close();
                w.Open();
                lastWindow = w;
            }
        }
    }
    public void OnPreviousPage(){
        if(activeWindow != null){
            Window w = activeWindow.previousWindow;
            if(w != null){
                activeWindow.Close();
                w.Open();
                lastWindow = w;
            }
        }
    }
    public void OnMap(){
        // Map opens only when no window is open; otherwise it closes whatever window is active.
        if(activeWindow == null){
            mapWindow.Open();
        }
        else if(!justOpenedMenu){
            activeWindow.Close();
        }
    }

    /////////////////
    /// Other ///////
    /////////////////

    public Caption CreateCaption(string text, Vector3 position, float duration = 0.0f, string hint = null){
        GameObject g = Instantiate(refs.caption.gameObject);
        Caption c = g.GetComponent<Caption>();
        c.text = text;
        c.hint = hint;
        c.position = position;
        c.duration = duration;
        g.transform.SetParent(captionsContainer.transform);
        return c;
    }

    public Message CreateMessage(string text, Sprite icon = null){
        GameObject g = Instantiate(refs.message.gameObject);
        Message m = g.GetComponent<Message>();
        m.text = text;
        m.icon = icon;
        // Messages stay for a fixed 4 seconds, while notifications scale with text length.
        m.duration = 4f;
        g.transform.SetParent(messagesContainer.transform, false);
        return m;
    }
    public Message CreateTooltip(string text, Transform parent){
        GameObject g = Instantiate(refs.tooltip.gameObject);
        Message m = g.GetComponent<Message>();
        m.text = text;
        g.transform.SetParent(parent, false);
        return m;
    }

    public Message CreateNotification(string text, Sprite icon = null){
        GameObject g = Instantiate(refs.notification.gameObject);
        Message m = g.GetComponent<Message>();
        m.text = text;
        m.icon = icon;
        // 0.075 seconds per character, clamped to 2..12: 40 characters give 3 seconds, 10 give 2,
        // and 200 give 12.
        m.duration = Mathf.Clamp(text.Length * 0.075f, 2f, 12f);
        g.transform.SetParent(notificationsContainer.transform, false);
        soundManager.Play("Notification");
        return m;
    }

    /// <summary>
    /// Returns an empty string when there is no player, and "UNDEFINEDKEY" when no control scheme
    /// is active or no binding lists it.
    /// </summary>
    public string GetKeyName(string actionName) {
        if(player == null) {
            return "";
        }
        string currentControlScheme = inputs.currentControlScheme;
        var action = inputs.actions[actionName]; 
        string keyName = "UNDEFINEDKEY";
        if(currentControlScheme != null) {
            foreach(var binding in action.bindings) {
                // binding.groups is a string, so this is a substring test, and the first matching
                // binding wins.
                if(binding.groups.Contains(currentControlScheme)) {
                    keyName = binding.ToDisplayString();
                    break;
                }
            }
        }
        return keyName;
    }

    /****************************/
    /*********** ITEMS **********/
    /****************************/

    // Inventory
    public bool CheckCost(List<ItemType> cost, List<ItemType> inventory = null){
        if(inventory == null) {
            inventory = state.inventory;
        }
        List<ItemType> inventoryCopy = new List<ItemType>(inventory);
        bool canPurchase = true;
        foreach(ItemType itemType in cost){
            if(!inventoryCopy.Contains(itemType)){
                canPurchase = false;
                break;
            }
            else{
                inventoryCopy.Remove(itemType);
            }
        }
        return canPurchase;
    }
	
	/// <summary>
	/// Counts coin entries, since each coin is stored as one inventory element.
	/// </summary>
	public bool CheckCost(int cost){
		int coins = state.inventory.Count(c => c == ItemType.coin);
		return coins >= cost;
	}
	
	/// <summary>
	/// A cost of 3 becomes three coin entries, so payment follows the same all-or-nothing rule and
	/// notifications as RemoveInventory.
	/// </summary>
	public bool Purchase(int cost){
		List<ItemType> t = new List<ItemType>();
		for(int i = 0; i < cost; ++i) t.Add(ItemType.coin);
		return RemoveInventory(t);
	}

    // Remove
    public bool RemoveInventory(List<ItemType> items){
        bool enough = CheckCost(items);
        if(enough){
            foreach(ItemType itemType in items){
                state.inventory.Remove(itemType);
            }
            foreach(var m in items.GroupBy(s => s)) {
                CreateNotification("-" + m.Count() + " " 
                    + Translate("item_" + m.Key + "_title"), null);
            }
        }
        else{
            CreateNotification(Translate("not_enough_resources"), null);
        }
        return enough;
    }
    public bool RemoveInventory(ItemType item){
        return RemoveInventory(new List<ItemType>{ item });
    }
    /// <summary>
    /// A negative amount reverses the operation, so RemoveInventory(wood, -3) tries to add three
    /// wood.
    /// </summary>
    public bool RemoveInventory(ItemType type, int amount){
        List<ItemType> list = new List<ItemType>();
        for(int i = 0; i < Mathf.Abs(amount); i++) {
            list.Add(type);
        }
        if(amount >= 0) {
            return RemoveInventory(list);
        }
        else {
            return AddInventory(list);
        }
    }

    // Add
    public bool AddInventory(List<ItemType> items){
        bool enough = CheckWeight(items);
        if(enough){
            foreach(var m in items.GroupBy(s => s)) {
                var type = m.Key; 
                var amount = m.Count();
                for(int i = 0; i < amount; i++)
                    state.inventory.Add(type);
                // Name and icon come from the first ItemData entry whose type matches.
                ItemData itemData = instance.items.Find(q => q.type == type);
                string text = string.Format("<color='#6c4a31'>+{0} {1}</color>", amount, Translate(itemData.name));
                CreateNotification(text, itemData.icon);
            }
        }
        else{
            CreateNotification(Translate("carrying_too_much"), null);
        }
        return enough;
    }
    public bool AddInventory(ItemType item){
        return AddInventory(new List<ItemType>{ item });
    }
    /// <summary>
    /// Mirror of RemoveInventory(type, amount): a negative amount removes instead.
    /// </summary>
    public bool AddInventory(ItemType type, int amount){
        List<ItemType> list = new List<ItemType>();
        for(int i = 0; i < Mathf.Abs(amount); i++) {
            list.Add(type);
        }
        if(amount >= 0) {
            return AddInventory(list);
        }
        else {
            return RemoveInventory(list);
        }
    }

    // Check
     public bool CheckWeight(List<ItemType> itemTypes){
        List<ItemType> inventoryCopy = new List<ItemType>(state.inventory);
        foreach(ItemType itemType in itemTypes){
            inventoryCopy.Add(itemType);
        }
        float inventoryWeight = inventoryCopy.Aggregate(0.0f, (float w, ItemType itemType) => w + items.Find(i => i.type == itemType).weight);
        return inventoryWeight <= player.maxWeight;
    }
    
    // Other stuff
    
    public float GetInventoryWeight(){
        return state.inventory.Aggregate(0.0f, (float weight, ItemType itemType) => weight + items.Find(i => i.type == itemType).weight);
    }
    
    /****************************/
    /*********  EXPERIENCE ******/
    /****************************/
	
    public async void AddExperience(int experienceGain){
        state.experience += experienceGain;
        CreateTooltip(Translate("experience_gain", experienceGain), hud.experiencePopups.transform);
        if(state.level < levels.Count-1 && state.experience >= levels[state.level+1].experienceRequired){
			state.level++;
			
            int skillPointsEarned = levels[state.level].skillPointsReward;
            state.skillPoints += skillPointsEarned;
            // The last entry of levels is the highest reachable level.
            if (state.level == instance.levels.Count - 1)
            {
                instance.SetAchievement("REACH_LEVEL_MAX");
            }

            await UniTask.Delay(1000);
            soundManager.Play("LevelUp");

			CreateMessage(Translate("level_up", state.level, skillPointsEarned), null);
        }
    }
    
    
    /****************************/
    /*********** LEVEL **********/
    /****************************/


    public async UniTask LoadMap(Game.Map map){
        Debug.Log(string.Format("Load Map {0}...", map));
        state.map = map;
        state.Save(state.slotName);
        var audioMixer = settings.audioMixer;
        audioMixer.FindSnapshot("Silence").TransitionTo(2f);
        await FadeOut();
        refs.loadingText.SetActive(true);
        switch(map) {
            case Map.mainIsland:
                SceneManager.LoadScene("Game");
                break;
            case Map.mine:
                SceneManager.LoadScene("Mine");
                break;
        }
        audioMixer.FindSnapshot("Default").TransitionTo(2f);
    }

    /****************************/
    /*********  ACHIEVEMNT*******/
    /****************************/
    
    public void SetAchievement(string id) {
        // do not save achievements in demo
        if(flavour.demo)
            return;
        
        if(flavour.GOG) {
            if(!GogGalaxyManager.IsInitialized()) { Debug.LogWarning("Achievement Failed. GogGalaxyManager not initialized."); return;}
            if(!GogGalaxyManager.Instance.GetAchievement(id))
                GogGalaxyManager.Instance.SetAchievement(id);
        } else {
            if(!SteamManager.Initialized) { Debug.LogWarning("Achievement Failed. SteamManager not initialized."); return;}
            SteamUserStats.GetAchievement(id, out bool isAchieved);
            if(!isAchieved){
                SteamUserStats.SetAchievement(id);
                SteamUserStats.StoreStats();
            } else {
                Debug.Log("Achievement Failed. User already has achievement.");
            }
        }
    }

    public void CheckIfAllQuestsCompleted(GameState gameState) {
        var inactiveQuests = new Quest.Id[]{ Quest.Id.demoQuest };
        var seasonalQuests = new Quest.Id[]{ Quest.Id.findChristmasGifts  };
        // The needed count is every Quest.Id except the inactive and seasonal ones, so an enum of
        // 12 ids needs 10 completed quests.
        var countQuests = Enum.GetNames(typeof(Quest.Id)).Length-inactiveQuests.Length-seasonalQuests.Length;

        var completedQuests = gameState.quests.FindAll(c => c.completed
            && !inactiveQuests.Contains(c.id)
            && !seasonalQuests.Contains(c.id)).Count;
        if(completedQuests >= countQuests) 
            instance.SetAchievement("FINISH_ALL_QUESTS");
    }
    
    
    
    /****************************/
    /*********  CINEMATIC *******/
    /****************************/
    
    public async UniTask PlayCinematic(PlayableDirector playableDirector, bool hidePlayer = false){
        currentCinematic = playableDirector;
        playableDirector.Play();
        if(hidePlayer)
            player.Hide();
        settings.audioMixer.FindSnapshot("Cinematic").TransitionTo(2f);
        hud.gameObject.SetActive(false);
        notificationsContainer.gameObject.SetActive(false);

        await UniTask.WaitUntil(() => playableDirector && playableDirector.time >= playableDirector.duration);

        playableDirector.Stop();
        currentCinematic = null;
        if(hidePlayer)
            player.Show();
        settings.audioMixer.FindSnapshot("Default").TransitionTo(2f);
        hud.gameObject.SetActive(true);
        notificationsContainer.gameObject.SetActive(true);
    }
    
    /****************************/
    /*********  VISUAL     ******/
    /****************************/
    
    public async UniTask FadeIn(){
        fader.gameObject.SetActive(true);
        Color faderColor = fader.color;
        faderColor.a = 1f;
        do{
            faderColor.a -= 0.04f;
            faderColor.a = Mathf.Max(faderColor.a, 0f);
            fader.color = faderColor;
            await UniTask.WaitForFixedUpdate();
        } while(faderColor.a > 0f);
        fader.gameObject.SetActive(false);
    }
    /// <summary>
    /// Raises alpha by 0.02 per fixed step, about 50 steps, and leaves the fader shown for the
    /// scene change that follows.
    /// </summary>
    public async UniTask FadeOut(){
        fader.gameObject.SetActive(true);
        Color faderColor = fader.color;
        faderColor.a = 0f;
        do{
            faderColor.a += 2/100f;
            faderColor.a = Mathf.Min(faderColor.a, 1f);
            fader.color = faderColor;
            await UniTask.WaitForFixedUpdate();
        } while(faderColor.a < 1f);
    }

    /// <summary>
    /// Finds the slug's row in the SLUG column and takes the same row in the current language, or
    /// returns the slug itself if absent. Key placeholders are filled first, then every remaining
    /// $word is replaced in order by replacements, so "$a and $b" with ["1","2"] gives "1 and 2".
    /// skipReplacements returns the raw text.
    /// </summary>
    public string Translate(string slug, string[] replacements = null, bool skipReplacements = false) {
        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"\$[a-zA-Z0-9]+");
        string text = slug;
        List<string> slugs = settings.texts[Settings.Languages.SLUG];
        for(int i = 0; i < slugs.Count; i++) {
            if(slugs[i] == slug) {
                text = settings.texts[settings.language][i];
                if(skipReplacements) {
                    break;
                }
                int index = 0;
                text = text.Replace("$clearKey", GetKeyName("Clear"));
                text = text.Replace("$actionKey", GetKeyName("Action"));
                text = text.Replace("$jumpKey", GetKeyName("Jump"));
                text = text.Replace("$menuKey", GetKeyName("Menu"));
                text = text.Replace("$mapKey", GetKeyName("Map"));
                text = text.Replace("$ClearKey", GetKeyName("Clear"));
                text = text.Replace("$ActionKey", GetKeyName("Action"));
                text = text.Replace("$JumpKey", GetKeyName("Jump"));
                text = text.Replace("$MenuKey", GetKeyName("Menu"));
                text = text.Replace("$MapKey", GetKeyName("Map"));
                text = rgx.Replace(text, m => replacements[index++]);
                break;
            }
        }

        return text;
    }
    /// <summary>
    /// The second value defaults to null, so a text with a second placeholder receives null there.
    /// </summary>
    public string Translate(string slug, string a, string b = null){
        return Translate(slug, new[]{ a, b });
    }
    public string Translate(string slug, int a, string b = null){
        return Translate(slug, new[]{ a.ToString(), b });
    }
    public string Translate(string slug, int a, int b){
        return Translate(slug, new[]{ a.ToString(), b.ToString() });
    }
    /// <summary>
    /// The enum member name is used as the slug.
    /// </summary>
    public string Translate(ItemType slug, string a = null, string b = null){
        return Translate(slug.ToString(), new[]{ a, b });
    }
}
