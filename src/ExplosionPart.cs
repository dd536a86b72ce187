/*
 * Debris piece that ignores damage and forces applied through the entity methods. Once
 * StartPullingDown is called, it adds a downward force of pullDownForce to its rigidbody every
 * physics step.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BattleEntityDaemon))]
public class ExplosionPart : BattleEntity
{
	public float pullDownForce = 100f;

	public override bool TakeDamage (int dmg, BattleEntity source, DamageSourceType sourceType, WeaponHitPosition hitPosition = null)
	{
		return false;
	}

	public override void SetForce (Vector3 force)
	{
	}

	public override void AddForce (Vector3 force, ForceMode mode = ForceMode.Impulse)
	{
	}

	public void StartPullingDown() 
	{
		StartCoroutine(PullDown());
	}

	protected IEnumerator PullDown() 
	{
		// Never ends by itself; it stops only when the coroutine is stopped or the object is
		// disabled.
		while(true) {
			rb.AddForce(Vector3.down*pullDownForce);
			yield return new WaitForFixedUpdate();
		}
	}
}
