/*
 * Spawns its single flyer prototype at this position on a timer. The first gap is
 * spawnTimeInitial, and each later gap is drawn from spawnTimeMin to spawnTimeMax, with both
 * bounds rising by one second after every draw, so spawns grow sparser over time. Each spawn plays
 * a sound and notifies listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;

public class FlyerSpawnerSequental : MonoBehaviour 
{
	public FlyerCollectable flyerCollectablePrototype;
	public float spawnTimeInitial = 2f;
	public float spawnTimeMin = 1f;
	public float spawnTimeMax = 2f;

	[EventRef]
	public string spawnAudio;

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
			// With the defaults 1 and 2, the first random gap is 1 to 2 s, the next 2 to 3 s, then
			// 3 to 4 s; bounds that are not increasing give exactly spawnTimeMin.
			spawnTime = spawnTimeMin < spawnTimeMax ? Random.Range(spawnTimeMin, spawnTimeMax) : spawnTimeMin;
			// The bounds rise even when the spawn below is skipped.
			spawnTimeMin += 1;
			spawnTimeMax += 1;
			BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player; 
			// Unlike FlyerSpawnerSequence, a mounted player also blocks the spawn.
			if(player.IsMounted || player.IsReservedForCarrying || player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive || SceneSingleton<FeverController>.Instance.IsFeverActive) {
				continue;
			}
			SoundManager<GameSoundManager>.instance.PlaySoundOnce(spawnAudio);
			FlyerCollectable flyer = SceneSingleton<FlyerCollecterSpawner>.Instance.CreateFlyer(flyerCollectablePrototype, transform.position);
			flyer.FlyFrom (transform.position);
			if(FlyerCollectableSpawnedListeners != null) {
				FlyerCollectableSpawnedListeners.Invoke(flyer);
			}
		}
	}
}
