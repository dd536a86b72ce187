using System;

/// <summary>
/// Tells whoever listens when a power-up starts and when it ends.
/// </summary>
public class PowerupController : SceneSingleton<PowerupController>
{
    public event Action<Powerup> PowerupActivatedListeners;
    public event Action<Powerup> PowerupDeactivatedListeners;

    public void PowerupActivated(Powerup powerup)
    {
        if (PowerupActivatedListeners != null)
        {
            PowerupActivatedListeners(powerup);
        }
    }

    public void PowerupDeactivated(Powerup powerup)
    {
        if (PowerupDeactivatedListeners != null)
        {
            PowerupDeactivatedListeners(powerup);
        }
    }
}
