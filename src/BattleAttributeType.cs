/// <summary>
/// Index into an action's attribute list.
/// </summary>
public enum BattleAttributeType
{
    Damage = 3,
}
