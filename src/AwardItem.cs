using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward in a list: its icon and amount.
/// </summary>
public class AwardItem : MonoBehaviour
{
    public Image icon;
    public Text amountText;

    public void SetView(Sprite sprite, float amount)
    {
        icon.sprite = sprite;
        amountText.text = "x" + amount;
    }
}
