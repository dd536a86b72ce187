using UnityEngine.UI;

/// <summary>
/// The endless ranking of one settlement period (daily, weekly, monthly).
/// </summary>
public class UI_EndlessTimingRank : UI_EndlessRank
{
    public Text titleText;

    public void SetRankinfo(EndlessRankType type, int myRank, ClassicHandler.RankEntry self, ClassicHandler.RankEntry[] tops)
    {
        titleText.text = ("UI.EndlessRank." + type).Translate();
        Fill(myRank, self, tops);
    }

    public override void Close()
    {
        SceneSingleton<UIManage>.Instance.HideEndlessTimingRank();
    }
}
