/*
 * A breakable entity that player-side hits damage, and that on death swaps to destroyed visuals,
 * flings debris parts, plays particles and a sound, and can shake the camera. WakeUp resets it to
 * the whole visuals, stops the particles and asks the prespawn handler for three copies of each
 * part. DyingSequence runs these effects and then returns the base dying sequence.
 */
using UnityEngine;
using System.Collections;
using FMODUnity;

public class ExplodingBattleEntity : ActiveBattleEntity
{
	public ExplosionPart[] parts;
	public ParticleSystem[] destructionParticles;
	public GameObject visualsWhole;
	public GameObject visualsDestroyed;
	public float shakeTime;
	public float force = 20f;
	public float minAngle;
	public float maxAngle = 90f;
	public float maxTorqueOnSpawn = 500f;
	public Vector3 spatialShakeForces = Vector3.zero;
	public Vector3 spatialShakeSpeeds = Vector3.one;
	public Vector2 angularShakeForce = Vector2.zero;

	/// <summary>
	/// Keeps pregeneration to one request per part per component, since WakeUp can run again.
	/// </summary>
	protected bool destructionPartsCached = false;
	
	[EventRef]
	public string destructionSound;

	public override void WakeUp ()
	{
		base.WakeUp ();
		ShowDestructionVisuals(false);
		CacheDestructionParts();
		foreach(ParticleSystem ps in destructionParticles) {
			if(ps != null) {
				ps.Stop();
			}
		}
	}

	protected void CacheDestructionParts()
	{
		if(destructionPartsCached) {
			return;
		}
		foreach(ExplosionPart part in parts) {
			SceneSingleton<PrespawnHandler>.Instance.Pregenerate<ExplosionPart>(part, 3);
		}
		destructionPartsCached = true;
	}
	
	protected override void CollidedWithBattleEntity (BattleEntity ent, Collider coll)
	{
		if(VitalityStatus != EntityVitalityStatus.Alive) {
			return;
		}

		// Snowball and Hail hits count even when disarmed and always deal 1 damage instead of the
		// source's damage value.
		bool isSnowball = ent is Snowball || ent is Hail;
		if((ent.IsDisarmed && !isSnowball) || ent.VitalityStatus == EntityVitalityStatus.Dead) {
			return;
		}
		// Only player-side entities can damage this; the base collision handling runs only once
		// every filter here has passed.
		if(!ent.OnSameSide(Side.Player)) {
			return;
		}
		base.CollidedWithBattleEntity (ent, coll);
		if(isSnowball) {
			TakeDamage(1, ent, BattleEntity.DamageSourceType.EnemyDefault, null);
		} else {
			TakeDamage(ent.damage, ent, BattleEntity.DamageSourceType.EnemyDefault, null);
		}
	}
	
	protected override IEnumerator DyingSequence (BattleEntity.DamageSourceType reason, BattleEntity from)
	{
		SpawnExplosionParts();
		ShowDestructionVisuals(true);
		SpawnParticles();
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(destructionSound);
		// A shakeTime of 0 or less skips the camera shake.
		if(shakeTime > 0f) {
			SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.shakeController.Shake(spatialShakeForces, angularShakeForce.x, shakeTime, spatialShakeSpeeds, angularShakeForce.y);
		}
		return base.DyingSequence (reason, from);
	}

	protected void ShowDestructionVisuals(bool destroyed) 
	{
		if(visualsWhole != null) {
			visualsWhole.SetActive(!destroyed);
		}
		
		if(visualsDestroyed != null) {
			visualsDestroyed.SetActive(destroyed);
		}
	}

	protected void SpawnParticles()
	{
		if(destructionParticles == null) {
			return;
		}
		foreach(ParticleSystem ps in destructionParticles) {
			if(ps != null) {
				ps.Play();
			}
		}
	}

	protected virtual void SpawnExplosionParts() 
	{
		foreach(ExplosionPart part in parts) {
			// The impulse direction is left rotated about -Z by a random angle between minAngle
			// and maxAngle: 0 degrees is straight left and 90 is straight up, so with the defaults
			// a draw of 0.5 gives 45 degrees, up and to the left.
			Vector3 forceDir = Quaternion.AngleAxis(minAngle + (maxAngle - minAngle)*Random.Range(0f, 1f), -Vector3.forward) * Vector3.left;
			Vector3 spawnPos = transform.position;
			ExplosionPart spawnedPart = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity<ExplosionPart>(part, spawnPos, true);
			Rigidbody partRigidbody = spawnedPart.GetComponent<Rigidbody>();
			partRigidbody.AddForce(forceDir*force, ForceMode.Impulse);
			// Spin is only about Z, uniform within plus or minus maxTorqueOnSpawn.
			partRigidbody.AddTorque(0f, 0f, Random.Range(-maxTorqueOnSpawn, maxTorqueOnSpawn));
			spawnedPart.StartPullingDown();
		}
	}
}
