/*
 * Spawns a flying companion next to the character this booster is attached to. After the base
 * spawner creates it, the companion is moved to the character's position plus offset and parented
 * beside the character. It is told to follow the character, scaled with it and given attributes 0
 * to 3. It is then started, tagged with this booster's card id and added to spawnedObjects. When
 * it has a FlyerSpawnerSequental and the card data has an entry under this object's name, that
 * entry's three interval values become its initial, minimum and maximum spawn times.
 */
using UnityEngine;

public class CanBeTriggeredSpawnFlyingCompanionBooster : CanBeTriggeredSpawner
{
	[Header("BossSpawnRunningCompanionOnGroundBooster")]
	public Vector3 offset = new Vector3(10f, 5f, 0f);
	public Vector3 offsetForMultipleCompanionsLoadout = new Vector3(2f, 2f, 0f);

	public bool scaleCompanionWithHeroScale = true;

	public Transform followedCharacter { get; set; }

	public override void WakeUp(GameObject attachedNode)
	{
		// The node given to WakeUp is the character companions follow.
		followedCharacter = attachedNode.transform;
		base.WakeUp(attachedNode);
	}

	protected override Respawnable CreateRespawnable(Vector3 position)
	{
		FlyingCompanion flyingCompanion = base.CreateRespawnable(position) as FlyingCompanion;
		if (flyingCompanion != null)
		{
			// Overrides the position the base placed it at; only the followed character's position
			// matters.
			flyingCompanion.transform.position = followedCharacter.position + offset;
			flyingCompanion.transform.parent = followedCharacter.parent;
			flyingCompanion.EntityFollowed = followedCharacter.GetComponent<BattleEntity>();
			FollowingBattleEntityMover mover = flyingCompanion.GetComponent<FollowingBattleEntityMover>();
			if (mover != null)
			{
				mover.SetTargetTranform(followedCharacter);
			}
			if (scaleCompanionWithHeroScale)
			{
				// Only x and y are multiplied. For example, a companion scale of (1, 1, 1) with a
				// hero scale of (-1, 1, 1) gives (-1, 1, 1), mirroring the companion with the
				// hero.
				Vector3 localScale = flyingCompanion.transform.localScale;
				localScale.x *= followedCharacter.localScale.x;
				localScale.y *= followedCharacter.localScale.y;
				flyingCompanion.transform.localScale = localScale;
			}
			flyingCompanion.SetAttributes(currentAttributes[0], currentAttributes[1], currentAttributes[2], currentAttributes[3]);
			flyingCompanion.StartRunning();
			spawnedObjects.Add(flyingCompanion);
			CompanionCardInfo companionCardInfo = flyingCompanion.GetComponent<CompanionCardInfo>();
			if (companionCardInfo == null)
			{
				// Added when missing so every spawned companion carries its card id.
				companionCardInfo = flyingCompanion.gameObject.AddComponent<CompanionCardInfo>();
			}
			companionCardInfo.CardId = BoosterId;
			FlyerSpawnerSequental flyerSpawner = flyingCompanion.GetComponent<FlyerSpawnerSequental>();
			MagicBerryTime berryTime;
			// The lookup key is this GameObject's name; without an entry the spawner keeps its own
			// timings.
			if ((flyerSpawner != null) && GameDatas.cards.BerryTimeDict.TryGetValue(this.name, out berryTime))
			{
				flyerSpawner.spawnTimeInitial = berryTime.初始间隔;
				flyerSpawner.spawnTimeMin = berryTime.最小间隔;
				flyerSpawner.spawnTimeMax = berryTime.最大间隔;
			}
		}
		return flyingCompanion;
	}
}
