/*
 * Shows the decorations object only when the game is running the Christmas flavour.
 */
using UnityEngine;

public class ChristmasDecorations : MonoBehaviour
{
	public GameObject decorations;

	private void Start()
	{
		decorations.SetActive(Game.Instance.flavour.christmas);
	}
}
