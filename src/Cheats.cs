/*
 * Turns player input into cheat codes. Each registered action goes into a rolling history of the
 * last 16 actions. After each action the history is compared with every cheat's key sequence, and
 * each enabled cheat whose sequence ends the history runs its effect through Action. Cheats and
 * their sequences come from the serialized list, and the effects change the shared Game.Instance
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Cheats : MonoBehaviour
{
	[Serializable]
	public class Cheat
	{
		public string name;
		public bool enabled;
		public Id id;
		public List<ActionName> keySequence;
	}

	public enum Id
	{
		konami,
		allResources25,
		allSkills,
		allCamps,
		spawnBalloon,
		skillPoints10,
		toggleUI,
		giveGem,
	}

	public enum ActionName
	{
		jump,
		action,
		clear,
		up,
		down,
		left,
		right,
	}

	public List<Cheat> cheats;
	public List<ActionName> keySequence;


	/// <summary>
	/// Actions are recorded only while a game window is open and the scene named "Game" is current;
	/// otherwise they are dropped.
	/// </summary>
	public void RegisterAction(ActionName key)
	{
		bool isGameWindowOn = Game.Instance.activeWindow != null;
		bool isGameScene = Game.Instance.currentScene.name == "Game";
		if (!isGameWindowOn || !isGameScene) return;

		keySequence.Add(key);
		// Keeping at most 16 entries bounds the history, so no cheat sequence longer than 16
		// actions can ever match.
		if (keySequence.Count > 16)
			keySequence.RemoveAt(0);

		foreach (Cheat cheat in this.cheats)
		{
			// Both sequences are joined as comma-separated enum names, so a history of
			// up,up,down,left matches a cheat sequence of down,left.
			if (string.Join(",", keySequence).EndsWith(string.Join(",", cheat.keySequence)) && cheat.enabled)
			{
				// This generic notification is shown before Action runs, so it also appears when
				// Action then does nothing.
				Game.Instance.CreateNotification($"Boom! Cheat {cheat.name} activated!", null);
				this.Action(cheat.id);
			}
		}
	}


	void Action(Id id)
	{
		GameState gameState = Game.Instance.state;
		switch (id)
		{
			case Id.konami:
				// The Konami reward is granted once per game state; later matches return without a
				// reward.
				if (!gameState.didKonamiCode)
				{
					gameState.didKonamiCode = true;
					Game.Instance.CreateNotification("KONAMI CODE: +25 COINS! Nice.", null);
					Game.Instance.AddInventory(Game.ItemType.coin, 25);
					break;
				}
				return;

			case Id.allResources25:
				Player player = Game.Instance.player;
				int maxWeight = player.maxWeight;
				// The weight limit is raised only while the items are added so that all 25 of each
				// fit, and the previous limit is then put back.
				player.maxWeight = 50000;
				Game.Instance.AddInventory(Game.ItemType.coin, 25);
				Game.Instance.AddInventory(Game.ItemType.wood, 25);
				Game.Instance.AddInventory(Game.ItemType.metal, 25);
				Game.Instance.AddInventory(Game.ItemType.fabric, 25);
				player.maxWeight = maxWeight;
				break;

			case Id.allSkills:
				// Clearing first means the list ends up holding every SkillID exactly once, with
				// no duplicates.
				gameState.skills.Clear();
				foreach (Game.SkillID skillID in Enum.GetValues(typeof(Game.SkillID)))
					gameState.skills.Add(skillID);
				return;

			case Id.allCamps:
				foreach (GameState.CampState campState in gameState.camps)
				{
					campState.discovered = true;
				}
				break;

			case Id.spawnBalloon:
				foreach (GameState.VehiculeState vehiculeState in gameState.vehicules)
				{
					// Only vehicle states named "HotAirBalloon" are moved, to one unit in front of
					// the player.
					if (vehiculeState.name == "HotAirBalloon")
					{
						vehiculeState.position = Game.Instance.player.transform.position + Game.Instance.player.transform.forward;
					}
				}
				break;

			case Id.skillPoints10:
				gameState.skillPoints += 10;
				return;

			case Id.toggleUI:
				Game.Instance.hud.hidden = !Game.Instance.hud.hidden;
				break;

			case Id.giveGem:
				Game.Instance.AddInventory(Game.ItemType.gemBlackTower);
				break;
		}
	}
}
