using UnityEngine;

/// <summary>
/// The card inside an unopened card: front and back faces for the reveal spin, and the drawn
/// card's face.
/// </summary>
public class LotteryCardItem : MonoBehaviour
{
    public GameObject front;
    public GameObject back;
    public UI_Lottery_SetCard face;

    /// <summary>
    /// Set when the reveal starts; the idle hint skips such cards.
    /// </summary>
    public bool IsCardExplode { get; set; }

    public bool IsOpen { get; private set; }

    public void SetCard(string cardId)
    {
        IsCardExplode = false;
        IsOpen = false;
        face.SetCard(cardId);
    }

    /// <summary>
    /// Once the last card is open, the card view shows its buttons.
    /// </summary>
    public void Open()
    {
        IsOpen = true;
        SceneSingleton<UIManage>.Instance.showCardsScript.RestShowCardsViewBtn();
    }
}
