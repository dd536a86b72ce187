/*
 * A flying companion whose primary attribute sets its flyer spawner's interval. Whenever the game
 * controller reports a ThunderBolt collected, it plays a sound, a camera effect and a shake, then
 * damages alive enemy-side entities in a sphere offset from it. Lightning visuals appear on each
 * entity whose TakeDamage returns false.
 */
using UnityEngine;
using FMODUnity;

public class ThunderBird : FlyingCompanion
{
	[Header("ThunderBird")]
	public FlyerSpawnerSequence flyerSpawner;
	public DestroyObjectAfterTimeHasPassed lightningVisuals;

	public Vector3 zapOffset = new Vector3(-8f, 0f, 0f);
	public float zapRadius = 20f;
	public Vector2 lightningRotationMinMax = new Vector2(-10f, 10f);

	public string effectName;
	public float shakeTime;
	public Vector3 spatialShakeForces = Vector3.zero;
	public Vector3 spatialShakeSpeeds = Vector3.one;
	public Vector2 angularShakeForce = Vector2.zero;

	[EventRef]
	public string attackAudio;

	public override void SetAttributes (float primary, float secondary, float tertiary, float quaternary)
	{
		base.SetAttributes (primary, secondary, tertiary, quaternary);
		flyerSpawner.spawnTimeInitial = primary;
	}

	public override void StartRunning ()
	{
		base.StartRunning ();
		SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollectionListeners += ResourceCollected;
	}

	protected void ResourceCollected(IngameCollectables resourceType, int count) 
	{
		if(resourceType == IngameCollectables.ThunderBolt) {
			SoundManager<GameSoundManager>.instance.PlaySoundOnce(attackAudio);
			DoLightningEffects();

			// The mask sets the bits of the EnemyLayer and Boss layers; the sphere is centered
			// zapOffset from the bird, 8 units left by default, with a radius of 20.
			Collider[] colls = Physics.OverlapSphere(transform.position + zapOffset, zapRadius, (1 << LayerMask.NameToLayer("EnemyLayer")) | (1 << LayerMask.NameToLayer("Boss")));
			foreach(Collider coll in colls) {
				BattleEntity ent = coll.GetComponent<BattleEntity>();
				// Colliders may sit on a child of the entity, so the parent is checked too.
				if(ent == null && coll.transform.parent != null) {
					ent = coll.transform.parent.GetComponent<BattleEntity>();
				}
				if(ent == null) {
					continue;
				}

				if(!ent.OnSameSide(BattleEntity.Side.Enemy)) {
					continue;
				}

				if(ent.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive) {
					continue;
				}

				if(!ent.TakeDamage(damage, null, BattleEntity.DamageSourceType.EnemyPower, null)) {
					SpawnLightning(ent.transform.position);
				}
			}
		}
	}

	protected void DoLightningEffects()
	{
		// A null effectName skips both the camera effect and the shake.
		if(effectName == null) {
			return;
		}
		SceneSingletonRequireExisting<IngameController>.Instance.cameraVisualEffects.PlayEffect(effectName);
		
		SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.shakeController.Shake(spatialShakeForces, angularShakeForce.x, shakeTime, spatialShakeSpeeds, angularShakeForce.y);
	}

	protected void SpawnLightning(Vector3 pos)
	{
		// The instance is activated only after its rotation and position are set.
		DestroyObjectAfterTimeHasPassed lightning = ObjectPool.Get<DestroyObjectAfterTimeHasPassed>(lightningVisuals, false);
		// A random tilt about Z is applied only when the range is increasing; otherwise the
		// instance keeps its existing local rotation.
		if(lightningRotationMinMax.x < lightningRotationMinMax.y) {
			Quaternion rot = Quaternion.AngleAxis(Random.Range(lightningRotationMinMax.x, lightningRotationMinMax.y), Vector3.forward);
			lightning.transform.localRotation = rot;
		}
		lightning.transform.position = pos;
		lightning.gameObject.SetActive( true );

	}

	/// <summary>
	/// Draws the zap sphere in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position + zapOffset, zapRadius);
	}
}
