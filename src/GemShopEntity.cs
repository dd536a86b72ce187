/*
 * Fills one shop card for a purchase type and forwards its buy button. InitItem reads the store
 * data for the type and hides each optional part. The switch then turns on the parts that type
 * uses: a subscription description, a summed resource amount, a bundle content line or a privilege
 * hint, plus a background sprite picked by index. The private Type field keeps the last filled
 * type so Buy knows what to purchase. Month cards go straight to the server handler, and every
 * other type is handed to the shop panel.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class GemShopEntity : MonoBehaviour
{
    public Image bg;
    public GameObject privilegeHint;
    public GameObject monthCardDay;
    public Translatable itemDesc;
    public Text privilegeHintText;
    public Image itemIcon;
    public Translatable nameText;
    public Text amountText;
    public Text discountText;
    public Text priceText;
    public Button buyButton;
    public Text bundleText;
    public GameObject buyOnce;
    public Sprite[] bgSprite;
    public Sprite privilegeHint61Bg;
    public GameObject childrenDayPrivilegeHint;
    /// <summary>
    /// Set by InitItem and read by Buy, so Buy acts on whichever type the card was last filled
    /// with.
    /// </summary>
    private PurchaseType Type;

    /// <summary>
    /// Types the switch does not list still get name, icon, price and the event hint, with no
    /// amount, bundle or description shown.
    /// </summary>
    public void InitItem(PurchaseType type)
    {
        Type = type;
        var data = GameDatas.purchases.GetIapPurchaseForType(type);
        // No store data for this type: the card is hidden, so a reused card shows no other
        // product under this type.
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }

        nameText.SetTranslate(data.chId, false);
        itemIcon.sprite = data.productIcon;
        // Each optional part is switched off first because the panel reuses cards, and the switch
        // turns back on only what the current type needs.
        monthCardDay.SetActive(false);
        bundleText.gameObject.SetActive(false);
        privilegeHint.SetActive(false);
        amountText.gameObject.SetActive(false);
        itemDesc.gameObject.SetActive(false);

        switch (type)
        {
            case PurchaseType.MonthCard:
            case PurchaseType.subscribe_year:
            case PurchaseType.subscribe_real:
                string[] parameters = new string[3];
                // The total is the first grant plus the daily grant over the whole period. With
                // 300 first gems, 10 a day and a 30-day period, the three parameters read 300, 10
                // and 600.
                int firstGemAmount =
                    (int) GameDatas.purchases.GetPurchaseDataForType(type).contents[0].amount;
                var subscriptData = GameDatas.purchases.GetSubscriptDataForType(type);
                int days = subscriptData.period;
                int dailyGem = (int) subscriptData.contents[0].amount;
                parameters[0] = "<color=#21ff21>" + firstGemAmount +
                                "</color><quad name=Gem size=24 width=1 offsetX=0 offsetY=-2 />";
                parameters[1] = "<color=#21ff21>" + dailyGem +
                                "</color><quad name=Gem size=24 width=1 offsetX=0 offsetY=-2 />";
                parameters[2] = "<color=#21ff21>" + ((days * dailyGem) + firstGemAmount) +
                                "</color><quad name=Gem size=24 width=1 offsetX=0 offsetY=-2 />";
                string desc =
                    Translatable.GetTranslationWithParameters("UI.GemShop.MonthCard_desc1", parameters, false);
                // Subscriptions and gem packs use background 0. Discount packs and the first coin
                // offer use 1, the other coin offers 2, bundles 3 and the strength package 4, so
                // bgSprite needs at least five entries.
                bg.sprite = bgSprite[0];
                amountText.gameObject.SetActive(false);
                itemDesc.gameObject.SetActive(true);
                itemDesc.SetText(desc, false);
                monthCardDay.SetActive(true);
                break;
            case PurchaseType.gemSmall:
            case PurchaseType.gemMedium:
            case PurchaseType.gemBig:
            case PurchaseType.gemHuge:
            case PurchaseType.gemTremen:
            case PurchaseType.gemMax:
                SetGemAmount(data);
                bg.sprite = bgSprite[0];
                break;
            case PurchaseType.gemDiscount1:
            case PurchaseType.gemDiscount2:
                // Discount packs and the first coin offer show the recommend hint with the
                // buy-once badge.
                SetPrivilegeText(Translatable.GetTranslation("UI.GemShop.Recommend", false));
                SetGemAmount(data);
                bg.sprite = bgSprite[1];
                break;
            case PurchaseType.coinOffer1:
                SetGemAmount(data, ResourceType.COINS);
                SetPrivilegeText(Translatable.GetTranslation("UI.GemShop.Recommend", false));
                bg.sprite = bgSprite[1];
                break;
            case PurchaseType.coinOffer2:
            case PurchaseType.coinOffer3:
            case PurchaseType.coinOffer4:
                SetGemAmount(data, ResourceType.COINS);
                bg.sprite = bgSprite[2];
                break;
            case PurchaseType.strengthBundle:
            case PurchaseType.cardBundle:
            case PurchaseType.gemCoinBundle:
                SetItemDesc(type);
                SetBundleText(data);
                // Bundles show the over-10K hint with the buy-once badge hidden, next to a
                // per-type description and the joined content line.
                SetPrivilegeText(Translatable.GetTranslation("UI.GemShop.Over10K", false), false);
                bg.sprite = bgSprite[3];
                break;
            case PurchaseType.strengthPackage:
                SetBundleText(data);
                bg.sprite = bgSprite[4];
                break;
        }

        // Set for every type that reaches this point, so it follows the event flag each time the
        // card is filled.
        childrenDayPrivilegeHint.SetActive(Singleton<GameState>.Instance.isChildrensDayGemEventActive);
        priceText.text = data.PriceString;
        gameObject.SetActive(true);
    }

    private void SetItemDesc(PurchaseType type)
    {
        // The key is built from the enum name: strengthBundle gives
        // UI.GemShop.strengthBundle.Desc, so renaming an enum member changes the key looked up.
        var descKey = "UI.GemShop." + type.ToString() + ".Desc";
        var desc = Translatable.GetTranslation(descKey, false);
        amountText.gameObject.SetActive(false);
        itemDesc.gameObject.SetActive(true);
        itemDesc.SetText(desc, false);
    }

    private void SetGemAmount(IapPurchaseData data, ResourceType type = ResourceType.GEMS)
    {
        itemDesc.gameObject.SetActive(false);
        // Only contents of the given type are counted, so a pack with no entry of that type shows
        // 0.
        int amount = GetResourceAmount(data, type);
        amountText.gameObject.SetActive(true);
        amountText.text = amount.ToString();
    }

    private void SetPrivilegeText(string text, bool showBuyOnce = true)
    {
        discountText.text = text;
        privilegeHint.SetActive(true);
        buyOnce.SetActive(showBuyOnce);
    }

    public void SetBundleText(IapPurchaseData data)
    {
        // Joins the entries with " + ". Gems 100 followed by coins 5000 gives the gem tag with
        // 100, then " + ", then the coin tag with 5000. An empty contents list leaves the text
        // empty, but it is still shown.
        var text = string.Empty;
        for (int i = 0; i < data.contents.Count; i++)
        {
            var resouce = data.contents[i];
            if (i == 0)
            {
                text = getDescString(resouce);
            }
            else
            {
                text = text + " + " + getDescString(resouce);
            }
        }

        bundleText.text = text;
        bundleText.gameObject.SetActive(true);
    }

    string getDescString(ResourceContent content)
    {
        // Gems, coins and hearts become a named quad tag followed by the amount, and cards become
        // a translation keyed by the content id. Any other type yields an empty string, which
        // still takes its place in the joined text.
        if (content.type == ResourceType.GEMS)
        {
            return string.Format("<quad name=Gem size=24 width=1 offsetX=0 offsetY=-2 />{0}", content.amount);
        }

        if (content.type == ResourceType.COINS)
        {
            return string.Format("<quad name=Coin size=24 width=1 offsetX=0 offsetY=-2 />{0}", content.amount);
        }

        if (content.type == ResourceType.HEARTS)
        {
            return string.Format("<quad name=Strength size=24 width=1 offsetX=0 offsetY=-2 />{0}", content.amount);
        }

        if (content.type == ResourceType.CARDS)
        {
            return Translatable.GetTranslation("UI.GEMSHOP.CONTENT.CARD." + content.id, false);
        }

        return string.Empty;
    }

    int GetResourceAmount(IapPurchaseData data, ResourceType type)
    {
        int amount = 0;
        foreach (var item in data.contents)
        {
            if (item.type == type)
            {
                // Each amount is cast to int before adding, so fractional parts are dropped entry
                // by entry.
                amount += (int) item.amount;
            }
        }

        return amount;
    }

    public void Buy()
    {
        // Month cards bypass the panel: the loading overlay is shown here and the month card
        // handler's callback gets the result, so the panel's callbacks and close logic do not run.
        if (Type == PurchaseType.MonthCard)
        {
            SceneSingletonRequireExisting<Loading>.Instance.ShowLoading();
            Singleton<GameController>.Instance.ServerHandler.DoIap("IapMonthCard", PurchaseType.MonthCard,
                Singleton<GameState>.Instance.monthCardHandler.BuyMonthCardCallback);
        }
        else
        {
            SceneSingleton<GemShopPanel>.Instance.Buy(Type);
        }
    }
}
