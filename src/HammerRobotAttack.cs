/*
 * A builder companion whose build step is a ground slam. It plays the build sound, clears
 * waitForBuild, raises the GorillaShake card event, plays particles, shakes the camera, clears
 * enemies around the offset and damages any boss. DestroySurroundingEnemies is emptied, so the
 * slam's radius is the only clearing.
 */
using UnityEngine;

public class HammerRobotAttack : RunningBuilderCompanion
{
	[Header("HammerRobot")]
	public float damageRadius;

	public Vector3 damageOffset;

	public float shakeTime;

	[Header("窗口抖动")]
	public Vector3 spatialShakeForces = Vector3.zero;

	public Vector3 spatialShakeSpeeds = Vector3.one;

	public Vector2 angularShakeForce = Vector2.zero;

	protected override void DestroySurroundingEnemies()
	{
	}

	protected override void SpawnObject()
	{
		SoundManager<GameSoundManager>.instance.PlaySoundOnce(buildCannonAudio);
		waitForBuild = false;
		Singleton<EventController>.Instance.EventOccurred(GameEvent.CardEffect, GameEventString.GorillaShake);
		if (buildParticles != null)
		{
			buildParticles.Play();
		}
		SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.shakeController.Shake(spatialShakeForces, angularShakeForce.x, shakeTime, spatialShakeSpeeds, angularShakeForce.y);
		UtilityFunctions.DestroyEnemiesAroundArea(this, base.transform.position + damageOffset, damageRadius);
		if (!UtilityFunctions.IsNull(SceneSingletonRequireExisting<IngameController>.Instance.BossInstance))
		{
			BossEntity bossInstance = SceneSingletonRequireExisting<IngameController>.Instance.BossInstance;
			// If TakeDamage returns false, the boss is stunned for secondaryAttribute instead.
			if (!bossInstance.TakeDamage(damage, this, BattleEntity.DamageSourceType.Unknown))
			{
				bossInstance.Stun(secondaryAttribute, true);
			}
		}
	}
}
