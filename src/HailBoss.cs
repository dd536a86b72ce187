using UnityEngine;

/// <summary>
/// The boss that brings the hail: every hailInterval seconds a hailstone comes down where the hero
/// runs to. Like the snowballs, its hits do not thaw a frozen hero.
/// </summary>
public class HailBoss : BossEntity
{
    [Header("HailBoss")]
    public Hail hailPrototype;
    public float hailInterval = 4f;
    public float hailHeight = 12f;
    public float hailSpeed = 12f;

    protected float hailTimer;

    public override void WakeUp()
    {
        base.WakeUp();
        hailTimer = 0f;
    }

    protected override void Update()
    {
        base.Update();
        if (doStop || paused || VitalityStatus != EntityVitalityStatus.Alive)
        {
            return;
        }
        hailTimer += Time.deltaTime;
        if (hailTimer < hailInterval)
        {
            return;
        }
        hailTimer = 0f;
        IngameController ingame = SceneSingletonRequireExisting<IngameController>.Instance;
        float fallTime = hailHeight / hailSpeed;
        Vector3 from = ingame.Player.transform.position + new Vector3(-ingame.playerTarget.CurrentActualMoveSpeedInSeconds * fallTime, hailHeight, 0f);
        Hail hail = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(hailPrototype, from);
        hail.ShootToDirection(Vector3.down * hailSpeed, null);
    }
}
