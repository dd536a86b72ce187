/*
 * A player-side battle entity that caches the BattleEntityMover on its own object at Awake.
 * StartRunning wakes it first and only then starts the mover. DisableParticleSystem stops the
 * particle systems on itself and its active children.
 */
using UnityEngine;

public class OwnSideBattleEntity : BattleEntity
{

    protected BattleEntityMover mover;

    public BattleEntity EntityFollowed
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();
		this.mover = base.GetComponent<BattleEntityMover>();
	}
	
	public virtual void StartRunning()
	{
		this.WakeUp();
		this.mover.StartMoving();
	}
	
	public virtual void DisableParticleSystem()
	{
		ParticleSystem[] particlesInChildren = GetComponentsInChildren<ParticleSystem>();
		
		for(int i = 0; i < particlesInChildren.Length; i++)
		{
			particlesInChildren[i].Stop();
		}	
	}
	
}
