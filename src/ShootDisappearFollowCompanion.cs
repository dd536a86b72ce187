/// <summary>
/// A flying companion that dies after its action finishes throwCount times, counting through the
/// action's cleanup callback, which StartRunning resets and subscribes.
/// </summary>
public class ShootDisappearFollowCompanion : FlyingCompanion
{
	public int throwCount = 1;
	protected int currentThrowCount;

	public override void StartRunning ()
	{
		currentThrowCount = 0;
		base.StartRunning ();
		ResumeEntity();
		if(companionAction != null) {
			// Removing first keeps a single subscription across repeated StartRunning calls, so
			// each throw counts once.
			companionAction.AfterActionAnimationCleanupHandler -= AfterThrow;
			companionAction.AfterActionAnimationCleanupHandler += AfterThrow;
		} 
	}

	protected void AfterThrow() 
	{
		currentThrowCount++;
		if(currentThrowCount >= throwCount) {
			StartDyingSequence(BattleEntity.DamageSourceType.Unknown, null);
		}
	}
}
