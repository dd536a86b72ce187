/// <summary>
/// The boss's turtle; a sliding turtle companion that runs into it bounces off and falls away.
/// </summary>
public class BossTurtleBattleEntity : ActiveBattleEntity
{
}
