/*
 * Shows up to four translated destination captions at a signpost's arrows when it is read. A
 * caption is shown only if its text key is non-empty and its arrow is active in the hierarchy.
 */
using UnityEngine;

public class DirectionSign : MonoBehaviour
{
	public string directionA;
	public string directionB;
	public string directionC;
	public string directionD;
	public GameObject arrowA;
	public GameObject arrowB;
	public GameObject arrowC;
	public GameObject arrowD;

	public void OnInteractionStart(Interactable interactable)
	{
		// Captions last 3, 2.8, 2.6 and 2.4 seconds for A to D, so D disappears first and A last.
		float duration = 3f;
		if (this.directionA != "" && this.arrowA.activeInHierarchy)
		{
			Game.Instance.CreateCaption(Game.Instance.Translate(this.directionA), this.arrowA.transform.position, duration - 0f);
		}
		if (this.directionB != "" && this.arrowB.activeInHierarchy)
		{
			Game.Instance.CreateCaption(Game.Instance.Translate(this.directionB), this.arrowB.transform.position, duration - 0.2f);
		}
		if (this.directionC != "" && this.arrowC.activeInHierarchy)
		{
			Game.Instance.CreateCaption(Game.Instance.Translate(this.directionC), this.arrowC.transform.position, duration - 0.4f);
		}
		if (this.directionD != "" && this.arrowD.activeInHierarchy)
		{
			Game.Instance.CreateCaption(Game.Instance.Translate(this.directionD), this.arrowD.transform.position, duration - 0.6f);
		}
		// The interaction ends at once; the captions stay up on their own timers.
		interactable.InteractionEnd();
	}
}
