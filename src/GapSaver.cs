/*
 * A flying companion whose Action is its GapSaveAction, so its movers defer to that action. After
 * the base start, it activates the action with the primary and secondary attributes.
 */
using UnityEngine;

[RequireComponent(typeof(GapSaverMover))]
public class GapSaver : FlyingCompanion
{
	public GapSaveAction saverLogic;

	public float flightExtendTime = 5f;

	public float carrySpeed = 2f;

	protected float timeUntilSaveReady;

	public float landingAreaDamageRadius = 20f;

	public override CompanionAction Action => saverLogic;

	public override void StartRunning()
	{
		base.StartRunning();
		saverLogic.SetAttributes(primaryAttribute, secondaryAttribute, 0f, 0f);
		saverLogic.Activate(this);
	}
}
