/*
 * Marks the first-run tutorial as finished when the player character enters this trigger.
 */
using UnityEngine;

public class TutorialDone : MonoBehaviour
{
	void OnTriggerEnter(Collider coll)
	{
		// Accepts a collider on the player itself or on its direct child.
		BoostablePlayerCharacter player = coll.GetComponent<BoostablePlayerCharacter>();
		if (player == null)
		{
			if (coll.transform.parent == null)
			{
				return;
			}
			player = coll.transform.parent.GetComponent<BoostablePlayerCharacter>();
			if (player == null)
			{
				return;
			}
		}
		SceneSingletonRequireExisting<IngameTutorialManager>.Instance.FirstRunTutorialDone();
	}
}
