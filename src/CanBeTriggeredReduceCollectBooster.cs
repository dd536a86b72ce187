/*
 * Applies a timed penalty chosen by the collectable passed to StartSkill. The first item, when it
 * is an IngameCollectables value, decides the effect. NoDoubleJumping limits the player to one
 * jump for currentAttributes[2] seconds. Silent pauses the player's skills for
 * currentAttributes[3] seconds.
 */
using System.Collections;
using UnityEngine;

public class CanBeTriggeredReduceCollectBooster : CanBeTriggeredAddDamageBooster
{
	public override void StartSkill(params object[] items)
	{
		base.StartSkill(items);
		// Expects at least one item; other values or types start no penalty.
		if (items[0] is IngameCollectables)
		{
			if ((IngameCollectables)items[0] == IngameCollectables.NoDoubleJumping)
			{
				StartCoroutine(NoDoubleJumpSequence());
			}
			if ((IngameCollectables)items[0] == IngameCollectables.Silent)
			{
				StartCoroutine(SilentSequence());
			}
		}
	}

	private IEnumerator NoDoubleJumpSequence()
	{
		BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
		player.MaxJumps = 1;
		float timer = 0f;
		while (timer < currentAttributes[2])
		{
			timer += Time.deltaTime;
			yield return null;
		}
		// Restored to exactly two jumps, not to whatever the limit was before.
		player.MaxJumps = 2;
		yield return null;
	}

	private IEnumerator SilentSequence()
	{
		BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
		player.PauseSkills();
		float timer = 0f;
		while (timer < currentAttributes[3])
		{
			timer += Time.deltaTime;
			yield return null;
		}
		player.ResumeSkills(false);
		yield return null;
	}
}
