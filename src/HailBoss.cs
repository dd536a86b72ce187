/// <summary>
/// The boss that brings the hail; like the snowballs, its hits do not thaw a frozen hero.
/// </summary>
public class HailBoss : BossEntity
{
}
