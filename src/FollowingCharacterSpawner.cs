/*
 * Booster that, on activation, spawns spawnAmount companions beside the character it was woken up
 * on, makes them follow that character and starts them running. WakeUp must run before Activate,
 * because it stores the followed transform that spawning reads. Each spawned companion is
 * subscribed to the pause and resume events, so PauseBooster and ResumeBooster forward to every
 * live companion. Deactivate unsubscribes and destroys them and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowingCharacterSpawner : Booster 
{
    public OwnSideBattleEntity companion;
    public bool isFlying;
    public Transform followedCharacter;
    public Vector3 offset = new Vector3(10, 5, 0);
	public Vector3 offsetForMultipleCompanionsLoadout = new Vector3(2, 2, 0);
	public bool scaleCompanionWithHeroScale = true;
	public int spawnAmount = 1;

    public delegate void PauseBoosterEvent();
    public event PauseBoosterEvent PauseBoosterListener;

    public delegate void ResumeBoosterEvent();
    public event ResumeBoosterEvent ResumeBoosterListener;

    /// <summary>
    /// Companions created by the current activation. SpawnCompanions fills it, Deactivate empties
    /// it, and subclasses read it after spawning.
    /// </summary>
    protected List<OwnSideBattleEntity> companionInstances = new List<OwnSideBattleEntity>();


    public override void WakeUp(GameObject attachedNode)
    {
        followedCharacter = attachedNode.transform;
        base.WakeUp(attachedNode);
    }

    public override void Activate()
    {
        base.Activate();
		SpawnCompanions(spawnAmount, followedCharacter, offset, offsetForMultipleCompanionsLoadout);
		foreach(OwnSideBattleEntity companionInst in companionInstances){
			companionInst.StartRunning();
		}
	}

	protected virtual void SpawnCompanions(int count, Transform targetTransform, Vector3 offs, Vector3 offsetMultiplier)
	{
		for(int i = 0; i < count; i ++){
			// Companion i is placed at the target position plus offs plus i times
			// offsetForMultipleCompanionsLoadout. With the default offsets (10,5,0) and (2,2,0),
			// the third companion (i = 2) lands 14 right and 9 up from the target.
			OwnSideBattleEntity companionInst = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(
				companion, targetTransform.position + offs + offsetForMultipleCompanionsLoadout * i, true);
			companionInst.transform.position = targetTransform.position + offs + offsetForMultipleCompanionsLoadout * i;
			// Parenting to the target's parent makes the companion a sibling of the followed
			// character rather than its child.
			companionInst.transform.parent = targetTransform.parent;
			companionInst.EntityFollowed = followedCharacter.GetComponent<BattleEntity>();
			PauseBoosterListener += companionInst.PauseEntity;
			ResumeBoosterListener += companionInst.ResumeEntity;
			FollowingBattleEntityMover mover = companionInst.GetComponent<FollowingBattleEntityMover>();
			if (mover != null) {
				mover.SetTargetTranform(followedCharacter);
			}
			// Only x and y are multiplied by the followed character's scale, and z is kept. For
			// example, a companion scale of (1,1,1) under a hero scale of (-1,1,1) becomes
			// (-1,1,1), which mirrors it.
			if(scaleCompanionWithHeroScale){
				Vector3 scale = companionInst.transform.localScale;
				scale.x *= targetTransform.localScale.x;
				scale.y *= targetTransform.localScale.y;
				companionInst.transform.localScale = scale;
			}
			IBoosterAttributeReceiver attributeReceiver = companionInst as IBoosterAttributeReceiver;
			// The companion receives the booster's first four attribute values, so
			// currentAttributes must hold at least four entries at this point.
			attributeReceiver.SetAttributes(currentAttributes[0], currentAttributes[1], currentAttributes[2], currentAttributes[3]);
			companionInstances.Add(companionInst);

			// Tags the companion with this booster's id, adding a CompanionCardInfo component when
			// the prefab has none.
			CompanionCardInfo cardInfo = companionInst.GetComponent<CompanionCardInfo>();
			if(cardInfo == null){
				cardInfo = companionInst.gameObject.AddComponent<CompanionCardInfo>();
			}
			cardInfo.CardId = BoosterId;
			FlyerSpawnerSequental flyerSpawner = companionInst.GetComponent<FlyerSpawnerSequental>();
			if(flyerSpawner != null){
				MagicBerryTime berryTime;
				// Spawn intervals are looked up by this booster object's name. When there is no
				// entry, the flyer spawner keeps its own settings.
				if(GameDatas.cards.BerryTimeDict.TryGetValue(name, out berryTime)){
					flyerSpawner.spawnTimeInitial = berryTime.初始间隔;
					flyerSpawner.spawnTimeMin = berryTime.最小间隔;
					flyerSpawner.spawnTimeMax = berryTime.最大间隔;
				}
			}
		}
	}

	public override void Deactivate()
    {
        // The listeners added in SpawnCompanions go with the removed instances.
        if (companionInstances.Count > 0)
        {
            foreach (OwnSideBattleEntity companionInst in companionInstances)
            {
                PauseBoosterListener -= companionInst.PauseEntity;
                ResumeBoosterListener -= companionInst.ResumeEntity;
                Destroy(companionInst.gameObject);
            }
            companionInstances.Clear();
        }

        base.Deactivate();
    }

    public override void PauseBooster()
    {
        base.PauseBooster();

        // The null check is needed because an event with no subscribers, such as before any
        // companion is spawned, holds no delegate to invoke.
        if (PauseBoosterListener != null)
        {
            PauseBoosterListener();
        }
    }

    public override void ResumeBooster(bool isForce = false)
    {
        base.ResumeBooster(isForce);

        if (ResumeBoosterListener != null)
        {
            ResumeBoosterListener();
        }
    }
}
