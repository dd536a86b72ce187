/*
 * Runs the fever bonus mode. Collected diamonds and boss-hit weapons count a threshold down, and
 * when it reaches zero while the player is alive and not being carried, a fever carrier is
 * activated. When the player is carried, a white fade switches the world to the fever section,
 * clears flying and exploding objects, and shakes the camera. A FeverEndPart trigger then
 * reactivates the carrier, and the next carry fades back to the normal world, turns tracking on
 * again and raises the threshold. StartFeverController must run first, because it hooks collection
 * and turns tracking on.
 */
using DG.Tweening;
using UnityEngine;

public class FeverController : SceneSingleton<FeverController> {
    /// <summary>
    /// Listeners receive IsFeverActive, which is true on reaching the fever section and false after
    /// leaving it.
    /// </summary>
    public delegate void OnFeverStateChange(bool active);

    [FMODUnity.EventRef]
    public string feverStartsAudio;

    [FMODUnity.EventRef]
    public string feverEndsAudio;

    public CarrierVisualSwitcher birdVisualsSwitcher;
    public GameObject feverParticles;

    /// <summary>
    /// This grows by diamondsNeedForFeverIncrease after each fever, so with the defaults the
    /// thresholds run 100, 120, 140.
    /// </summary>
    public int diamondsNeededForFever = 100;
    public int diamondsNeedForFeverIncrease = 20;

    public event OnFeverStateChange OnFeverStateChangeListeners;

    /// <summary>
    /// Counts down from diamondsNeededForFever toward zero, and reaching zero makes a fever
    /// pending.
    /// </summary>
    public float CurrentlyNeededForFever { get; private set; }
    public bool IsFeverActive { get; private set; }
    public int IntoFeverCount { get; private set; }

    /// <summary>
    /// Their product is subtracted once per qualifying pickup; with both at 1, a threshold of 100
    /// takes 100 pickups.
    /// </summary>
    private float feverModifier = 1f, feverModifierAddition = 1f;
    public float feverShakeStrength = 1f;
    public float feverShakeSpeed = 1f;

    /// <summary>
    /// Pickups only count while this is true; it is off from the moment the threshold is reached
    /// until the fever ends.
    /// </summary>
    private bool track;
    private bool atFeverArea;
    /// <summary>
    /// Set when the countdown hits zero and consumed by Update.
    /// </summary>
    private bool feverPending;
    private Carrier carrier;

    protected override void Awake() {
        base.Awake();
        IsFeverActive = false;
        CurrentlyNeededForFever = diamondsNeededForFever;
        // The carrier is fetched once here and reused for every fever.
        carrier = SceneSingletonRequireExisting<IngameController>.Instance.carrierController.GetFeverCarrier();
        IntoFeverCount = 0;
    }

    public void StartFeverController() {
        if (GameController.CurrentGameMode == GameController.GameMode.Exercise) {
            return;
        }

        // Removing the handler before adding it keeps a repeated call from subscribing it twice.
        SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollectionListeners -= ResourceCollected;
        SceneSingletonRequireExisting<IngameController>.Instance.ResourceCollectionListeners += ResourceCollected;
        track = true;
        CurrentlyNeededForFever = diamondsNeededForFever;
        IsFeverActive = false;
    }

    public void SetCurrentlyNeededForFever(float CurrentlyNeededForFever) {
        this.CurrentlyNeededForFever = CurrentlyNeededForFever;
    }

    private System.Collections.IEnumerator tryToInitializeFever() {
        BoostablePlayerCharacter cha = SceneSingletonRequireExisting<IngameController>.Instance.Player;

        // The fever waits until the player is neither being carried nor reserved for carrying.
        while (cha.IsCarringOrReservedForCarring) {
            yield return null;
        }

        InitializeFever();
    }

    public void InitializeFever() {
        if (SceneSingletonRequireExisting<IngameController>.Instance.isCalculateFinalScored) {
            return;
        }

        // A living boss is interrupted, but if the boss has died no fever starts.
        if (SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null) {
            if (SceneSingletonRequireExisting<IngameController>.Instance.bossDie) {
                return;
            }

            SceneSingletonRequireExisting<IngameController>.Instance.BossInstance.Interrupt();
        }

        ActiveFeverCarrier();
        Singleton<EventController>.Instance.EventOccurred(GameEvent.FeverStartedEvent, null);
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(feverStartsAudio);
        IsFeverActive = true;
        birdVisualsSwitcher.ChangeBirdVisuals(true);
        SoundManager<GameSoundManager>.instance.PlayBGM(BGMType.FeverMusic);
    }

