/*
 * Fills the popup from the non-IAP purchase data for a PurchaseType and shows it; closing just
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail popup of one PvP or championship shop item: its icon, amount, price and description.
/// </summary>
public class PVPLadderShopItem : MonoBehaviour
{
    public Image itemIconImage;
    public Text amountText;
    public Text costText;
    public Translatable descText;

    public void SetView(PurchaseType type)
    {
        NonIapPurchaseData def = GameDatas.purchases.GetNonIapPurchaseForType(type);
        costText.text = def.cost.ToString();
        if (def.contents != null && def.contents.Count > 0)
        {
            // Only the first content is shown; boss fragments take a sprite by their id, other
            // types one sprite per type. With no contents the icon and amount keep their previous
            // values.
            ResourceContent content = def.contents[0];
            itemIconImage.sprite = content.type == ResourceType.BOSS_FRAGS
                ? SceneSingleton<UI_SpritesManager>.Instance.GetBossFragSprite(content.id)
                : SceneSingleton<UI_SpritesManager>.Instance.GetResourceSpriteInPVP(content.type);
            amountText.text = content.amount.ToString();
        }
        // The description key ends in the type's enum name.
        descText.SetTranslate("UI.LadderShop.Desc." + type);
        gameObject.SetActive(true);
    }

    public void OnCloseClicked()
    {
        gameObject.SetActive(false);
    }
}
