/*
 * Spawns a random flyer collectable from the prototype list at this position every
 * spawnTimeInitial seconds, playing a sound and notifying listeners of each one. Start launches an
 * endless loop that counts down by frame time. ThunderBird writes spawnTimeInitial, and the new
 * value takes effect at the next countdown reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;

public class FlyerSpawnerSequence : MonoBehaviour 
{
	public FlyerCollectable[] flyerCollectablePrototype;
	public float spawnTimeInitial = 2f;
	
	[EventRef]
	public string spawnAudioString;
	
	public delegate void FlyerCollectableSpawned(FlyerCollectable flyerCollectable);
	public event FlyerCollectableSpawned FlyerCollectableSpawnedListeners;
	
	private void Start() 
	{
		if(SceneSingletonRequireExisting<IngameController>.Instance == null) {
			return;
		}
		
		StartCoroutine(SpawnLoop());
	}

	protected IEnumerator SpawnLoop()
	{
		float spawnTime = spawnTimeInitial; 
		while(true) {
			while(spawnTime > 0f) {
				spawnTime -= Time.deltaTime;
				yield return null;
			}

			// The timer resets before the checks, so a skipped cycle still waits a full interval
			// before the next try.
			spawnTime = spawnTimeInitial;

			BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player; 
			// No flyer while the player is reserved for carrying or not alive, or while fever is
			// active.
			if(player.IsReservedForCarrying || player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive || SceneSingleton<FeverController>.Instance.IsFeverActive) {
				continue;
			}

			SoundManager<GameSoundManager>.instance.PlaySoundOnce(spawnAudioString);
			FlyerCollectable flyer = SceneSingleton<FlyerCollecterSpawner>.Instance.CreateFlyer(RandomFlyer(), transform.position);
			flyer.FlyFrom (transform.position);
			if(FlyerCollectableSpawnedListeners != null) {
				FlyerCollectableSpawnedListeners.Invoke(flyer);
			}
		}
	}

	
	private FlyerCollectable RandomFlyer()
	{
		// Integer Random.Range excludes the upper bound, so the index runs from 0 to Length - 1;
		// the list needs at least one prototype.
		int index = Random.Range(0, flyerCollectablePrototype.Length);
		
		return flyerCollectablePrototype[index];
	}
}
