/*
 * Moves the in-game tutorial to the Step set on this trigger when a living player enters it.
 */
using UnityEngine;

public class TutorialStep : MonoBehaviour
{
	public IngameTutorialSequence.step Step;

	void OnTriggerEnter(Collider coll)
	{
		BoostablePlayerCharacter player = coll.GetComponent<BoostablePlayerCharacter>();
		// Checks the collider first, then its direct parent, for the player component.
		if (player == null && coll.transform.parent != null)
		{
			player = coll.transform.parent.GetComponent<BoostablePlayerCharacter>();
		}
		if (player == null || player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
		{
			return;
		}
		IngameTutorialSequence.Instance.ChangeStep(Step);
	}
}
