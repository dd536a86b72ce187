/*
 * Drives a face-down card that opens over a series of tapped states. Setup picks how many extra
 * states to use from the card's rarity and parents the revealed lottery card beneath it; Show
 * scales it in and starts hovering. Each tap shakes the camera, tilts the card and advances the
 * active state. When that state ends, either the next state starts under slow motion or the card
 * is revealed with two offset spins. Update damps the tilt, eases rotation back to zero, clamps it
 * and steps whichever hover animation is stored in playingAnimation.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class UnopenedCard : BasicInputReceiver
{
	public UnopenedCardState[] states;

	[FMODUnity.EventRef]
	public string tapAudio;

	[FMODUnity.EventRef]
	public string onCardRevealAudio;

	public float cameraShakeTime;

	public float minTimeScale;

	/// <summary>
	/// Index of the final state; taps past it are ignored.
	/// </summary>
	protected int lastState;

	protected int currentState;

	protected CameraShakeController camShake;

	protected IEnumerator playingAnimation;

	public float showAnimationFullScaleTime = 0.5f;

	public float showAnimationScaleToNormalTime = 0.2f;

	public float showAnimationExtraScale = 0.2f;

	public float cameraShakeForce = 2f;

	public Vector2 cameraAngularShakeForce = Vector2.zero;

	public float cardShakeForce = 1f;

	public float cardShakeForceResistance = 1f;

	public float orientationResistance = 1f;

	public Vector3 maxRotation = new Vector3(20f, 20f, 45f);

	public float cardSpinCount = 10f;

	public float cardSpinTime = 3f;

	public float slowMotionDuration = 3f;

	public Vector3 hoveringMaxAngleForce = new Vector3(10f, 10f, 20f);

	public float hoveringAngleSpeed = 1f;

	public Vector2 hoveringOffset = new Vector2(0.1f, 0.2f);

	public Vector2 hoveringOffsetSpeed = new Vector2(0.5f, 1.5f);

	public float hoveringOffsetMoveToPositionSpeed = 0.1f;

	protected Vector3 currentRotationForces = Vector3.zero;

	protected Vector3 currentRotation = Vector3.zero;

	public System.Action<UnopenedCard> CardOpenedCallback
	{
		get;
		set;
	}

	public System.Action<UnopenedCard> CardClickedCallback
	{
		get;
		set;
	}

	public LotteryCardItem cardInfo
	{
		get;
		private set;
	}

	public GameObject CardFront
	{
		get;
		private set;
	}

	public GameObject CardBack
	{
		get;
		private set;
	}

	public void Setup(CardDefinition def, CameraShakeController camController, LotteryCardItem card)
	{
		// Common gives 0, Rare 1, Epic 2, so Epic steps through states[0] to states[2]; any other
		// type falls back to 0.
		int stateTransitionCount = 0;
		switch (def.Type)
		{
		case CardDefinition.CardType.Common:
			stateTransitionCount = 0;
			break;
		case CardDefinition.CardType.Rare:
			stateTransitionCount = 1;
			break;
		case CardDefinition.CardType.Epic:
			stateTransitionCount = 2;
			break;
		}
		Setup(stateTransitionCount, camController, card);
	}

	public void Setup(int stateTransitionCount, CameraShakeController camController, LotteryCardItem card)
	{
		lastState = stateTransitionCount;
		for (int i = 0; i < states.Length; i++)
		{
			// Only the current state's object stays active.
			states[i].gameObject.SetActive(currentState == i);
		}
		camShake = camController;
		if (card != null)
		{
			card.transform.SetParent(base.transform);
			card.transform.position = base.transform.position;
			card.transform.rotation = base.transform.rotation;
			card.transform.localScale = Vector3.one;
			// The card sits at the same spot, one local unit further along z, with front and back
			// hidden until the reveal.
			card.transform.localPosition += new Vector3(0f, 0f, 1f);
			card.gameObject.SetActive(true);
			CardFront = card.front;
			CardFront.SetActive(false);
			CardBack = card.back;
			CardBack.SetActive(false);
			cardInfo = card;
		}
	}

	public void Show()
	{
		StartCoroutine(ShowSequence());
	}

	protected IEnumerator ShowSequence()
	{
		InputEnabled = false;
		Vector3 originalScale = Vector3.one;
		// Scales from zero up to 1.2 and then back to 1.
		yield return StartCoroutine(UtilityFunctions.ScaleTo(base.transform, Vector3.zero, originalScale * 1.2f, 1f / showAnimationScaleToNormalTime));
		yield return StartCoroutine(UtilityFunctions.ScaleTo(base.transform, base.transform.localScale, originalScale, 1f / showAnimationScaleToNormalTime));
		states[currentState].ActivateState();
		InputEnabled = true;
		// Not started as a coroutine: Update steps the stored enumerator once per frame.
		playingAnimation = BasicHoveringAnimation();
		yield return null;
	}

	protected IEnumerator SlowMotionSequence(float duration, float minTimeScale)
	{
		InputEnabled = false;
		float t = 0f;
		// Each half takes duration/2 real seconds because t advances by unscaled time; with
		// duration 3, the time scale eases from 1 down to minTimeScale over 1.5 s, then back up
		// over 1.5 s.
		float add = 1f / (duration * 0.5f);
		float last = Time.realtimeSinceStartup;
		bool inSlowMo = true;
		while (inSlowMo)
		{
			if (t >= 1f)
			{
				t = 1f;
				inSlowMo = false;
			}
			float curr = UtilityFunctions.TweenExponentialOut(t);
			Time.timeScale = curr * minTimeScale + (1f - curr);
			t += (Time.realtimeSinceStartup - last) * add;
			last = Time.realtimeSinceStartup;
			yield return null;
		}
		inSlowMo = true;
		t = 0f;
		while (inSlowMo)
		{
			if (t >= 1f)
			{
				t = 1f;
				inSlowMo = false;
			}
			float curr = UtilityFunctions.TweenExponentialIn(t);
			Time.timeScale = curr + (1f - curr) * minTimeScale;
			t += (Time.realtimeSinceStartup - last) * add;
			last = Time.realtimeSinceStartup;
			yield return null;
		}
		Time.timeScale = 1f;
		InputEnabled = true;
	}

	public override void OnEndClick(bool hit, Vector2 position, Ray ray)
	{
		// Taps are ignored while input is off, which covers the show animation and slow motion,
		// and after the final state.
		if (!InputEnabled || currentState > lastState)
		{
			return;
		}
		if (camShake != null)
		{
			camShake.Shake(Vector3.zero, cameraAngularShakeForce.x, cameraShakeTime, Vector3.zero, cameraAngularShakeForce.y);
		}
		ShakeCard(ray);
		SoundManager<MenuSoundManager>.instance.PlaySoundOnce(tapAudio);
		UnopenedCardState unopenedCardState = states[currentState];
		// Each tap gives the state one AdvanceState; a state that ends on this tap moves the card
		// on immediately.
		if (unopenedCardState.IsStateActive)
		{
			unopenedCardState.AdvanceState();
		}
		if (!unopenedCardState.IsStateActive)
		{
			currentState++;
			if (currentState <= lastState)
			{
				StartCoroutine(SlowMotionSequence(slowMotionDuration, minTimeScale));
				states[currentState].ActivateState();
			}
			else
			{
				ShowCard();
			}
		}
	}

	protected void ShakeCard(Ray ray)
	{
		Vector2 tilt = Vector2.zero;
		// Projects the tap onto the z-facing plane through the card. Scaled by the bounds extents,
		// a vertical offset tilts the card around x and a horizontal one around y, inverted.
		Plane plane = new Plane(Vector3.forward, base.transform.position);
		float enter = 0f;
		plane.Raycast(ray, out enter);
		Vector3 hitOffset = ray.origin + ray.direction * enter - base.transform.position;
		tilt.x = hitOffset.y / explicitBounds.extents.y;
		tilt.y = -hitOffset.x / explicitBounds.extents.x;
		// A dead-centre tap has no direction, so a random one is used before normalising, keeping
		// every push at cardShakeForce.
		if (Mathf.Approximately(tilt.x, 0f) && Mathf.Approximately(tilt.y, 0f))
		{
			tilt.x = Random.Range(-1f, 1f);
			tilt.y = Random.Range(-1f, 1f);
		}
		tilt.Normalize();
		currentRotationForces += new Vector3(tilt.x * cardShakeForce, tilt.y * cardShakeForce, 0f);
	}

	protected override void Update()
	{
		base.Update();
		RotateBackToIdentity();
		if (currentRotationForces != Vector3.zero)
		{
			// Each axis loses cardShakeForceResistance per second toward zero without changing
			// sign; with resistance 1, a force of 0.5 stops after 0.5 s.
			currentRotationForces.x = ResistForce(currentRotationForces.x, cardShakeForceResistance);
			currentRotationForces.y = ResistForce(currentRotationForces.y, cardShakeForceResistance);
			currentRotationForces.z = ResistForce(currentRotationForces.z, cardShakeForceResistance);
			currentRotation += currentRotationForces * Time.deltaTime;
		}
		ClampToMaxRotations();
		// Rebuilt from currentRotation as x, then y, then z turns every frame; the hover
		// enumerator stepped next multiplies onto this and is dropped once it ends.
		base.transform.localRotation = Quaternion.AngleAxis(currentRotation.x, Vector3.right) * Quaternion.AngleAxis(currentRotation.y, Vector3.up) * Quaternion.AngleAxis(currentRotation.z, Vector3.forward);
		if (playingAnimation != null && !playingAnimation.MoveNext())
		{
			playingAnimation = null;
		}
	}

	protected void ShowCard()
	{
		// Rescales the remaining tilt to cardShakeForce for the reveal kick.
		currentRotationForces = currentRotationForces.normalized * cardShakeForce;
		if (CardFront != null)
		{
			CardFront.gameObject.SetActive(true);
		}
		// Clearing this stops the basic hover; CardFrontSpin installs the reveal hover after its
		// spin.
		playingAnimation = null;
		SoundManager<MenuSoundManager>.instance.PlaySoundOnce(onCardRevealAudio);
		if (CardFront != null && CardBack != null)
		{
			StartCoroutine(CardFrontSpin());
			StartCoroutine(CardBackSpin());
		}
	}

	protected IEnumerator CardFrontSpin()
	{
		yield return StartCoroutine(CardSpin(CardFront.transform, 0f));
		playingAnimation = ShownCardHoveringAnimation();
	}

	protected IEnumerator CardBackSpin()
	{
		CardBack.gameObject.SetActive(true);
		cardInfo.IsCardExplode = true;
		// The back runs half a turn out of phase, so its cosine is the front's negated; after
		// clamping, exactly one face has width at any moment.
		yield return StartCoroutine(CardSpin(CardBack.transform, 0.5f));
		cardInfo.Open();
	}

	protected IEnumerator CardSpin(Transform tm, float phaseOffset = 0f)
	{
		bool spinning = true;
		float t = 0f;
		float add = 1f / cardSpinTime;
		while (spinning)
		{
			if (t >= 1f)
			{
				t = 1f;
				spinning = false;
			}
			float phase = UtilityFunctions.TweenExponentialOut(t) * cardSpinCount;
			// Only the fractional turn matters, and the width is its cosine clamped to 0..1. With
			// cardSpinCount 10 and an ease-out, the ten turns bunch at the start. t uses scaled
			// time.
			phase = phase - Mathf.Floor(phase) + phaseOffset;
			Vector3 localScale = tm.localScale;
			localScale.x = Mathf.Clamp01(Mathf.Cos(phase * (Mathf.PI * 2f)));
			tm.localScale = localScale;
			t += add * Time.deltaTime;
			yield return null;
		}
	}

	protected IEnumerator ShownCardHoveringAnimation()
	{
		IEnumerator rotAnim = HoverRotationZAnimation();
		IEnumerator offsetAnim = HoverOffset();
		while (true)
		{
			rotAnim.MoveNext();
			offsetAnim.MoveNext();
			yield return null;
		}
	}

	protected IEnumerator BasicHoveringAnimation()
	{
		IEnumerator rotAnim = HoverRotationAnimation();
		IEnumerator offsetAnim = HoverOffset();
		while (true)
		{
			rotAnim.MoveNext();
			offsetAnim.MoveNext();
			yield return null;
		}
	}

	protected IEnumerator HoverOffset()
	{
		float offsetState = 0f;
		float currentOffsetRad = 0f;
		// Radius and speed are drawn once per run; the radius grows from zero at
		// hoveringOffsetMoveToPositionSpeed per second, so the card drifts into its circle around
		// the position it held at the first step.
		float hOffset = Random.Range(hoveringOffset.x, hoveringOffset.y);
		Vector3 originalPosition = base.transform.localPosition;
		float speed = Random.Range(hoveringOffsetSpeed.x, hoveringOffsetSpeed.y);
		while (true)
		{
			offsetState += Time.deltaTime * speed;
			if (currentOffsetRad < hOffset)
			{
				currentOffsetRad = Mathf.Min(currentOffsetRad + Time.deltaTime * hoveringOffsetMoveToPositionSpeed, hOffset);
			}
			float x = Mathf.Cos(offsetState);
			float y = Mathf.Sin(offsetState);
			base.transform.localPosition = originalPosition + new Vector3(x * currentOffsetRad, y * currentOffsetRad, 0f);
			yield return null;
		}
	}

	protected IEnumerator HoverRotationZAnimation()
	{
		float angleState = 0f;
		while (true)
		{
			float rot = Mathf.Sin(angleState);
			// Sin yields at most one degree, multiplied onto the rotation Update has just set.
			Quaternion orientation = Quaternion.AngleAxis(rot, Vector3.forward);
			base.transform.localRotation = base.transform.localRotation * orientation;
			angleState += Time.deltaTime * hoveringAngleSpeed;
			yield return null;
		}
	}

	protected IEnumerator HoverRotationAnimation()
	{
		// A random unit vector gives each axis its own frequency, so cards wobble differently;
		// each axis swings up to hoveringMaxAngleForce degrees.
		Vector3 angleSpeeds = Random.onUnitSphere;
		float angleState = 0f;
		while (true)
		{
			Vector3 currentAngleForces = angleSpeeds * angleState;
			currentAngleForces.x = Mathf.Sin(currentAngleForces.x);
			currentAngleForces.y = Mathf.Sin(currentAngleForces.y);
			currentAngleForces.z = Mathf.Sin(currentAngleForces.z);
			currentAngleForces = Vector3.Scale(currentAngleForces, hoveringMaxAngleForce);
			Quaternion orientation = Quaternion.AngleAxis(currentAngleForces.x, Vector3.right) * Quaternion.AngleAxis(currentAngleForces.y, Vector3.up) * Quaternion.AngleAxis(currentAngleForces.z, Vector3.forward);
			base.transform.localRotation = base.transform.localRotation * orientation;
			angleState += Time.deltaTime * hoveringAngleSpeed;
			yield return null;
		}
	}

	protected float ResistForce(float force, float resistance)
	{
		return Mathf.Sign(force) * Mathf.Max(0f, Mathf.Abs(force) - resistance * Time.deltaTime);
	}

	protected void ClampToMaxRotations()
	{
		currentRotation.x = Mathf.Clamp(currentRotation.x, 0f - maxRotation.x, maxRotation.x);
		currentRotation.y = Mathf.Clamp(currentRotation.y, 0f - maxRotation.y, maxRotation.y);
		currentRotation.z = Mathf.Clamp(currentRotation.z, 0f - maxRotation.z, maxRotation.z);
	}

	protected void RotateBackToIdentity()
	{
		if (!(currentRotation == Vector3.zero))
		{
			// Removes an orientationResistance*deltaTime fraction each frame, easing exponentially
			// toward zero.
			currentRotation = Vector3.Lerp(currentRotation, Vector3.zero, orientationResistance * Time.deltaTime);
		}
	}
}
