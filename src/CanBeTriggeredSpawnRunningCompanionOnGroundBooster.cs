/*
 * Spawns a running companion through the drop-to-ground spawner and attaches it to the character
 * this booster is set on. The created companion is moved to the character's position plus offset
 * and parented under the character's parent. It follows the character's BattleEntity and mover,
 * has its x and y scale multiplied by the character's when enabled, and gets attributes 0 to 3. It
 * is then started, recorded and given this booster's card id. If it has a FlyerSpawnerSequental,
 * spawn intervals come from the card data entry keyed by this object's name.
 */
using UnityEngine;

public class CanBeTriggeredSpawnRunningCompanionOnGroundBooster : CanBeTriggeredDropToGroundSpawner
{
	[Header("BossSpawnRunningCompanionOnGroundBooster")]
	public Vector3 offset = new Vector3(10f, 5f, 0f);
	public Vector3 offsetForMultipleCompanionsLoadout = new Vector3(2f, 2f, 0f);

	public bool scaleCompanionWithHeroScale = true;

	public Transform followedCharacter { get; set; }

	public override void WakeUp(GameObject attachedNode)
	{
		// Stored before base.WakeUp so the followed transform is known when spawning starts.
		followedCharacter = attachedNode.transform;
		base.WakeUp(attachedNode);
	}

	protected override Respawnable CreateRespawnable(Vector3 position)
	{
		// Null when the base creates something other than a RunningCompanion, and that null is
		// returned unchanged.
		RunningCompanion runningCompanion = base.CreateRespawnable(position) as RunningCompanion;
		if (runningCompanion != null)
		{
			// Replaces the ground position the base computed with a fixed offset from the
			// character.
			runningCompanion.transform.position = followedCharacter.position + offset;
			runningCompanion.transform.parent = followedCharacter.parent;
			runningCompanion.EntityFollowed = followedCharacter.GetComponent<BattleEntity>();
			FollowingBattleEntityMover mover = runningCompanion.GetComponent<FollowingBattleEntityMover>();
			if (mover != null)
			{
				mover.SetTargetTranform(followedCharacter);
			}
			if (scaleCompanionWithHeroScale)
			{
				Vector3 localScale = runningCompanion.transform.localScale;
				localScale.x *= followedCharacter.localScale.x;
				localScale.y *= followedCharacter.localScale.y;
				runningCompanion.transform.localScale = localScale;
			}
			runningCompanion.SetAttributes(currentAttributes[0], currentAttributes[1], currentAttributes[2], currentAttributes[3]);
			runningCompanion.StartRunning();
			spawnedObjects.Add(runningCompanion);
			CompanionCardInfo companionCardInfo = runningCompanion.GetComponent<CompanionCardInfo>();
			if (companionCardInfo == null)
			{
				// Added when missing so the card id can always be set.
				companionCardInfo = runningCompanion.gameObject.AddComponent<CompanionCardInfo>();
			}
			companionCardInfo.CardId = BoosterId;
			FlyerSpawnerSequental flyerSpawner = runningCompanion.GetComponent<FlyerSpawnerSequental>();
			MagicBerryTime berryTime;
			// Timings are copied only when both the component and the named entry exist.
			if ((flyerSpawner != null) && GameDatas.cards.BerryTimeDict.TryGetValue(this.name, out berryTime))
			{
				flyerSpawner.spawnTimeInitial = berryTime.初始间隔;
				flyerSpawner.spawnTimeMin = berryTime.最小间隔;
				flyerSpawner.spawnTimeMax = berryTime.最大间隔;
			}
		}
		return runningCompanion;
	}
}
