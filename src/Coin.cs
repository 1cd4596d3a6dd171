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
		Collect();
		gameObject.SetActive(false);
		// Marked collected whatever Collect returns, so Start keeps the coin hidden next time.
		state.collected = true;
		Instantiate(coinCollectFX, transform.position, Quaternion.identity);
		interactable.InteractionEnd();
	}
}