    private void ArrivedFeverArea() {
        if (SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null) {
            SceneSingletonRequireExisting<IngameController>.Instance.BossInstance.Stun(0f, false);
        }

        ClearFlyingWeapons();
        ClearExplosionParts();
        ClearFlyers();
        DeactiveFeverCarrier();
        atFeverArea = true;
        // The shake iterator keeps yielding only while atFeverArea is true, so it stops once
        // LeftTheFeverArea clears the flag.
        SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.shakeController.Shake(FeverShake());

        if (OnFeverStateChangeListeners != null) {
            // IsFeverActive is already true here, because InitializeFever set it.
            OnFeverStateChangeListeners(IsFeverActive);
        }

        StartCoroutine(ChangeBirdBackToBoost());
    }

    System.Collections.IEnumerator ChangeBirdBackToBoost() {
        yield return new WaitForSeconds(1);
        birdVisualsSwitcher.ChangeBirdVisuals(false);
    }

    /// <summary>
    /// Each frame advances the phase by feverShakeSpeed times frame time, passes it through
    /// UtilityFunctions.Mirror with 1, and scales the result by feverShakeStrength into a roll
    /// angle in degrees around the forward axis. The position offset stays zero.
    /// </summary>
    private System.Collections.Generic.IEnumerator<CameraShakeController.CameraEffectTransform> FeverShake() {
        float current = 0;
        var result = new CameraShakeController.CameraEffectTransform {position = Vector3.zero};

        while (atFeverArea) {
            current += feverShakeSpeed * Time.deltaTime;
            float angle = UtilityFunctions.Mirror(current, 1) * feverShakeStrength;
            result.quat = Quaternion.AngleAxis(angle, Vector3.forward);
            yield return result;
        }
    }

    public void ChangeFeverModifier(float newModifier) {
        feverModifier = newModifier;
    }

    public void ChangeFeverModifierAddition(float addition) {
        // Additions accumulate and the sum is clamped at zero; at zero, pickups no longer reduce
        // the countdown.
        feverModifierAddition += addition;

        if (feverModifierAddition < 0) {
            feverModifierAddition = 0;
        }
    }

    private void Update() {
        if (!feverPending) {
            return;
        }

        // If the player is not alive, the pending flag stays set, so the start is retried every
        // frame.
        if (SceneSingletonRequireExisting<IngameController>.Instance.Player.VitalityStatus !=
            BattleEntity.EntityVitalityStatus.Alive) {
            return;
        }

        StartCoroutine(tryToInitializeFever());
        // Clearing the flag at once means the coroutine starts only once per threshold, even
        // though it may wait for a carry to end.
        feverPending = false;
        ++IntoFeverCount;
    }

    private void LeftTheFeverArea() {
        atFeverArea = false;
        IsFeverActive = false;

        if (SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null) {
            SceneSingletonRequireExisting<IngameController>.Instance.BossInstance.RecoverFromComa();
        }

        ClearFlyingWeapons();
        DeactiveFeverCarrier();

        track = true;
        // Raises the threshold for the next fever and refills the countdown from it.
        diamondsNeededForFever += diamondsNeedForFeverIncrease;
        CurrentlyNeededForFever = diamondsNeededForFever;
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(feverEndsAudio);

        if (OnFeverStateChangeListeners != null) {
            OnFeverStateChangeListeners(IsFeverActive);
        }

        SoundManager<GameSoundManager>.instance.PlayBGM(BGMType.IngameRunning);
    }

    /// <summary>
    /// Uses the same countdown and zero handling as ResourceCollected but takes a direct amount,
    /// and it is ignored while tracking is off.
    /// </summary>
    public void SubtractFromCurrentlyNeededForFever(int subtrahend) {
        if (track) {
            CurrentlyNeededForFever -= subtrahend;

            if (CurrentlyNeededForFever <= 0) {
                CurrentlyNeededForFever = 0;
                feverPending = true;
                track = false;
            }
        }
    }

    protected void ResourceCollected(IngameCollectables res, int count) {
        // The count argument is ignored, so each event subtracts the product once. For example,
        // with modifier 2 and addition 1.5 each pickup subtracts 3: from 100, 33 pickups leave 1
        // and the 34th clamps to 0.
        if (res != IngameCollectables.Diamond && res != IngameCollectables.BossHitWeapon) return;

        if (track) {
            CurrentlyNeededForFever -= feverModifier * feverModifierAddition;

            if (CurrentlyNeededForFever <= 0) {
                CurrentlyNeededForFever = 0;
                feverPending = true;
                track = false;
            }
        }
    }

