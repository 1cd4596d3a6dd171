/*
 * Makes a collectable gift that appears during the Christmas flavour or once the gift quest has
 * started, and drives that quest. The first gift picked up starts the quest after a dialogue. A
 * gift picked up while nine are already held plays the "foundGifts" dialogue. A collected gift is
 * hidden and leaves a particle effect.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using UnityEngine;

public class ChristmasGift : Item
{
	private void Start()
	{
		gameObject.SetActive(!state.collected && (Game.Instance.flavour.christmas || Game.Instance.quest.isStarted(Quest.Id.findChristmasGifts)));
	}

	public async override void OnInteractionStart(Interactable interactable)
	{
		if (!Game.Instance.quest.isStarted(Quest.Id.findChristmasGifts))
		{
			await interactable.DialogueStart("default");
			Game.Instance.quest.Begin(Quest.Id.findChristmasGifts);
		}
		else if (Game.Instance.state.inventory.Count((Game.ItemType c) => c == Game.ItemType.christmasGift) == 9)
		{
			await interactable.DialogueStart("foundGifts");
		}
		// When Collect fails, the gift stays visible, but the interaction is still ended below.
		if (Collect())
		{
			gameObject.SetActive(false);
			Instantiate(Game.Instance.refs.sprinklesFX, transform.position, Quaternion.identity);
		}
		interactable.InteractionEnd();
	}
}
