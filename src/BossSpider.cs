using System.Collections;
using UnityEngine;

/// <summary>
/// The boss's spider: it plays its attack, shoots a net at the hero that traps him for the time set
/// by SetAttribute, and leaves when the attack is over.
/// </summary>
public class BossSpider : ActiveBattleEntity
{
    [Header("BossSpider")]
    public SpiderNetBoss netPrototype;
    public Transform netSpawnNode;
    public float netSpeed = 30f;
    public string attackAnimation;

    protected float trapDuration;

    public void SetAttribute(float trapDuration)
    {
        this.trapDuration = trapDuration;
    }

    public override void WakeUp()
    {
        base.WakeUp();
        StartCoroutine(AttackSequence());
    }

    protected IEnumerator AttackSequence()
    {
        // The spawner sets the trap time right after the spawn.
        yield return null;
        PlayAnimation(attackAnimation);
        ShootNet();
        while (AnimationTarget != null && AnimationTarget.IsPlaying(attackAnimation))
        {
            yield return null;
        }
        Die(DamageSourceType.OutOfScreen, null);
    }

    protected void ShootNet()
    {
        Vector3 from = (netSpawnNode != null ? netSpawnNode : transform).position;
        SpiderNetBoss net = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(netPrototype, from, true);
        net.trapDuration = trapDuration;
        Vector3 toPlayer = SceneSingletonRequireExisting<IngameController>.Instance.Player.transform.position - from;
        toPlayer.z = 0f;
        net.ShootToDirection(toPlayer.normalized * netSpeed, SceneSingletonRequireExisting<IngameController>.Instance.transform);
    }
}
