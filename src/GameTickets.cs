/// <summary>
/// The hearts a level costs to enter, as many as the server last reported.
/// </summary>
public class GameTickets
{
    public int CurrentAmountInStorage { get; set; }

    public bool CanAfford(int cost)
    {
        return CurrentAmountInStorage >= cost;
    }
}
