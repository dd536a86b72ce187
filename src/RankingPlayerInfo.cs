using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// A ranked player with the defence he fights with: his equipped cards and boss.
/// </summary>
public class RankingPlayerInfo
{
    public RankingInfo rankInfo;
    public List<string> cards = new List<string>();
    public string bossId;

    public RankingPlayerInfo()
    {
    }

    public RankingPlayerInfo(JSONObject json)
    {
        rankInfo = new RankingInfo(json);
        bossId = json.GetString("bossId");
        JSONArray cardArray = json.GetArray("cards");
        if (cardArray != null)
        {
            foreach (JSONValue card in cardArray)
            {
                cards.Add(card.Str);
            }
        }
    }
}
