using UnityEngine;

public class Coin : Item
{
	public GameObject coinCollectFX;

	private void Start()
	{
		gameObject.SetActive(!state.collected);
	}

	public override void OnInteractionStart(Interactable interactable)
	{
		// Collect marks the coin collected only when the inventory takes it; otherwise it stays.
		if (Collect())
		{
			gameObject.SetActive(false);
			Instantiate(coinCollectFX, transform.position, Quaternion.identity);
		}
		interactable.InteractionEnd();
	}
}
