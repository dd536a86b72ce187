/*
 * Hooks its entity's before-death event and, on any death except going off screen, may spawn a
 * flyer collectable at the entity's position.
 */
using UnityEngine;

/// <summary>
/// Adding to any Batterentity will make it spawn a FlyerCollectable upon death
/// </summary>
public class FlyerSpawnerOnDeath : MonoBehaviour 
{
	public float spawnProbability = 1f;
	public FlyerCollectable flyerCollectablePrototype;
	
	protected BattleEntity entity;
	void Start () {
		if(entity == null) {
			entity = GetComponent<BattleEntity>();
		}

		// Removing before adding keeps the handler from being registered twice.
		entity.OnBeforeDeathListeners -= EntityDying;
		entity.OnBeforeDeathListeners += EntityDying;
	}

	protected void EntityDying(BattleEntity ent, BattleEntity.DamageSourceType reason, BattleEntity from) 
	{
		if(reason == BattleEntity.DamageSourceType.OutOfScreen) {
			return;
		}

		// A roll in [0, 1] spawns only when it falls below the product: with 0.5 and a multiplier
		// of 0.5, about a quarter of deaths spawn, and a product of 0 or less never spawns.
		if(Random.Range(0f, 1f) >= spawnProbability * SceneSingletonRequireExisting<IngameController>.Instance.gemSpawnProbabilityMultiplier) {
			return;
		}

		FlyerCollectable flyer = SceneSingleton<FlyerCollecterSpawner>.Instance.CreateFlyer(flyerCollectablePrototype, entity.transform.position);
		flyer.FlyFrom (entity.transform.position);
	}
}
