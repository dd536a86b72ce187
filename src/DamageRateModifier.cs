/// <summary>
/// While active, the boss takes this share of damage more; the boss adds it when it wakes up.
/// </summary>
public class DamageRateModifier : IGameModifier
{
    public static float Rate { get; private set; }

    private readonly float rate;

    public DamageRateModifier(float rate)
    {
        this.rate = rate;
    }

    public string GetTag()
    {
        return "DamageRate";
    }

    public void Activate()
    {
        Rate += rate;
    }

    public void Deactivate()
    {
        Rate -= rate;
    }
}
