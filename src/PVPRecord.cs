using Weldarix.JSON;

/// <summary>
/// One past PvP battle as the server reports it.
/// </summary>
public class PVPRecord
{
    public string opponentName;
    public string opponentAvatar;
    public bool win;
    public int rankDelta;

    public PVPRecord(JSONObject json)
    {
        opponentName = json.GetString("opponentName");
        opponentAvatar = json.GetString("opponentAvatar");
        win = json.GetNumber("win") != 0;
        rankDelta = (int)json.GetNumber("rankDelta");
    }
}
