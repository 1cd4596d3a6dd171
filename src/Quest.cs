/*
 * Reads and changes quest progress, which is kept as the quest list in the shared game state. A
 * quest with no entry counts as neither started nor completed. An entry that is not completed
 * counts as started, so isStarted turns false once the quest is completed. Begin adds an entry,
 * announces it and saves. Complete creates an entry if none exists, marks it completed, announces
 * it, grants experience and checks whether every quest is done.
 */
using UnityEngine;
using static Game;
using Cysharp.Threading.Tasks;

/// <summary>
/// Provide methods to interact with quests.
/// </summary>
public class Quest : MonoBehaviour
{
    public enum Id
    {
        maintainPark,
        hideAndSeek,
        findCamps,
        findMountainHeart,
        fixCableCar,
        findSnowFlowers,
        meetAtPilgrimPeak,
        findSunshineCove,
        fixMineWagon,
        bringLetterBack,
        bringCrown,
        findYellowBaron,
        findChristmasGifts,
        repairRopeBridge,
        findTreasure,
        fixTractor,
        findFireflies,
        demoQuest,
        snowman
    };

    public Sprite iconQuestCompleted;

    /// <summary>
    /// Get quest informations by name.
    /// </summary>
    public GameState.QuestState GetById(Quest.Id name)
    {
        // Returns null when the quest has no entry, meaning it was never begun or completed.
        var list = Game.Instance.state.quests;
        return list.Find(q => q.id == name);
    }

    /// <summary>
    /// Is a given quest completed.
    /// </summary>
    public bool isCompleted(Quest.Id questName)
    {
        var list = Game.Instance.state.quests;
        var quest = list.Find(q => q.id == questName);

        if (quest != null && quest.completed)
            return true;

        return false;
    }

    /// <summary>
    /// Is a given quest begin.
    /// </summary>
    public bool isStarted(Quest.Id questName)
    {
        var list = Game.Instance.state.quests;
        var quest = list.Find(q => q.id == questName);

        // False for completed quests, so callers testing isStarted also need isCompleted to tell
        // "not begun" from "finished".
        if (quest != null && !quest.completed)
            return true;

        return false;
    }

    /// <summary>
    /// Begin a given quest.
    /// </summary>
    public GameState.QuestState Begin(Quest.Id questName)
    {
        var gameState = Game.Instance.state;
        var exists = gameState.quests.Exists(q => q.id == questName);

        // An id already in the list returns null with no message, even when that quest is
        // completed, so a quest is never begun twice.
        if (exists)
            return null;

        var quest = new GameState.QuestState(questName, false);

        gameState.quests.Add(quest);

        // The title key is built from the enum name, so fixCableCar looks up
        // "quest_fixCableCar_title".
        var text = Game.Instance.Translate("new_quest", Game.Instance.Translate($"quest_{questName}_title"), Game.Instance.GetKeyName("Clear"));

        Game.Instance.CreateMessage(text);
        Game.Instance.soundManager.Play("NewQuest");

        // Saved immediately to the slot named in the state.
        Game.Instance.state.Save(Game.Instance.state.slotName);

        return quest;
    }

    /// <summary>
    /// Complete a quest.
    /// </summary>
    public void Complete(Quest.Id questName)
    {
        var gameState = Game.Instance.state;
        var quest = gameState.quests.Find(q => q.id == questName);

        // Completing a quest that was never begun adds its entry first, so Complete works without
        // a prior Begin.
        if (quest == null)
        {
            quest = new GameState.QuestState(questName, false);
            gameState.quests.Add(quest);
        }

        // Repeated calls stop here, so the message and the 75 experience are granted only once.
        if (quest.completed)
            return;

        quest.completed = true;

        var text = Game.Instance.Translate("completed_quest", Game.Instance.Translate($"quest_{questName}_title"));
        Game.Instance.soundManager.Play("QuestCompleted");
        Game.Instance.CreateMessage(text, iconQuestCompleted);
        Game.Instance.AddExperience(75);
        Game.Instance.CheckIfAllQuestsCompleted(gameState);
    }
}
