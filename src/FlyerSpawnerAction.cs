/*
 * An attack action that, if the player is alive and fever is not active, either triggers the light
 * object's attack or spawns a flyer collectable here and sends it flying, then runs the base
 * attack.
 */
using UnityEngine;
using System.Collections;

public class FlyerSpawnerAction : AttackAction
{
	public FlyerCollectable flyerCollectablePrototype;
	public bool spawnerlight = false;
	public SpawneLight lightObj;

	protected override IEnumerator Attack ()
	{
		BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
		if(player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive || SceneSingleton<FeverController>.Instance.IsFeverActive) {
			// Returning here also skips the base attack.
			yield break;
		}
		if (spawnerlight)
        {
            lightObj.AtkLight();
        }
		else
        {
            FlyerCollectable flyer = SceneSingleton<FlyerCollecterSpawner>.Instance.CreateFlyer(flyerCollectablePrototype, transform.position);
            flyer.FlyFrom (transform.position);
        }

		yield return StartCoroutine(base.Attack());
	}

}
