/// <summary>
/// While active, the cards count this many levels higher.
/// </summary>
public class CardsLevelModifier : IGameModifier
{
    public static int ExtraLevels { get; private set; }

    private readonly int levels;

    public CardsLevelModifier(int levels)
    {
        this.levels = levels;
    }

    public string GetTag()
    {
        return "CardsLevel";
    }

    public void Activate()
    {
        ExtraLevels += levels;
    }

    public void Deactivate()
    {
        ExtraLevels -= levels;
    }
}
