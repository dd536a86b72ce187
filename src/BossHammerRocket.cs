using UnityEngine;

/// <summary>
/// A hammer rocket the boss drops on the track: a hero who runs into it loses control for the
/// disable time, and the rocket goes off.
/// </summary>
public class BossHammerRocket : ActiveBattleEntity
{
    protected float disableTime;

    public void SetDisableTime(float time)
    {
        disableTime = time;
    }

    protected override void CollidedWithBattleEntity(BattleEntity ent, Collider coll)
    {
        PlayerCharacter player = ent as PlayerCharacter;
        if (player == null)
        {
            base.CollidedWithBattleEntity(ent, coll);
            return;
        }
        if (VitalityStatus != EntityVitalityStatus.Alive || player.VitalityStatus != EntityVitalityStatus.Alive || player.Invincible)
        {
            return;
        }
        player.MakeCharacterDizzy(disableTime);
        StartDyingSequence(DamageSourceType.Unknown, null);
    }
}
