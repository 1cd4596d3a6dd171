/*
 * Shows the gift group under the same condition that lets individual gifts appear: the Christmas
 * flavour or a started gift quest.
 */
using UnityEngine;

public class ChristmasGiftsVisibility : MonoBehaviour
{
	public GameObject gifts;

	private void Start()
	{
		gifts.SetActive(Game.Instance.flavour.christmas || Game.Instance.quest.isStarted(Quest.Id.findChristmasGifts));
	}
}
