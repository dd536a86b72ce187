/*
 * Holds the player's bosses as a list of id, level and fragment count. The list is replaced
 * wholesale from a server array or updated one boss at a time. GetAllBoss returns the live list,
 * so callers see later changes.
 */
using System.Collections.Generic;
using Weldarix.JSON;

/// <summary>
/// The bosses the player owns, with their level and fragments.
/// </summary>
public class BossManage
{
    public class Boss
    {
        public string bossId;
        public int bossLv;
        public int frags;

        public Boss(string id, int lv, int frags)
        {
            bossId = id;
            bossLv = lv;
            this.frags = frags;
        }
    }

    private readonly List<Boss> bosses = new List<Boss>();

    public List<Boss> GetAllBoss()
    {
        return bosses;
    }

    public void BossUpgroud(string id, int lv, int frags)
    {
        // Matches by bossId. An unknown id is appended, and a known one has its level and
        // fragments overwritten rather than added to.
        Boss boss = bosses.Find(b => b.bossId == id);
        if (boss == null)
        {
            bosses.Add(new Boss(id, lv, frags));
            return;
        }
        boss.bossLv = lv;
        boss.frags = frags;
    }

    public void LoadFromJson(JSONArray array)
    {
        // Cleared first, so the array fully replaces the list.
        bosses.Clear();
        foreach (JSONValue entry in array)
        {
            bosses.Add(new Boss(entry.Obj.GetString("bossId"), (int)entry.Obj.GetNumber("level"), (int)entry.Obj.GetNumber("frags")));
        }
    }
}
