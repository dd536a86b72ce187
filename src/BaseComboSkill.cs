using UnityEngine;

/// <summary>
/// What a combo gives when it reaches its count: the base skill clears the enemies around the
/// hero.
/// </summary>
public class BaseComboSkill : MonoBehaviour
{
    public float clearRadius = 10f;

    public ComboController controller { get; set; }

    public virtual void ActiveSkill()
    {
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        UtilityFunctions.DestroyEnemiesAroundArea(player, player.transform.position, clearRadius);
    }
}
