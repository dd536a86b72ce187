/// <summary>
/// An active battle entity that takes the BattleEntityMover on its own object at Awake and starts
/// that mover on every WakeUp.
/// </summary>
public class MovingActiveBattleEntity : ActiveBattleEntity
{
    protected BattleEntityMover mover;

    protected override void Awake()
    {
        base.Awake();
        this.mover = base.GetComponent<BattleEntityMover>();
    }

    public override void WakeUp()
    {
        base.WakeUp();
        this.mover.StartMoving();
    }
}
