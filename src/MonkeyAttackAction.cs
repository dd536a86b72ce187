/*
 * A monkey that drops in from above the view when respawned, plays its attack animation, and then
 * climbs back up. Each Spine event from its animation spawns one FlyingWeapon at spawnNode and
 * throws it with a random force. DestoryMonkey returns it to the pool.
 */
using System.Collections;
using Spine;
using UnityEngine;

public class MonkeyAttackAction : BattleEntity
{
	public string attackAnimation;
	public string attackAudio;
	public FlyingWeapon weapon;
	protected FlyingWeapon currentWeapon;
	public Transform spawnNode;
	public int weaponSpawnCount = 3;
	public Vector3 throwForceMin = new Vector3(-70, 20, 0);
	public Vector3 throwForceMax = new Vector3(-130, 50, 0);
	public Vector3 startPos = new Vector3(0, 0, 0);
	public float dropSpeed;
	float showPosY = 17;

	void Start()
	{
		// Every Spine event, whatever its name, spawns a weapon. Removing the handler before
		// adding it keeps one copy.
		AnimationTarget.state.Event -= SpawnFireball;
		AnimationTarget.state.Event += SpawnFireball;
		startPos = UnityEngine.Camera.main.ViewportToWorldPoint (new Vector3 (0, 1, 0));
	}
	
	public override void Respawn()
	{
		base.Respawn();
		StartCoroutine(DoAnimation());
	}
	
	public void DestoryMonkey()
	{
		MonkeyAttackAction self = this;
		ObjectPool.Return(ref self, false, null);
	}
	
	public IEnumerator DoAnimation()
	{
		startPos = UnityEngine.Camera.main.ViewportToWorldPoint (new Vector3 (0, 1, 0));
		// The stop height is twice the view's top y minus 3. For example, a top of 10 gives 17.
		showPosY = startPos.y * 2 - 3;

		// The start height is kept so that the climb ends 10 units above it.
		float oldPosY = transform.position.y;
		
		// The monkey moves dropSpeed per frame rather than per second, so its speed follows the
		// frame rate.
		while (transform.position.y > showPosY)
		{
			Vector3 pos = transform.position;
			pos.y -= dropSpeed;
			transform.position = pos;
			yield return new WaitForEndOfFrame();
		}
		
		PlayAnimation(attackAnimation, false, 0.3f);
       
		while (AnimationTarget.IsPlaying(attackAnimation))
		{
			yield return null;
		}
		
		while (transform.position.y < oldPosY + 10)
		{
			Vector3 pos = transform.position;
			pos.y += dropSpeed;
			transform.position = pos;
			yield return new WaitForEndOfFrame();
		}
		
		yield return null;
	}


	protected void SpawnFireball(Spine.AnimationState state, int trackIndex, Spine.Event e){
		
		// Random.Range takes the lower bound first, so x comes from the max field and falls in
		// -130..-70 by default. y falls in 20..50.
		Vector3 throwForce = new Vector3 (Random.Range (throwForceMax.x, throwForceMin.x), 
		                                  Random.Range (throwForceMin.y, throwForceMax.y), 
		                                  Random.Range (throwForceMin.z, throwForceMax.z));
		FlyingWeapon fire = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(weapon, spawnNode.position, true);
		fire.transform.position = spawnNode.position;
		fire.ShootToDirection (throwForce, transform.parent);
	} 
}
