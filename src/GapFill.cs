/*
 * A respawnable gap filler that registers with the scene's gapFillController on respawn. It
 * unregisters on a normal despawn and on a forced one. It starts hidden on respawn and stays
 * hidden until Show is called.
 */
using UnityEngine;

public class GapFill : Respawnable
{
	public override void Respawn()
	{
		base.Respawn();
		this.Hide();
		SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.AddGapFill(this);
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public override void ForceDespawn()
	{
		base.ForceDespawn();
		SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.RemoveGapFill(this);
		this.Hide();
	}

	public override void Despawned()
	{
		// It unregisters and hides before the base despawn runs. ForceDespawn runs the base step
		// first instead.
		SceneSingletonRequireExisting<IngameController>.Instance.gapFillController.RemoveGapFill(this);
		this.Hide();
		base.Despawned();
	}
}
