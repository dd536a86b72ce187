using UnityEngine;

/// <summary>
/// The hero's touch input: a press jumps (a second press in the air jumps again) and starts the
/// hold action, the release ends it. It takes input anywhere on the screen.
/// </summary>
public class PlayerController : MonoBehaviour, IInputReceiver
{
    protected bool holding;

    public float Depth { get; set; }
    public bool InputEnabled { get; set; }

    protected virtual void Awake()
    {
        InputEnabled = true;
    }

    protected virtual void OnEnable()
    {
        SceneSingleton<InputReceiverHandler>.Instance.RegisterIInputReceiver(this);
    }

    protected virtual void OnDisable()
    {
        if (SceneSingleton<InputReceiverHandler>.DoesInstanceExist)
        {
            SceneSingleton<InputReceiverHandler>.Instance.UnregisterIInputReceiver(this);
        }
    }

    protected BoostablePlayerCharacter Player
    {
        get { return SceneSingletonRequireExisting<IngameController>.Instance.Player; }
    }

    public bool HitTest(Ray ray)
    {
        return true;
    }

    public void OnStartClick(bool clickStarted, Vector2 position, Ray ray)
    {
        BoostablePlayerCharacter player = Player;
        if (!clickStarted || !InputEnabled || player == null || player.PlayerInputDisabled || SceneSingletonRequireExisting<IngameController>.Instance.Paused)
        {
            return;
        }
        player.JumpAttempt();
        SetHolding(true);
    }

    public void OnHoldClick(Vector2 position, Ray ray)
    {
    }

    public void OnEndClick(bool hit, Vector2 position, Ray ray)
    {
        SetHolding(false);
    }

    public void OnMouseWheel(Ray ray, Vector2 position, float delta)
    {
    }

    /// <summary>
    /// Gives the input back to the player and ends a hold that was cut off.
    /// </summary>
    public void RecoverControl()
    {
        InputEnabled = true;
        SetHolding(false);
    }

    protected void SetHolding(bool value)
    {
        if (holding == value || Player == null)
        {
            return;
        }
        holding = value;
        Player.HoldingActionToggled(value);
    }
}
