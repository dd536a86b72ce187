/*
 * An attack action that, once activated, reacts to every Spine event on its owner's animation. For
 * each event it throws weaponSpawnCount weapons from spawnNode. Each weapon gets its own random
 * force, the Damage attribute as its damage, and one play of the attack sound.
 */
using UnityEngine;
using Spine;

public class MonkeyThrowMultipleAttackAction : AttackAction
{
	public FlyingWeapon weapon;
	public Transform spawnNode;
	public int weaponSpawnCount = 3;
	public Vector3 throwForceMin = new Vector3(-70, 20, 0);
	public Vector3 throwForceMax = new Vector3(-130, 50, 0);

	protected virtual void SpawnFireball(Vector3 force)
	{
		FlyingWeapon fire = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(weapon, spawnNode.position, true);
		fire.transform.position = spawnNode.position;
		// Any fraction in the Damage attribute is dropped by the cast.
		fire.damage = (int)attributes[(int)BattleAttributeType.Damage];
		fire.ShootToDirection(force, transform.parent);
	} 
	
	public override void Activate(BattleEntity target)
	{
		base.Activate(target);
        // Removing the handler before adding it keeps repeated Activate calls from stacking
        // handlers.
        owner.AnimationTarget.state.Event -= DoAtk;
        owner.AnimationTarget.state.Event += DoAtk;

    }

    void DoAtk(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        // With the default count of 3, one animation event gives three weapons and three sound
        // plays.
        for (int ii = 0; ii < weaponSpawnCount; ++ii) {
            // As in the monkey entity, x uses max then min because Random.Range expects the lower
            // bound first.
            Vector3 throwForce = new Vector3 (Random.Range (throwForceMax.x, throwForceMin.x), 
                                              Random.Range (throwForceMin.y, throwForceMax.y), 
                                              Random.Range (throwForceMin.z, throwForceMax.z));
            SoundManager<GameSoundManager>.instance.PlaySoundOnce(attackAudio);
            
            SpawnFireball (throwForce);
            
        }
    }
}
