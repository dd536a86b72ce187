/*
 * Moves and tilts this object every frame toward followTarget's position plus an offset. The
 * offset is offsetGiant when the target has a PlayerCharacter whose playerGiant flag is set and
 * offsetGiant is nonzero, and offset otherwise. x and y ease in by relativeSpeed, z snaps, and the
 * tilt turns around the z axis with a cap of maxTurnAngle. When followPlayerOnCarried is false,
 * the player's carried event starts a coroutine that ramps relativeSpeed.x, which freezes
 * horizontal following on carry and restores it on release.
 */
using UnityEngine;
using System.Collections;

public class FollowTarget : MonoBehaviour {

	public float maxTurnAngle = 30;
	public float turnSpeed = 1;
	public Vector3 offset;
	public Vector3 offsetGiant;
	public Vector2 relativeSpeed = new Vector2(10, 10);

	protected float currentState;
	protected float currentAngle;

	public SkeletonAnimation animationTarget;
	public string animationName;
	public string animationNameSecond;

	public bool doStop;

	protected PlayerCharacter player;

	public bool followPlayerOnCarried = true;

	public Transform followTarget {
		get;
		set;
	}

	public bool Disabled {
		get;
		set;
	}
	
	void Start()
	{
		if (followPlayerOnCarried) return;

		var player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
		
		if (player != null) {
			// Removing before adding keeps at most one copy of this handler in the listener list.
			player.OnPlayerCarriedListeners -= ChangeAppleSpeed;
			player.OnPlayerCarriedListeners += ChangeAppleSpeed;
		}
	}

	void OnDestroy()
	{
		if (followPlayerOnCarried) return;

		// Both the controller and its player are null-checked because either may already be gone
		// when this object is destroyed.
		IngameController controller = FindObjectOfType<IngameController>();
		if (controller != null && controller.Player != null) {
			controller.Player.OnPlayerCarriedListeners -= ChangeAppleSpeed;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (doStop) return;
		if (followTarget == null) return;
		// The PlayerCharacter is cached on first find. If the target has none, it stays null,
		// GetComponent is retried every frame, and offset is always used.
		if (player == null) {
			player = followTarget.GetComponent<PlayerCharacter>();
		}
		Vector3 baseVec = followTarget.transform.position;
		Vector3 positionToFollow = baseVec + (player != null ? player.playerGiant ? (offsetGiant != Vector3.zero ? offsetGiant : offset) : offset : offset);

		//slerp towards pos
		Vector3 vecToTarget = (positionToFollow - transform.position).normalized;
		// The angle between the direction to the target and world left is capped at maxTurnAngle.
		// The cross product with back gives its sign: for a target up and to the left at 45
		// degrees, the result is min(30, 45) = 30, signed to -30.
		float angle = Vector3.Angle(vecToTarget, Vector3.left);
		angle = Mathf.Min(maxTurnAngle, angle);
		angle = angle * Mathf.Sign(Vector3.Dot(Vector3.Cross(vecToTarget, Vector3.left), Vector3.back));
		// The Slerp factor is a fraction of the remaining turn per frame, so the tilt eases in
		// instead of turning at a fixed rate.
		transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * turnSpeed);

		// Mathf.Lerp clamps its factor to 0..1, so the default relativeSpeed of 10 snaps x and y
		// straight to the target. The coroutine's values between 0 and 1 ease x partway, and 0
		// holds x still.
		transform.position = new Vector3(
			Mathf.Lerp(transform.position.x, positionToFollow.x, relativeSpeed.x),
			Mathf.Lerp(transform.position.y, positionToFollow.y, relativeSpeed.y),
			positionToFollow.z);

	}

	void OnDrawGizmos() {
		if (followTarget == null) return;

		Gizmos.color = Color.cyan;
		// The gizmo marks offset only, even while offsetGiant is in use.
		Gizmos.DrawWireSphere(followTarget.transform.position + offset, 0.1f);
	}

	private void ChangeAppleSpeed(bool carried)
	{
		// StartCoroutine cannot run on an inactive object. StopAllCoroutines cancels a ramp in
		// progress so two ramps never change relativeSpeed.x at once.
		if(this.gameObject.activeSelf)
		{
			this.StopAllCoroutines();
			StartCoroutine(ChangeAppleSpeedIenumerator(carried));
		}
	}

	private IEnumerator ChangeAppleSpeedIenumerator(bool carried)
	{
		if(carried) {
			// On carry, the ramp starts at 1 and steps down 0.05 per frame, reaching zero in about
			// 20 frames.
			relativeSpeed.x = 1f;
			while (relativeSpeed.x > 0f)
			{
				relativeSpeed.x -= 0.05f;
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			// On release, the ramp starts at 0 and steps up 0.01 per frame, taking about 100
			// frames to return to 1.
			relativeSpeed.x = 0f;
			while (relativeSpeed.x < 1f)
			{
				relativeSpeed.x += 0.01f;
				yield return new WaitForEndOfFrame();
			}
		}
		yield return null;
	}

}
