/*
 * An attack action that, while no shield it created still exists, runs the base attack and then
 * gives the player a new shield modifier with one extra health, parented at the player's origin.
 * Once that shield object is destroyed, Unity's null check on previousShield lets the next attack
 * make another.
 */
using UnityEngine;
using System.Collections;
using FMODUnity;

public class ladybird : AttackAction
{
	public ShieldModifier shieldPrototype;
	private GameObject previousShield;

	protected override IEnumerator Attack ()
	{
		if(previousShield == null) {
			yield return StartCoroutine(base.Attack());
			ShieldModifier shield = Instantiate(shieldPrototype);
			shield.extraHealth = 1;
			shield.transform.parent = SceneSingletonRequireExisting<IngameController>.Instance.Player.transform;
			shield.transform.localScale = Vector3.one;
			shield.transform.localPosition = Vector3.zero;
			shield.gameObject.SetActive(true);
			previousShield = shield.gameObject;
		}
	}
}
