using UnityEngine;

/// <summary>
/// A shield put on the hero: it takes the next extraHealth hits for him (not falls) and then
/// breaks.
/// </summary>
public class ShieldModifier : MonoBehaviour
{
    public int extraHealth = 1;

    protected BoostablePlayerCharacter player;

    void Start()
    {
        player = GetComponentInParent<BoostablePlayerCharacter>();
        player.DamageMitigators[GetInstanceID()] = AbsorbHit;
    }

    protected void AbsorbHit(BattleEntity ent, ref int damage, BattleEntity fromEntity, BattleEntity.DamageSourceType dtype)
    {
        if (damage <= 0 || extraHealth <= 0 || dtype == BattleEntity.DamageSourceType.Gap || dtype == BattleEntity.DamageSourceType.OutOfScreen)
        {
            return;
        }
        damage = 0;
        extraHealth--;
        if (extraHealth <= 0)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (player != null)
        {
            player.DamageMitigators.Remove(GetInstanceID());
        }
    }
}
