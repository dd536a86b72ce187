using System.Collections;
using UnityEngine;

/// <summary>
/// A companion action that attacks every attributes[0] seconds while its owner lives and is not
/// paused: the owner plays the attack animation and the subclass does the attack itself.
/// </summary>
public class AttackAction : CompanionAction
{
    [Header("AttackAction")]
    public string attackAnimation;
    [FMODUnity.EventRef]
    public string attackAudio;

    protected Coroutine attackLoop;

    public override void Activate(BattleEntity target)
    {
        base.Activate(target);
        if (attackLoop != null)
        {
            StopCoroutine(attackLoop);
        }
        attackLoop = StartCoroutine(AttackLoop());
    }

    protected IEnumerator AttackLoop()
    {
        float timer = 0f;
        while (true)
        {
            if (!paused && owner.VitalityStatus == BattleEntity.EntityVitalityStatus.Alive)
            {
                timer += Time.deltaTime;
                if (attributes[0] > 0f && timer >= attributes[0])
                {
                    timer = 0f;
                    yield return StartCoroutine(Attack());
                }
            }
            yield return null;
        }
    }

    protected virtual IEnumerator Attack()
    {
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(attackAudio);
        if (!string.IsNullOrEmpty(attackAnimation) && owner.AnimationTarget != null)
        {
            IsActionOverridingAnimation = true;
            owner.PlayAnimation(attackAnimation, false);
            while (owner.AnimationTarget.IsPlaying(attackAnimation))
            {
                yield return null;
            }
        }
        FinishAction();
    }
}
