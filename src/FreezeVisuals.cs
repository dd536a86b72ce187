/*
 * Shows a frozen look on a battle entity. Attach picks either the boss visuals or the normal
 * visuals, depending on whether the entity has a BossEntity component. It then plays idle on
 * bossAnim and stops the entity's own animation. Detach runs a coroutine that plays the disappear
 * animation, waits for it to finish, plays the death particles, unparents this object, drops its
 * listeners and returns it to the pool. When the attached entity dies, a non-boss entity's own
 * visuals are hidden.
 */
using System.Collections;
using UnityEngine;

public class FreezeVisuals : BattleEntityAttachObject
{
    [Header("FreezeVisuals")]
    public GameObject bossVisuals;
    public SkeletonAnimation bossAnim;
    public string disappearName;
    public GameObject normalVisual;

    protected override void AttachedEntityDied()
    {
        base.AttachedEntityDied();
        if (!(this.attachedBattleEntity is BossEntity))
        {
            this.attachedBattleEntity.ShowVisuals(false);
        }
    }

    public override void Attach(BattleEntity ent)
    {
        if (ent.GetComponent<BossEntity>() != null)
        {
            this.bossVisuals.SetActive(true);
            this.normalVisual.SetActive(false);
        }
        else
        {
            this.normalVisual.SetActive(true);
            this.bossVisuals.SetActive(false);
        }
        // The visuals are switched before base.Attach runs.
        base.Attach(ent);
        // Idle is played on bossAnim whichever visual was picked.
        UtilityFunctions.PlayAnimation(this.bossAnim, "idle", true);
        if (ent.AnimationTarget != null)
        {
            ent.AnimationTarget.Stop();
        }
    }

    public override void Detach(BattleEntity ent)
    {
        // The ent argument is ignored; the detach works on the state left by Attach.
        base.StartCoroutine(this.DoDetach());
    }

    protected IEnumerator DoDetach()
    {
        UtilityFunctions.PlayAnimation(this.bossAnim, this.disappearName, false, 0.3f);
        while (this.bossAnim.IsPlaying(this.disappearName))
        {
            yield return null;
        }
        UtilityFunctions.OptionalPlayParticles(this.battleEntityDiedParticles);
        // Unparenting makes the object stop moving with the entity before it goes back to the
        // pool.
        base.transform.parent = null;
        this.RemoveListeners();
        FreezeVisuals self = this;
        // C# cannot pass this by ref inside a class, so a local copy is passed to Return.
        ObjectPool.Return(ref self, true, null);
    }
}
