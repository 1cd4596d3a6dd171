/*
 * Every interval of scaled time, picks one random hint whose condition currently holds and shows
 * it as a notification, then lengthens the interval as dayProgression grows. No hints appear
 * during cinematics, with a window open, below dayProgression 0.4, or once level exceeds 6 or
 * dayProgression exceeds 20.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Game;

public class Hints : MonoBehaviour
{
    /// <summary>
    /// The first hint comes after 10; after that, RandomHint sets this to a value between 100 and
    /// 1200.
    /// </summary>
    float interval = 10;
    float counter;
    float wildernessCounter;

    void Update()
    {
        // Time.deltaTime is already scaled by Time.timeScale, so the counters advance by the
        // square of the scale. At 0.5, one real second adds 0.25; at 0, they stop.
        counter += Time.deltaTime * Time.timeScale;
        wildernessCounter += Time.deltaTime * Time.timeScale;

        if (counter > interval)
        {
            RandomHint();
            counter = 0;
        }
    }

    void RandomHint()
    {
        var state = Game.Instance.state;
        var closestCamp = Game.Instance.player.currentCamp;
        var weather = Game.Instance.weather;
        var menuKey = Game.Instance.GetKeyName("Menu");
        var mapKey = Game.Instance.GetKeyName("Map");
        var inCamp = closestCamp != null;
        var inCinematic = Game.Instance.currentCinematic != null;
        var tooEarly = state.dayProgression < 0.4f;
        var lateEnough = state.level > 6 || state.dayProgression > 20;
        var windowOpened = Game.Instance.activeWindow != null;

        // This return also skips the wildernessCounter reset below, so time in camp during a
        // cinematic or with a window open still counts as time away.
        if (inCinematic || tooEarly || lateEnough || windowOpened) return;

        if (inCamp)
        {
            wildernessCounter = 0;
        }

        var canCollect = inCamp && closestCamp.state.buildings.Any(b => b.inventory.Count > 0);
        var cannotBuild = inCamp && !closestCamp.state.buildings.Any(t => t.type == Buildable.Type.marketplace);
        var isEvening = weather.isEvening;
        var isNight = !weather.isDay;

        var isFirstSeconds = state.dayProgression < 1;
        var isFirstDay = state.dayProgression < 2;
        var isFirst3Days = state.dayProgression < 3;
        var isFirstWeek = state.dayProgression < 7;

        var isFirstLevel = state.level == 0;
        var basicLevel = state.level <= 2;
        var hasSkillPoints = state.skillPoints >= 2;
        var hasNoSkill = state.skills.Count == 0;
        var doesntHaveNightSkill = !state.skills.Contains(SkillID.night);
        var hasEnoughMoney = state.inventory.Count(c => c == ItemType.coin) > 100;
        var tooManyItems = Instance.GetInventoryWeight() > Instance.player.maxWeight;
        // True only while some quest is open and fewer than 3 quests are recorded.
        var hasQuests = state.quests.Any(q => !q.completed) && state.quests.Count < 3;

        // Away-from-camp hints need more than 60 seconds since the last check that found the
        // player in a camp.
        var isNotAtCamp = !inCamp && wildernessCounter > 60;

        // Each entry pairs a condition with its translated text. The marketplace condition appears
        // twice, so it is twice as likely to be picked.
        var randomHintsList = new List<(bool, string)>
        {
            (isEvening || isNight, Instance.Translate("sleep_in_tents")),
            (canCollect, Instance.Translate("can_collect_coins")),
            (hasEnoughMoney && cannotBuild, Instance.Translate("can_build_marketplace")),
            (hasEnoughMoney && cannotBuild, Instance.Translate("build_marketplace")),
            (tooManyItems, Instance.Translate("carrying_too_much")),

            (isNotAtCamp && hasQuests, Instance.Translate("open_notebook_to_see_quests", menuKey)),
            (isNotAtCamp && isNight, Instance.Translate("repair_lamps_torches")),
            (isNotAtCamp && isNight && doesntHaveNightSkill, Instance.Translate("get_night_skill")),
            (isNotAtCamp && basicLevel, Instance.Translate("open_notebook_for_map", mapKey)),
            (isNotAtCamp && hasSkillPoints, Instance.Translate("use_skill_points", state.skillPoints, menuKey)),
            (isNotAtCamp && hasSkillPoints, Instance.Translate("use_skill_points_2", state.skillPoints)),
            (isNotAtCamp && hasNoSkill && isFirstLevel, Instance.Translate("get_experience_to_level_up")),
            (isNotAtCamp && isFirstSeconds && basicLevel, Instance.Translate("open_notebook", menuKey)),
        };

        var oneOfHintsIsMeet = randomHintsList.Any(a => a.Item1);

        if (oneOfHintsIsMeet)
        {
            // Shuffling by random Guids and taking the first true entry picks evenly among the
            // true entries; with 3 true entries, each has a one-in-three chance.
            var okHintsList = randomHintsList.OrderBy(a => System.Guid.NewGuid()).ToList();
            var hint = okHintsList.Find(h => h.Item1);
            Instance.CreateNotification(hint.Item2);
        }

        // The first matching band sets the interval: dayProgression 1.5 gives 200, 5 gives 800,
        // and 7 or more gives 1200.
        if (isFirstSeconds)
        {
            interval = 100;
            return;
        }
        if (isFirstDay)
        {
            interval = 200;
            return;
        }
        if (isFirst3Days)
        {
            interval = 400;
            return;
        }
        if (isFirstWeek)
        {
            interval = 800;
            return;
        }
        interval = 1200;
    }
}
