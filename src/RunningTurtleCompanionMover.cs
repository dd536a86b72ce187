/*
 * Chooses the turtle's movement forces from its TurtleState: normal movement when Idle,
 * GoingToSetPlace or any unlisted state; no horizontal force while Setting, Waiting or Falling;
 * and a constant slideForce push while Sliding. The slide direction reverses on walls.
 */
using UnityEngine;

public class RunningTurtleCompanionMover : RunningCompanionMover
{
	public enum SlideDirection {
		Left,
		Right,
	}
	
	[Header("TurtleMover")]
	public RunningTurtleCompanion turtle;
	public SlideDirection startSlideDirection;

	public float slideForce = 10f;

	protected Vector3 slideDirection;

	public override void StartMoving ()
	{
		base.StartMoving ();

		// Left maps to sliding rightward and Right to sliding leftward.
		if(startSlideDirection == SlideDirection.Left) {
			slideDirection = Vector3.right;
		} else if(startSlideDirection == SlideDirection.Right) {
			slideDirection = Vector3.left;
		}
	}

	protected override float GetForceX ()
	{
		switch(turtle.CurrentTurtleState) {
			case RunningTurtleCompanion.TurtleState.Idle:
			case RunningTurtleCompanion.TurtleState.GoingToSetPlace:
			default:
				return base.GetForceX();
			
			case RunningTurtleCompanion.TurtleState.Setting:
			case RunningTurtleCompanion.TurtleState.Waiting:
			case RunningTurtleCompanion.TurtleState.Falling:
				return 0f;
			
			case RunningTurtleCompanion.TurtleState.Sliding:
				return (slideForce * slideDirection).x;
		}
	}

	protected override float GetForceY ()
	{
		switch(turtle.CurrentTurtleState) {
			case RunningTurtleCompanion.TurtleState.Falling:
				// Falling also zeroes the Y force, so only FallingSequence moves the turtle.
				return 0f;
			
			default:
				return base.GetForceY ();
		}
	}

	protected override void Update ()
	{
		base.Update ();
		if(ctrl.IsTouchingWall) {
			// Reversed on each Update in which the controller reports a wall touch.
			slideDirection = -slideDirection;
		}
	}

	public void ResetSlideDirection() 
	{
		// Sets leftward regardless of startSlideDirection.
		slideDirection = Vector3.left;
	}
}
