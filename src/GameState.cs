/*
 * Holds the whole saved game as one ScriptableObject: story stage and flags, records for NPCs,
 * quests, camps, items, dialogues and vehicules, the shared inventory, player progress and save
 * metadata. Reset fills in a new game's defaults. Save serializes the object with JsonUtility,
 * XORs every character with a fixed key, and writes the result to persistentDataPath/<slot>.save.
 * Load reverses those steps and overwrites this same instance's fields in place, so anything
 * holding a reference to it sees the loaded data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IO = System.IO;
using Text = System.Text;
using static Game;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/GameStateScriptableObject", order = 1)]
[System.Serializable]
public class GameState : ScriptableObject
{
    /// <summary>
    /// JsonUtility stores enum fields as their integer position, so inserting or reordering members
    /// changes the stage that existing save files load as.
    /// </summary>
    public enum Stage
    {
        notStarted,
        didIntro,
        didTurtleRock,
        didOutro,
    }

    [System.Serializable]
    public class NpcState
    {
        [ReadOnly] public string name;
        [ReadOnly] public bool spawned;
        [ReadOnly] public List<ItemType> inventory;
        [ReadOnly] public bool met;
        [ReadOnly] public Npc.Modes mode;
        public string dialogueBlock;
        [ReadOnly] public float energy;
        [ReadOnly] public float satiety;
        [ReadOnly] public float happiness;
        [ReadOnly] public Vector3 position;
        [ReadOnly] public Quaternion rotation;
    }

    [System.Serializable]
    public class QuestState
    {
        [ReadOnly] public Quest.Id id;
        [ReadOnly] public bool completed;
        /// <summary>
        /// completed defaults to false, so a quest can be recorded by its id alone.
        /// </summary>
        public QuestState(Quest.Id i, bool c = false)
        {
            id = i;
            completed = c;
        }
    }

    [System.Serializable]
    public class DialogueState
    {
        [ReadOnly] public string name;
        public string block;
    }

    [System.Serializable]
    public class ItemState
    {
        [ReadOnly] public string name;
        [ReadOnly] public bool collected;
        [ReadOnly] public float collectTimestamp;
    }

    [System.Serializable]
    public class CampState
    {
        [ReadOnly] public Camp.Id id;
        [ReadOnly] public bool discovered;
        [ReadOnly] public bool fireBurning;
        [ReadOnly] public float fireFuel;
        [ReadOnly] public List<ItemType> stock = new List<ItemType>();
        [ReadOnly] public List<BuildingState> buildings = new List<BuildingState>();
    }

    [System.Serializable]
    public class BuildingState
    {
        [ReadOnly] public Buildable.Type type;
        [ReadOnly] public bool active;
        [ReadOnly] public Vector3 position;
        [ReadOnly] public Quaternion rotation;
        [ReadOnly] public List<ItemType> inventory = new List<ItemType>();
    }

    [System.Serializable]
    public class VehiculeState
    {
        public string name;
        [ReadOnly] public bool active;
        [ReadOnly] public bool spawned;
        [ReadOnly] public Vector3 position;
        [ReadOnly] public Quaternion rotation;
        [ReadOnly] public string dialogueBlock;
    }

    [Header("Game")]
    public Stage stage;
    public bool didTutorial;
    public bool didKonamiCode;
    public bool fixedMountainHeart;
    public bool fixedBoatToy;
    public float dayProgression;
    public Game.Map map;
    public List<Game.SkillID> skills = new List<Game.SkillID>();
    public List<NpcState> npcs = new List<NpcState>();
    public List<QuestState> quests = new List<QuestState>();
    public List<CampState> camps = new List<CampState>();
    public List<ItemState> items = new List<ItemState>();
    public List<DialogueState> dialogues = new List<DialogueState>();
    public List<VehiculeState> vehicules = new List<VehiculeState>();
    public List<ItemType> inventory = new List<ItemType>();

    [Header("Player")]
    public int level;
    public int skillPoints;
    public int experience;
    public Vector3 playerPosition;
    public bool disableBirdsEye;
    public bool disableAthlete;
    public int pewCount = 0;

    [Header("Meta")]
    public string slotName;
    public string saveName;
    public string version;
    public float playtime = 0;
    public string startTime;
    public string lastSaveTime;

    /// <summary>
    /// Restores new-game defaults on this same instance, and clears lists in place rather than
    /// reallocating them. disableBirdsEye, disableAthlete and lastSaveTime are not touched and keep
    /// their previous values.
    /// </summary>
    public void Reset()
    {
        stage = Stage.notStarted;
        didTutorial = false;
        didKonamiCode = false;
        fixedMountainHeart = false;
        fixedBoatToy = false;
        pewCount = 0;
        // Hints compares dayProgression against 0.4, 1, 2, 3, 7 and 20. Starting at 0.2 puts a new
        // game in its earliest band, below 0.4, where no hints are shown.
        dayProgression = 0.2f;
        map = Game.Map.mainIsland;
        skills.Clear();
        quests.Clear();
        dialogues.Clear();
        camps.Clear();
        items.Clear();
        npcs.Clear();
        vehicules.Clear();
        inventory.Clear();

        level = 0;
        skillPoints = 0;
        experience = 0;
        playerPosition = new Vector3(3.02f, 0, -5.831f);

        slotName = "game";
        saveName = "My Game";
        version = Application.version;
        playtime = 0;
        // The "o" format writes a round-trip ISO 8601 string that DateTime.Parse can read back
        // exactly.
        startTime = DateTime.UtcNow.ToString("o");
    }

    public void Save(string _slotName)
    {
        // Stamped before ToJson so that the new time is written into the file.
        lastSaveTime = DateTime.UtcNow.ToString("o");

        slotName = _slotName;
        string json = JsonUtility.ToJson(this);
        // Checked before writing, so the "created" message appears only when the file did not
        // exist yet.
        if (!SaveSlotExists(slotName))
            Debug.Log($"Slot '{slotName}' created");

        // This key must match the one in ReadSlot, or loading produces scrambled text instead of
        // JSON.
        json = EncryptDecrypt(json, 159);
        IO.File.WriteAllText(GetSaveSlotPath(slotName), json);
        Debug.Log($"Slot '{slotName}' saved");
    }

    public void Load(string _slotName)
    {
        Debug.Log($"Loading slot '{_slotName}'...");
        if (SaveSlotExists(_slotName))
        {
            // FromJsonOverwrite only assigns fields that are present in the JSON. Anything absent
            // from an older file keeps its current in-memory value.
            JsonUtility.FromJsonOverwrite(ReadSlot(_slotName), this);
            // Set to the requested slot after the overwrite, whatever name the file itself stored.
            slotName = _slotName;
            Debug.Log($"Slot '{slotName}' loaded");
        }
        else
        {
            Debug.Log($"Could not load '{_slotName}'");
        }
    }

    /// <summary>
    /// File.ReadAllText throws if the file is missing; Load checks SaveSlotExists before calling
    /// this.
    /// </summary>
    public string ReadSlot(string slotName)
    {
        string json = IO.File.ReadAllText(GetSaveSlotPath(slotName));
        return EncryptDecrypt(json, 159);
    }

    public string GetSaveSlotPath(string slotName)
    {
        // For slot "game" this gives persistentDataPath + "/game.save".
        return Application.persistentDataPath + "/" + slotName + ".save";
    }

    public bool SaveSlotExists(string slotName)
    {
        return IO.File.Exists(GetSaveSlotPath(slotName));
    }

    /// <summary>
    /// XORs each UTF-16 char with the key, so running the output through again with the same key
    /// restores the input. For example, with key 159, 'A' (65) becomes 65 ^ 159 = 222, and 222 ^
    /// 159 = 65. An empty string returns empty.
    /// </summary>
    public string EncryptDecrypt(string str, int szEncryptionKey)
    {
        Text.StringBuilder szInputStringBuild = new Text.StringBuilder(str);
        Text.StringBuilder szOutStringBuild = new Text.StringBuilder(str.Length);
        char Textch;
        for (int iCount = 0; iCount < str.Length; iCount++)
        {
            Textch = szInputStringBuild[iCount];
            Textch = (char)(Textch ^ szEncryptionKey);
            szOutStringBuild.Append(Textch);
        }
        return szOutStringBuild.ToString();
    }
}
