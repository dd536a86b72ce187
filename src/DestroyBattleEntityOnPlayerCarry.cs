/*
 * Kills the sibling BattleEntity as an out-of-screen death on the first frame the player is
 * carrying or reserved for carrying; each enable re-arms it.
 */
using UnityEngine;
using FMODUnity;

public class DestroyBattleEntityOnPlayerCarry : MonoBehaviour 
{
	protected BattleEntity target;
	protected bool entityKilled;

	void OnEnable()
	{
		target = GetComponent<BattleEntity>();
		entityKilled = false;
	}

	void Update() 
	{
		if(target == null || entityKilled) {
			return;
		}
		if(SceneSingletonRequireExisting<IngameController>.Instance.Player.IsCarringOrReservedForCarring) {
			// Set before Die so the kill is issued only once per enable.
			entityKilled = true;
			target.Die(BattleEntity.DamageSourceType.OutOfScreen, null);
		}
	}
}
