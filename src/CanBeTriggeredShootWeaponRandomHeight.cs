/*
 * Spawns at a random height like its base, and also shoots each created FlyingWeapon to the right
 * at shootSpeed. A weapon that has an AttractResourcesDefferent component gets its time from
 * currentAttributes[1], and the skill ends once that time has passed.
 */
using System.Collections;

using UnityEngine;

public class CanBeTriggeredShootWeaponRandomHeight : CanBeTriggeredSpawnerRandomHeight
{
	public float shootSpeed = 40f;

	protected override Respawnable CreateRespawnable(Vector3 position)
	{
		// The result is null when the created object is not a FlyingWeapon, and that null is what
		// gets returned.
		FlyingWeapon flyingWeapon = base.CreateRespawnable(position) as FlyingWeapon;
		if (flyingWeapon != null)
		{
			flyingWeapon.ShootToDirection(shootSpeed * Vector3.right, flyingWeapon.transform.parent);
			AttractResourcesDefferent attraction = flyingWeapon.GetComponent<AttractResourcesDefferent>();
			if (attraction != null)
			{
				attraction.time = currentAttributes[1];
				StartCoroutine(StartMeteorShower(currentAttributes[1]));
			}
		}
		return flyingWeapon;
	}
	private IEnumerator StartMeteorShower(float time)
	{
		yield return new WaitForSeconds(time);
		// Ends the skill after the attraction time set on the weapon.
		EndSkill();
		yield return null;
	}
}
