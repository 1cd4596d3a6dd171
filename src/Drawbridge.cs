/*
 * Keeps the drawbridge animator's Open flag equal to whether the linked quest is completed. It
 * checks every frame, so the bridge reacts as soon as the quest state changes.
 */
using UnityEngine;

public class Drawbridge : MonoBehaviour
{
	public Animator animator;

	public Quest.Id questID;

	private void Update()
	{
		bool isCompleted = Game.Instance.quest.isCompleted(this.questID);
		this.animator.SetBool("Open", isCompleted);
	}
}
