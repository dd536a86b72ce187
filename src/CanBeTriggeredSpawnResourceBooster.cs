/*
 * Throws resources out of a defeated entity. StartSkill takes the first item as an
 * ActiveBattleEntity and spawns currentAttributes[0] collectables at its position in a single
 * frame. Each collectable comes from the object pool, using the boss variant when a boss exists
 * and the normal variant otherwise. Its damagePer is set to currentAttributes[1], and it is
 * launched with an impulse in a random direction inside an arc. Each one stays uncollectable for
 * timeToEnableCollectable seconds.
 */
using System.Collections;

using UnityEngine;

public class CanBeTriggeredSpawnResourceBooster : CanBeTriggeredFollowerSpawner
{
	public Collectable resourceToSpawn;
	public Collectable resourceToSpawnNormal;

	public float spawnArcDirection;

	public float timeToEnableCollectable = 0.5f;

	public float spawnArcAngle = 30f;

	public Vector2 spawnStrengthMinMax = new Vector2(30f, 50f);

	public override void StartSkill(params object[] items)
	{
		base.StartSkill(items);
		StartCoroutine(spawn(items));
	}
	private IEnumerator spawn(params object[] items)
	{
		// The count is compared as a float, so a value such as 2.5 yields three spawns.
		for (int i = 0; i < currentAttributes[0]; i++)
		{
			ActiveBattleEntity item = items[0] as ActiveBattleEntity;
			SpawnResource(item.transform.position);
		}
		yield return null;
	}
	protected void SpawnResource(Vector3 pos)
	{
		// The angle is spread evenly across the arc around spawnArcDirection. For example, with
		// direction 0 and arc 30 it falls between -15 and 15 degrees, where 0 is straight up.
		float angle = spawnArcDirection - spawnArcAngle * 0.5f + spawnArcAngle * Random.Range(0f, 1f);
		Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.up;
		// Strength is random between the two limits, or exactly x when x is not below y.
		direction *= ((spawnStrengthMinMax.x < spawnStrengthMinMax.y) ? Random.Range(spawnStrengthMinMax.x, spawnStrengthMinMax.y) : spawnStrengthMinMax.x);
		Collectable collectable;
		if(SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null)
		{
			collectable = ObjectPool.Get<Collectable>(resourceToSpawn, false);
		}
		else
		{
			collectable = ObjectPool.Get<Collectable>(resourceToSpawnNormal, false);
		}
		collectable.transform.position = pos;
		collectable.damagePer = currentAttributes[1];
		collectable.Respawn();
		StartCoroutine(EnableCollectableAfter(timeToEnableCollectable, collectable));
		Rigidbody rigidbody = collectable.GetComponent<Rigidbody>();
		// The velocity is cleared first so leftover motion from the pool does not add to the
		// impulse.
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(direction, ForceMode.Impulse);
	}

	protected IEnumerator EnableCollectableAfter(float time, Collectable collectable)
	{
		collectable.CollectableEnabled = false;
		yield return new WaitForSeconds(time);
		collectable.CollectableEnabled = true;
	}
}
