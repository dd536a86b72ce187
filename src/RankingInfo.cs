using Weldarix.JSON;

/// <summary>
/// One entry of the PvP ranking: who holds which rank.
/// </summary>
public class RankingInfo
{
    public string name;
    public int userID;
    public int rank;
    public string avatar;
    public string country;

    public RankingInfo(string name, int userID, int rank, string avatar, string country)
    {
        this.name = name;
        this.userID = userID;
        this.rank = rank;
        this.avatar = avatar;
        this.country = country;
    }

    public RankingInfo(RankingInfo other) : this(other.name, other.userID, other.rank, other.avatar, other.country)
    {
    }

    /// <summary>
    /// Reads the server's ranking entry {userId, name, rank, avatar, country}.
    /// </summary>
    public RankingInfo(JSONObject json) : this(json.GetString("name"), (int)json.GetNumber("userId"), (int)json.GetNumber("rank"),
        json.GetString("avatar"), json.GetString("country"))
    {
    }
}
