/*
 * Base spawner for triggered boosters. StartSkill spawns respawnableNum objects one after another,
 * and the trigger is paused for the whole run. Each attempt asks GetRespawnPosition for a spot. On
 * success it spawns through currentSpawnAction and waits respawnableTime; on failure it retries
 * after respawnableCheckTime. The base skill starts only on the first success. WakeUp chooses the
 * spawn action: an immediate spawn, or one delayed until a named Spine event when respawnAnimation
 * is set and the attached node has a BattleEntity. Subclasses customise the spawned object through
 * CreateRespawnable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CanBeTriggeredSpawner : CanBeTriggeredBooster
{
	public int respawnableNum = 1;

	[Header("CanBeTriggeredSpawner")]
	public Respawnable respawnable;

	public Transform respawnNode;

	public float createDistance;

	public float destroyDistance;

	public float respawnableTime;

	public float respawnableCheckTime;

	/// <summary>
	/// Every object spawned through RespawnImmediately, in creation order.
	/// </summary>
	protected List<Respawnable> spawnedObjects;

	protected int despawnCount;

	protected Transform cachedCamTrans;

	/// <summary>
	/// True while WaitTimeRespawn is running.
	/// </summary>
	protected bool isCreating;

	/// <summary>
	/// Position stored for the animation-driven spawn; a second request before the event replaces
	/// it.
	/// </summary>
	protected Vector3 spawnPositon;

	[Header("动画")]
	public string respawnAnimation;

	protected SkeletonAnimation animationTarget;

	public string eventName = "throw";

	/// <summary>
	/// Either RespawnImmediately or PlayRespawnAnimation, chosen in WakeUp.
	/// </summary>
	protected Action<Vector3> currentSpawnAction;

	public override void WakeUp(GameObject attachedNode)
	{
		base.WakeUp(attachedNode);
		cachedCamTrans = SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.transform;
		spawnedObjects = new List<Respawnable>();
		currentSpawnAction = RespawnImmediately;
		if (!string.IsNullOrEmpty(respawnAnimation))
		{
			BattleEntity battleEntity = attachedNode.GetComponent<BattleEntity>();
			if (battleEntity != null)
			{
				animationTarget = battleEntity.AnimationTarget;
				currentSpawnAction = PlayRespawnAnimation;
			}
		}
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void StartSkill(params object[] items)
	{
		// A zero or negative count starts nothing and leaves the trigger running.
		if(respawnableNum <= 0)
		{
			return;
		}
		StartCoroutine(WaitTimeRespawn(respawnableTime,items));
	}

	public virtual IEnumerator WaitTimeRespawn(float seconds, params object[] items)
	{
		isCreating = true;
		int createElapsedIndex = 0;
		// Paused here and resumed only after the loop ends or isPaused breaks it.
		trigger.PauseCaculateTriggerCondition();
		while (createElapsedIndex < respawnableNum)
		{
			if (isPaused)
			{
				break;
			}
			if (TryRespawn())
			{
				// The base skill starts once per run, on the first successful spawn and not when
				// the run begins.
				if(createElapsedIndex == 0)
				{
					base.StartSkill(items);
				}
				createElapsedIndex++;
				// Waits after every success, including the last. For example, with respawnableNum
				// 3 there are three waits of respawnableTime before the trigger resumes.
				yield return new WaitForSeconds(respawnableTime);
			}
			else
			{
				yield return new WaitForSeconds(respawnableCheckTime);
			}
		}
		trigger.ResumeCaculateTriggerCondition(false);
		isCreating = false;
	}

	protected virtual bool TryRespawn()
	{
		Vector3 position;
		if (GetRespawnPosition(out position))
		{
			// With the animation action, the object appears only when the event fires, but this
			// attempt already counts as a success.
			currentSpawnAction(position);
			return true;
		}
		return false;
	}

	protected virtual void RespawnImmediately(Vector3 position)
	{
		Respawnable respawnable = CreateRespawnable(position);
		if (spawnedObjects != null)
		{
			spawnedObjects.Add(respawnable);
		}
	}

	protected virtual void PlayRespawnAnimation(Vector3 position)
	{
		spawnPositon = position;
		// Removing before adding keeps a single subscription when spawns are requested repeatedly.
		animationTarget.state.Event -= RespawnObject;
		animationTarget.state.Event += RespawnObject;
		UtilityFunctions.PlayAnimation(animationTarget, respawnAnimation);
	}

	protected virtual void RespawnObject(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// Other events from the same animation are ignored. The handler unsubscribes after its
		// first match, so one animation spawns one object.
		if (e.Data.Name == eventName)
		{
			RespawnImmediately(spawnPositon);
			animationTarget.state.Event -= RespawnObject;
		}
	}

	protected virtual Respawnable CreateRespawnable(Vector3 position)
	{
		Respawnable respawnable = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(this.respawnable, position, true);
		Transform spawnedTransform = respawnable.transform;
		spawnedTransform.parent = SceneSingletonRequireExisting<IngameController>.Instance.transform;
		// The spawned object takes the rotation of this spawner's parent, not its own.
		UtilityFunctions.CopyTransformWorldInRespawnsInfoList(position, base.transform.parent.rotation, spawnedTransform);
		return respawnable;
	}
}
