/*
 * Fires pooled projectiles to the right and clears old ones on a timer. StartSkill takes a
 * respawnable from the object pool at a position from GetRespawnPosition, places it under the
 * in-game controller and records it in spawnedObjects. It then shoots it as a FlyingWeapon at
 * bulletSpeed. When despawnInterval is positive, Activate starts a loop that, every interval,
 * returns recorded objects to the pool in spawn order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CanBeTriggeredShootBulletBooster : CanBeTriggeredBooster
{
	public float bulletSpeed = 40f;

	public float maxRespawnY = 8f;

	public float minRespawnY = 4f;

	[Header("BossSpawnBooster")]
	public Respawnable respawnable;

	public Transform respawnNode;

	public float despawnInterval;

	public float createDistance;

	public float destroyDistance;

	/// <summary>
	/// Every projectile spawned, in order; entries are not removed, and despawnCount marks how many
	/// from the front have been returned.
	/// </summary>
	protected List<Respawnable> spawnedObjects;

	/// <summary>
	/// Index into spawnedObjects of the next projectile to despawn.
	/// </summary>
	protected int despawnCount;

	protected Transform cachedCamTrans;

	public override void WakeUp(GameObject attachedNode)
	{
		base.WakeUp(attachedNode);
		cachedCamTrans = SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.transform;
		spawnedObjects = new List<Respawnable>();
	}

	public override void Activate()
	{
		base.Activate();
		if (despawnInterval > 0f)
		{
			StartCoroutine(DespawnLoop());
		}
	}

	protected virtual IEnumerator DespawnLoop()
	{
		while (isActive)
		{
			yield return new WaitForSeconds(despawnInterval);
			// Walks forward from the oldest projectile not yet returned. It stops at the first one
			// whose x minus destroyDistance is below the camera's x, and leaves it and all later
			// ones for the next interval.
			while (despawnCount < spawnedObjects.Count)
			{
				Respawnable nextObjectToDespawn = spawnedObjects[despawnCount];
				float xToDestroy = nextObjectToDespawn.transform.position.x - destroyDistance;
				if (cachedCamTrans.position.x > xToDestroy)
				{
					break;
				}
				nextObjectToDespawn.ForceDespawn();
				ObjectPool.Return(ref nextObjectToDespawn);
				despawnCount++;
			}
		}
	}

	public override void StartSkill(params object[] items)
	{
		Vector3 position;
		// When no position is found, nothing spawns and the base skill is not started.
		if (GetRespawnPosition(out position))
		{
			base.StartSkill(items);
			Respawnable respawnable = ObjectPool.Get<Respawnable>(this.respawnable, false);
			Transform spawnedTransform = respawnable.transform;
			spawnedTransform.parent = SceneSingletonRequireExisting<IngameController>.Instance.transform;
			// Rotation comes from this booster's parent, not from the pooled object.
			UtilityFunctions.CopyTransformWorldInRespawnsInfoList(position, base.transform.parent.rotation, spawnedTransform);
			respawnable.Respawn();
			if (spawnedObjects != null)
			{
				spawnedObjects.Add(respawnable);
			}
			// The pooled prefab must be a FlyingWeapon for the cast to succeed.
			FlyingWeapon flyingWeapon = spawnedObjects[spawnedObjects.Count - 1] as FlyingWeapon;
			flyingWeapon.ShootToDirection(bulletSpeed * Vector3.right, flyingWeapon.transform.parent);
		}
	}
}
