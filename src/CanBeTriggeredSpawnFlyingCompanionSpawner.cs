/*
 * Spawns a flying companion beside the character this spawner is attached to. The base creates the
 * companion, which is then moved to the character's position plus offset and parented under the
 * character's parent. It is made to follow the character, has its x and y scale multiplied by the
 * character's when scaleCompanionWithHeroScale is set, and is given attributes 0 to 3. Finally it
 * is started, recorded and tagged with the card id. Spawn intervals for a FlyerSpawnerSequental
 * come from the card data entry named after this object, if one exists.
 */
using UnityEngine;

public class CanBeTriggeredSpawnFlyingCompanionSpawner : CanBeTriggeredSpawner
{
	[Header("SpawnFlyingCompanionBooster")]
	public Vector3 offset = new Vector3(10f, 5f, 0f);

	public bool scaleCompanionWithHeroScale = true;

	/// <summary>
	/// Set from the node passed to WakeUp before the base setup runs.
	/// </summary>
	public Transform followedCharacter { get; set; }

	public override void WakeUp(GameObject attachedNode)
	{
		followedCharacter = attachedNode.transform;
		base.WakeUp(attachedNode);
	}

	protected override Respawnable CreateRespawnable(Vector3 position)
	{
		FlyingCompanion flyingCompanion = base.CreateRespawnable(position) as FlyingCompanion;
		if (flyingCompanion != null)
		{
			// The position argument is not used here; placement is always relative to the followed
			// character.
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
				Vector3 localScale = flyingCompanion.transform.localScale;
				localScale.x *= followedCharacter.localScale.x;
				localScale.y *= followedCharacter.localScale.y;
				flyingCompanion.transform.localScale = localScale;
			}
			// Attributes 0 to 3 are passed on in order; currentAttributes must hold at least four
			// values.
			flyingCompanion.SetAttributes(currentAttributes[0], currentAttributes[1], currentAttributes[2], currentAttributes[3]);
			flyingCompanion.StartRunning();
			spawnedObjects.Add(flyingCompanion);
			CompanionCardInfo companionCardInfo = flyingCompanion.GetComponent<CompanionCardInfo>();
			if (companionCardInfo == null)
			{
				companionCardInfo = flyingCompanion.gameObject.AddComponent<CompanionCardInfo>();
			}
			companionCardInfo.CardId = BoosterId;
			FlyerSpawnerSequental flyerSpawner = flyingCompanion.GetComponent<FlyerSpawnerSequental>();
			MagicBerryTime berryTime;
			// Both conditions must hold; otherwise the companion's spawner keeps its existing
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
