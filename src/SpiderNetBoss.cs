using UnityEngine;

/// <summary>
/// The boss spider's net: the hero it hits is trapped for trapDuration. The net clings to him,
/// shakes when he jumps and goes when he is free; a net that hits a trapped hero only renews the
/// trap.
/// </summary>
public class SpiderNetBoss : FlyingWeapon
{
    [Header("SpiderNetBoss")]
    public float trapDuration = 3f;
    public string trappedAnimation;
    public string struggleAnimation;

    protected PlayerCharacter trapped;

    public override void WakeUp()
    {
        base.WakeUp();
        trapped = null;
    }

    protected override void HitEntity(BattleEntity ent)
    {
        PlayerCharacter player = ent as PlayerCharacter;
        if (player == null || player.Invincible || player.isTrappedBySpiderNet)
        {
            if (player != null && player.isTrappedBySpiderNet)
            {
                player.TryTrapPlayerBySpiderNet(trapDuration, this);
            }
            base.HitEntity(ent);
            return;
        }
        flying = false;
        trapped = player;
        player.TryTrapPlayerBySpiderNet(trapDuration, this);
        Singleton<EventController>.Instance.EventOccurred(GameEvent.CardEffect, GameEventString.SpiderNetHitBoss);
        PlayAnimation(trappedAnimation, true);
    }

    void LateUpdate()
    {
        if (trapped != null && VitalityStatus == EntityVitalityStatus.Alive)
        {
            transform.position = trapped.transform.position;
        }
    }

    public void Jump()
    {
        StartCoroutine(TransitionAnimationAndLoop(struggleAnimation, trappedAnimation));
    }

    public override void Die(DamageSourceType reason, BattleEntity from)
    {
        trapped = null;
        base.Die(reason, from);
    }
}