    /// <summary>
    /// Fraction of the current threshold already collected; a threshold of 100 with 25 left gives
    /// 0.75.
    /// </summary>
    public float FeverCollected {
        get { return (diamondsNeededForFever - CurrentlyNeededForFever) / diamondsNeededForFever; }
    }

    private void OnPlayerCarried() {
        if (SceneSingletonRequireExisting<IngameController>.Instance.isCalculateFinalScored) {
            return;
        }

        if (SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null &&
            SceneSingletonRequireExisting<IngameController>.Instance.bossDie) {
            return;
        }

        // The same carrier serves both directions, and atFeverArea picks whether the carry enters
        // or leaves.
        StartCoroutine(atFeverArea ? LeaveFeverSequece() : EnterFeverSequence());
    }

    private System.Collections.IEnumerator EnterFeverSequence() {
        yield return new WaitForSeconds(1);

        SceneSingletonRequireExisting<FadingCanvas>.Instance.FadeOut(Color.white, 1, FadingCanvas.FadeStyle.EaseIn);

        // The world swap waits until the fade to white has finished.
        while (SceneSingletonRequireExisting<FadingCanvas>.Instance.IsFading) {
            yield return null;
        }

        SceneSingleton<GameInitializer>.Instance.WorldGenerator.SwitchToFeverSection();
        SceneSingletonRequireExisting<FadingCanvas>.Instance.FadeIn(Color.white, 0.6f, FadingCanvas.FadeStyle.EaseOut);
        ArrivedFeverArea();
    }

    private System.Collections.IEnumerator LeaveFeverSequece() {
        SceneSingletonRequireExisting<FadingCanvas>.Instance.FadeOut(Color.white, 1, FadingCanvas.FadeStyle.EaseIn);

        while (SceneSingletonRequireExisting<FadingCanvas>.Instance.IsFading) {
            yield return null;
        }

        SceneSingleton<GameInitializer>.Instance.WorldGenerator.RecoverFromFeverSection();
        SceneSingletonRequireExisting<FadingCanvas>.Instance.FadeIn(Color.white, 0.6f, FadingCanvas.FadeStyle.EaseOut);
        // Waits out the fade-in before ending the fever.
        yield return new WaitForSeconds(0.6f);
        LeftTheFeverArea();
    }

    public void ActiveFeverCarrier() {
        if (SceneSingletonRequireExisting<IngameController>.Instance.isCalculateFinalScored) {
            return;
        }

        if (SceneSingletonRequireExisting<IngameController>.Instance.BossInstance != null &&
            SceneSingletonRequireExisting<IngameController>.Instance.bossDie) {
            return;
        }

        // A coroutine is used because an already active carrier must finish deactivating first.
        StartCoroutine(tryToActiveCarrier());
    }

    System.Collections.IEnumerator tryToActiveCarrier() {
        if (carrier.IsBeingActive) {
            carrier.Deactivate(true);

            while (carrier.IsBeingActive) {
                yield return null;
            }
        }

        // The subscription is added on each activation and removed in DeactiveFeverCarrier.
        carrier.OnPlayerCarried += OnPlayerCarried;
        carrier.Activate();
    }

    private void DeactiveFeverCarrier() {
        carrier.OnPlayerCarried -= OnPlayerCarried;
        carrier.Deactivate(true);
    }

    /// <summary>
    /// Each call searches the scene and starts every flying weapon's dying sequence with an unknown
    /// damage source.
    /// </summary>
    private void ClearFlyingWeapons() {
        var list = Object.FindObjectsOfType<FlyingWeapon>();

        foreach (FlyingWeapon t in list) {
            t.StartDyingSequence(BattleEntity.DamageSourceType.Unknown, null);
        }
    }

    private void ClearExplosionParts() {
        ExplosionPart[] list = Object.FindObjectsOfType<ExplosionPart>();

        foreach (ExplosionPart t in list) {
            t.Die(BattleEntity.DamageSourceType.OutOfScreen, null);
        }
    }

    private void ClearFlyers() {
        var list = Object.FindObjectsOfType<FlyerCollectable>();

        foreach (FlyerCollectable t in list) {
            t.ForceDespawn();
        }
    }
}
