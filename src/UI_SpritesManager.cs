/*
 * Central lookup for UI sprites and colors, kept alive across scene loads. Awake turns each
 * inspector-filled array of key/sprite pairs into a dictionary, so later lookups are by key, and
 * where two entries share a key the later one wins. Most getters return null for an unknown key,
 * while card backgrounds, card slots and name colors are picked by fixed array positions. Two
 * tables grow on demand: user avatars gain every non-Boss card face on the first avatar request,
 * and country flags are loaded from Resources and cached as they are asked for. Because every
 * dictionary is built in Awake, the getters that read one must not run before it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla.Store;
using System;
/// <summary>
/// 各种sprite管理，大量sprite数组使用字典
/// </summary>
public class UI_SpritesManager : SceneSingleton<UI_SpritesManager> {
    /// <summary>
    /// Index layout: 0..2 are Common, Rare, Epic for the default side; 3..5 the same three for the
    /// other side, as GetBKSprite adds 3 when weldarixOrBoss is false.
    /// </summary>
    [Header("卡牌背景")]
    [SerializeField]
    Sprite[] cardQualitySprites;

    /// <summary>
    /// Returned by GetBKSprite whenever have is false, whatever the card type.
    /// </summary>
    [SerializeField]
    [Header("未拥有或未装备卡牌背景")]
    Sprite cardNoHaveReverseSprite;

    /// <summary>
    /// Index layout used by GetCardSlotSprite: 0..2 are Item, Pet, Mount when equipped, and 3..5
    /// the same three when not equipped.
    /// </summary>
    [Header("卡牌类型")]
    [SerializeField]
    Sprite[] cardSlotSprites;

    /// <summary>
    /// Overrides read first by GetCardTypeIconSprite; types not listed here fall through to
    /// GetResourceSprite.
    /// </summary>
    [SerializeField]
    [Header("首通奖励ICON")]
    CardTypeSprite[] cardTypeIconSprites;

    Dictionary<ResourceType, Sprite> cardTypeIconDict;

    /// <summary>
    /// Needs at least three entries, Common, Rare, Epic in that order, because GetCardNameColor
    /// indexes them directly.
    /// </summary>
    [SerializeField]
    [Header("卡牌名字颜色")]
    Color[] cardNameColors;

    /// <summary>
    /// Needs at least three entries, Common, Rare, Epic in that order, read directly by
    /// GetBossBKSprite.
    /// </summary>
    [SerializeField]
    [Header("BOSS卡牌槽")]
    Sprite[] bossCarcQualitySprites;

    [Header("货币")]
    [SerializeField]
    CurrencySprite[] currencySprites;
    Dictionary<Wallet.Currency, Sprite> currencyDict;

    [SerializeField]
    [Header("玩家头像")]
    StringSprite[] userIconPhotos;

    /// <summary>
    /// Starts with the inspector avatars keyed by string; AddAllCards later adds card faces keyed
    /// by card ID, replacing any avatar that has the same key.
    /// </summary>
    Dictionary<string, Sprite> userIconsDict;
    /// <summary>
    /// Set once AddAllCards has run, so card faces are merged only once per instance.
    /// </summary>
    bool haveAddedCards = false;

    [SerializeField]
    [Header("资源Icon")]
    ResourceSprite[] resourceSprites;
    /// <summary>
    /// Direct sprites per resource type; GetResourceSprite checks this table before the
    /// translatable key table.
    /// </summary>
    Dictionary<ResourceType, Sprite> resourceDict;

    [Header("资源Icon")]
    [SerializeField]
    ResourceSpriteTranslatable[] resourceSpriteKey;
    /// <summary>
    /// Fallback table: its key is handed to Translatable_Image.GetSprite when a type has no direct
    /// sprite in resourceDict.
    /// </summary>
    Dictionary<ResourceType, string> resourceKeyDict;

    [Header("BOSS碎片")]
    [SerializeField]
    StringSprite[] bossFrags;
    Dictionary<string, Sprite> bossFragDict;

    [SerializeField]
    [Header("UI")]
    UISprite[] uiSprites;
    Dictionary<UISpriteType, Sprite> uiDict;

    [SerializeField]
    [Header("邮件ICON")]
    MailIconSprite[] mailIconSprites;

    Dictionary<MailHandle.MailType, Sprite> mailDict;

    [Header("跑酷场景任务ICON")]
    [SerializeField]
    MissionIconSprite[] missionIconSprites;
    /// <summary>
    /// Keyed by the string Utility.GetLevelLocalizationId builds from a mission's level type and
    /// event; each value holds one sprite per scene id.
    /// </summary>
    Dictionary<string, Sprite[]> missionIconDict;


    [Header("PVP名字颜色")]
    [SerializeField]
    private Color PVPRankPlayerColor;
    [SerializeField]
    private Color PVPRankOtherColor;

    /// <summary>
    /// Seeded with the UN flag in Awake and then filled by GetCountryFlag as codes load; the UN
    /// entry is the result for every miss.
    /// </summary>
    Dictionary<string, Sprite> countryFlagsDict;

    [SerializeField]
    [Header("Boss头像")]
    StringSprite[] bossHeadImage;

    Dictionary<string, Sprite> bossHeadImageDict;

    [Header("Boss关卡按钮图片")]
    [SerializeField]
    BossLevelBtnSprite[] bossLevelBtnImage;

    /// <summary>
    /// Per boss name, an array of button sprites that GetBossLevelBtnImage indexes directly.
    /// </summary>
    Dictionary<string, Sprite[]> bossLevelBtnImageDict;

    [Header("推荐游戏相关图片资源")]
    [SerializeField]
    private CrossPromoAppSprite[] crossPromoAppImage;

    /// <summary>
    /// Holds the whole CrossPromoAppSprite per AppId, so the content and button sprites come from
    /// one lookup.
    /// </summary>
    Dictionary<string, CrossPromoAppSprite> crossPromoAppImageDict;

    [SerializeField]
    [Header("竞技商店Icon")]
    ResourceSprite[] resourceSpritesInPVPShop;
    /// <summary>
    /// PVP shop overrides; GetResourceSpriteInPVP falls back to the general resource lookup for
    /// types not listed here.
    /// </summary>
    Dictionary<ResourceType, Sprite> resourceDictInPVPShop;

    /// <summary>
    /// Builds every lookup table from the serialized arrays; assignment by indexer means a
    /// duplicate key replaces the earlier entry instead of throwing.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        currencyDict = new Dictionary<Wallet.Currency, Sprite>();
        for (int i = 0; i < currencySprites.Length; i++) {
            CurrencySprite p = currencySprites[i];
            currencyDict[p.currency] = p.sprite;
        }

        resourceDict = new Dictionary<ResourceType, Sprite>();
        for (int i = 0; i < resourceSprites.Length; i++) {
            ResourceSprite p = resourceSprites[i];
            resourceDict[p.Type] = p.sprite;
        }
        resourceKeyDict = new Dictionary<ResourceType, string>();
        for (int i = 0; i < resourceSpriteKey.Length; i++) {
            ResourceSpriteTranslatable p = resourceSpriteKey[i];
            resourceKeyDict[p.Type] = p.spriteKey;
        }

        uiDict = new Dictionary<UISpriteType, Sprite>();
        for (int i = 0; i < uiSprites.Length; i++) {
            UISprite p = uiSprites[i];
            uiDict[p.Type] = p.sprite;
        }

        bossFragDict = new Dictionary<string, Sprite>();
        for (int i = 0; i < bossFrags.Length; i++) {
            StringSprite p = bossFrags[i];
            bossFragDict[p.stringKey] = p.sprite;
        }

        mailDict = new Dictionary<MailHandle.MailType, Sprite>();
        for (int i = 0; i < mailIconSprites.Length; i++) {
            MailIconSprite p = mailIconSprites[i];
            mailDict[p.type] = p.sprite;
        }

        userIconsDict = new Dictionary<string, Sprite>();
        for (int i = 0; i < userIconPhotos.Length; i++) {
            StringSprite p = userIconPhotos[i];
            userIconsDict[p.stringKey] = p.sprite;
        }

        missionIconDict = new Dictionary<string, Sprite[]>();
        for (int i = 0; i < missionIconSprites.Length; i++) {
            MissionIconSprite p = missionIconSprites[i];
            // The key built here must match the string callers later pass to GetMissionIconSprite
            // as type.
            missionIconDict[Utility.GetLevelLocalizationId(p.missionType, p.missionEvent)] = p.sprite;
        }

        countryFlagsDict = new Dictionary<string, Sprite>();
        // Loads the fallback flag from Resources/flags/UN; every failed flag lookup returns this
        // entry.
        Sprite _countryFlag = Resources.Load<Sprite>("flags/UN");
        countryFlagsDict["UN"] = _countryFlag;

        bossHeadImageDict = new Dictionary<string, Sprite>();
        for (int i = 0; i < bossHeadImage.Length; i++) {
            StringSprite p = bossHeadImage[i];
            bossHeadImageDict[p.stringKey] = p.sprite;
        }

        bossLevelBtnImageDict = new Dictionary<string, Sprite[]>();
        for (int i = 0; i < bossLevelBtnImage.Length; i++) {
            BossLevelBtnSprite p = bossLevelBtnImage[i];
            bossLevelBtnImageDict[p.stringKey] = p.sprite;
        }

        cardTypeIconDict = new Dictionary<ResourceType, Sprite>();
        for (int i = 0; i < cardTypeIconSprites.Length; i++) {
            CardTypeSprite p = cardTypeIconSprites[i];
            cardTypeIconDict[p.typeKey] = p.sprite;
        }

        crossPromoAppImageDict = new Dictionary<string, CrossPromoAppSprite>();
        for (int i = 0; i < crossPromoAppImage.Length; i++) {
            CrossPromoAppSprite p = crossPromoAppImage[i];
            crossPromoAppImageDict[p.AppId] = p;
        }

        resourceDictInPVPShop = new Dictionary<ResourceType, Sprite>();
        for (int i = 0; i < resourceSpritesInPVPShop.Length; i++) {
            ResourceSprite p = resourceSpritesInPVPShop[i];
            resourceDictInPVPShop[p.Type] = p.sprite;
        }

        // Keeps this manager, and the caches it has filled, alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public Sprite GetBKSprite(CardDefinition.CardType cardtype, bool weldarixOrBoss = true, bool have = true) {
        if (!have)
            return cardNoHaveReverseSprite;

        // Types outside the three cases keep index 0, so they share the Common sprite.
        int index = 0;
        switch (cardtype) {
            case CardDefinition.CardType.Common:
                index = 0;
                break;
            case CardDefinition.CardType.Rare:
                index = 1;
                break;
            case CardDefinition.CardType.Epic:
                index = 2;
                break;
        }

        // Example: Rare with weldarixOrBoss false gives 1 + 3 = 4; if the array is shorter than that,
        // entry 0 is used.
        index += weldarixOrBoss ? 0 : 3;
        return index < cardQualitySprites.Length ? cardQualitySprites[index] : cardQualitySprites[0];
    }

    public Sprite GetCardSlotSprite(CardDefinition.CardSlot cardSlot, bool isEquip = true) {
        int index = 0;
        switch (cardSlot) {
            case CardDefinition.CardSlot.Item:
                index = 0;
                break;
            case CardDefinition.CardSlot.Pet:
                index = 1;
                break;
            case CardDefinition.CardSlot.Mount:
                index = 2;
                break;
        }

        // Example: Pet not equipped gives 1 + 3 = 4. Unlike GetBKSprite, an out-of-range index
        // falls back to entry 1, not entry 0.
        index += isEquip ? 0 : 3;
        return index < cardSlotSprites.Length ? cardSlotSprites[index] : cardSlotSprites[1];
    }

    /// <summary>
    /// Maps the three card types to fixed slots; any other value logs an error and falls back to
    /// the Common color.
    /// </summary>
    public Color GetCardNameColor(CardDefinition.CardType cardtype) {
        switch (cardtype) {
            case CardDefinition.CardType.Common:
                return cardNameColors[0];
            case CardDefinition.CardType.Rare:
                return cardNameColors[1];
            case CardDefinition.CardType.Epic:
                return cardNameColors[2];
            default:
                Logger.Error("Not Found BKSprite For Type: " + cardtype.ToString(), false);
                return cardNameColors[0];
        }
    }

    /// <summary>
    /// Same mapping as GetCardNameColor but over the boss card backgrounds; other types log an
    /// error and use entry 0.
    /// </summary>
    public Sprite GetBossBKSprite(CardDefinition.CardType cardtype) {
        switch (cardtype) {
            case CardDefinition.CardType.Common:
                return bossCarcQualitySprites[0];
            case CardDefinition.CardType.Rare:
                return bossCarcQualitySprites[1];
            case CardDefinition.CardType.Epic:
                return bossCarcQualitySprites[2];
            default:
                Logger.Error("Not Found BKSprite For Type: " + cardtype.ToString(), false);
                return bossCarcQualitySprites[0];
        }
    }

    /// <summary>
    /// Null when the currency has no configured entry.
    /// </summary>
    public Sprite GetCurrencySprite(Wallet.Currency currency) {
        return currencyDict.ContainsKey(currency) ? currencyDict[currency] : null;
    }

    /// <summary>
    /// The first call merges all card faces into the avatar table, so an iconId may also be a card
    /// ID.
    /// </summary>
    public Sprite GetUserAvatarPhoto(string iconId) {
        if (!haveAddedCards)
            AddAllCards();

        return userIconsDict.ContainsKey(iconId) ? userIconsDict[iconId] : null;
    }

    /// <summary>
    /// Returns the live dictionary after the same one-time merge, so a caller that changes it
    /// changes the shared table.
    /// </summary>
    public Dictionary<string, Sprite> GetAllUserAvatars() {
        if (!haveAddedCards)
            AddAllCards();

        return userIconsDict;
    }

    /// <summary>
    /// Adds the face without background of every card whose side is not Boss, keyed by card ID.
    /// </summary>
    void AddAllCards() {
        foreach (var card in GameDatas.cards.cards) {
            if (card.Side != CardDefinition.CardSide.Boss)
                userIconsDict[card.ID] = card.GetCardFaceNoBg();
        }

        haveAddedCards = true;
    }

    /// <summary>
    /// Lookup order: direct sprite, then the translatable key resolved through Translatable_Image,
    /// else null.
    /// </summary>
    public Sprite GetResourceSprite(ResourceType type) {
        if (resourceDict.ContainsKey(type))
            return resourceDict[type];
        else if (resourceKeyDict.ContainsKey(type))
            return Translatable_Image.GetSprite(resourceKeyDict[type]);
        else
            return null;
    }

    /// <summary>
    /// PVP shop overrides win; otherwise this follows the same chain as GetResourceSprite.
    /// </summary>
    public Sprite GetResourceSpriteInPVP(ResourceType type) {
        if (resourceDictInPVPShop.ContainsKey(type))
            return resourceDictInPVPShop[type];
        else
            return GetResourceSprite(type);
    }

    /// <summary>
    /// Unknown mail types fall back to the Rests sprite, so a Rests entry must be configured for
    /// the fallback lookup to succeed.
    /// </summary>
    public Sprite GetMailIconSprite(MailHandle.MailType type) {
        return mailDict.ContainsKey(type) ? mailDict[type] : mailDict[MailHandle.MailType.Rests];
    }

    /// <summary>
    /// Null for an unknown type. Example: with three sprites, sceneId 2 gives entry 2 and sceneId 5
    /// gives entry 0.
    /// </summary>
    public Sprite GetMissionIconSprite(string type, int sceneId) {
        if (!missionIconDict.ContainsKey(type))
            return null;

        Sprite[] iconList = missionIconDict[type];
        return iconList[iconList.Length > sceneId ? sceneId : 0];
    }

    public Sprite GetBossFragSprite(string id) {
        return bossFragDict.ContainsKey(id) ? bossFragDict[id] : null;
    }

    /// <summary>
    /// Card type icon overrides first, then the general resource lookup with its own fallbacks.
    /// </summary>
    public Sprite GetCardTypeIconSprite(ResourceType type) {
        return cardTypeIconDict.ContainsKey(type) ? cardTypeIconDict[type] : GetResourceSprite(type);
    }

    //临时做法
    public Sprite GetSprite(ResourceType type, string id) {
        // Dispatches on resource type: plain resources and card-category rewards use
        // GetResourceSprite, a specific card uses its card face found by id, consumables use their
        // definition's 默认图标, and boss fragments are looked up by id; any type not listed returns
        // null.
        Sprite sprite = null;

        switch (type) {
            case ResourceType.HEARTS:
            case ResourceType.JDCARD:
            case ResourceType.COINS:
            case ResourceType.GEMS:
            case ResourceType.POINTS:
            case ResourceType.LOLIPOPS:
            case ResourceType.CHAMPIONSHIPS:
                sprite = GetResourceSprite(type);
                break;
            case ResourceType.CARDS:
                sprite = CardDefinitions.GetDefinitionForCardId(id).GetCardFace();
                break;
            case ResourceType.RANDOM_CARD:
            case ResourceType.COMMON_CARD:
            case ResourceType.RARE_CARD:
            case ResourceType.RARE_OR_EPIC_CARD:
            case ResourceType.EPIC_CARD:
            case ResourceType.FREE_CARDS:
                sprite = GetResourceSprite(type);
                break;
            case ResourceType.CONSUMABLES:
                sprite = GameDatas.consumables.GetConsumableDefinition(id).默认图标;
                break;
            case ResourceType.BOSS_FRAGS:
                // A null or empty id falls back to the "anubis" fragment key.
                if (string.IsNullOrEmpty(id))
                    id = "anubis";
                sprite = GetBossFragSprite(id);
                break;
        }
        return sprite;
    }

    /// <summary>
    /// Resolution order: an empty code gives the UN flag, a cached code gives the cached sprite,
    /// else flags/&lt;code&gt; is loaded from Resources and cached only when found. Example: the
    /// first call for "FR" loads and stores it, later calls hit the cache; a code that fails to
    /// load is not stored, so each call retries the load.
    /// </summary>
    public Sprite GetCountryFlag(string countryCode) {
        if (string.IsNullOrEmpty(countryCode))
            return countryFlagsDict["UN"];

        if (countryFlagsDict.ContainsKey(countryCode))
            return countryFlagsDict[countryCode];

        Sprite _countryFlag = Resources.Load<Sprite>("flags/" + countryCode);
        if (_countryFlag != null) {
            countryFlagsDict.Add(countryCode, _countryFlag);
            return _countryFlag;
        }

        return countryFlagsDict["UN"];
    }
    public Sprite GetBossHeadImage(string name) {
        return bossHeadImageDict.ContainsKey(name) ? bossHeadImageDict[name] : null;
    }
    /// <summary>
    /// Null for an unknown name; index must lie within the sprite array configured for that name.
    /// </summary>
    public Sprite GetBossLevelBtnImage(string name, int index) {
        if (!bossLevelBtnImageDict.ContainsKey(name))
            return null;

        return bossLevelBtnImageDict[name][index];
    }

    public Color GetPVPRankColor(bool isPlayerSelf) {
        return isPlayerSelf ? PVPRankPlayerColor : PVPRankOtherColor;
    }

    /// <summary>
    /// Null when the app id has no configured entry; the button variant below follows the same
    /// rule.
    /// </summary>
    public Sprite GetCrossPromoAppContentSprite(string appId) {
        return crossPromoAppImageDict.ContainsKey(appId) ? crossPromoAppImageDict[appId].contentSprite : null;
    }

    public Sprite GetCrossPromoAppBtnSprite(string appId) {
        return crossPromoAppImageDict.ContainsKey(appId) ? crossPromoAppImageDict[appId].btnSprite : null;
    }

    #region 以下方法确认没有使用，还未清理掉的方法
    public Sprite GetRandomCardSprite() {
        return null;
    }

    public Sprite GetBKSprite_LadderShop(CardDefinition.CardType cardtype) {
        return null;
    }

    /// <summary>
    /// 1-10 段位段 11 传奇
    /// </summary>
    public Sprite GetDuanweiSprite(int num) {
        return null;
    }

    public Sprite GetSkillSprite(string name) {
        return null;
    }

    /// <summary>
    /// 数字图
    /// </summary>
    public void SetNumber(Transform panel, int score) {
    }

    /// <summary>
    /// 清理数字显示
    /// </summary>
    public void RemoveNums(Transform panel) {
    }

    public Sprite GetAchievementSprite(string iconId) {
        return null;
    }
    #endregion

    public enum UISpriteType {
        select
    }
    /// <summary>
    /// Null when the type has no configured entry.
    /// </summary>
    public Sprite GetUISprite(UISpriteType type) {
        return uiDict.ContainsKey(type) ? uiDict[type] : null;
    }

    public Sprite GetAttachmentBG(int index) {
        return null;
    }

    public Sprite GetActiveGemAward() {
        return null;
    }

    public Sprite GetTaskSmallGemAward() {
        return null;
    }

    public Sprite GetTaskGemAward() {
        return null;
    }

    public Sprite GetUpLevelsMaterials(int index) {
        return null;
    }

    #region 结构体
    [System.Serializable]
    public struct CardTypeSprite {
        public ResourceType typeKey;
        public Sprite sprite;
    }

    [System.Serializable]
    public struct CurrencySprite {
        public Wallet.Currency currency;
        public Sprite sprite;
    }

    [System.Serializable]
    public struct MailIconSprite {
        public MailHandle.MailType type;
        public Sprite sprite;
    }
    public enum MailIconSpriteType {
        Rank,
    }

    /// <summary>
    /// sprite holds one entry per scene id, chosen by GetMissionIconSprite.
    /// </summary>
    [System.Serializable]
    public struct MissionIconSprite {
        public LevelType missionType;
        public GameEvent missionEvent;
        public Sprite[] sprite;
    }

    [System.Serializable]
    public struct ResourceSprite {
        public ResourceType Type;
        public Sprite sprite;
    }

    [System.Serializable]
    public struct ResourceSpriteTranslatable {
        public ResourceType Type;
        public string spriteKey;
    }

    [System.Serializable]
    public struct StringSprite {
        public string stringKey;
        public Sprite sprite;
    }

    [System.Serializable]
    public struct UISprite {
        public UISpriteType Type;
        public Sprite sprite;
    }

    [System.Serializable]
    public struct BossLevelBtnSprite {
        public string stringKey;
        public Sprite[] sprite;
    }

    /// <summary>
    /// Stored whole in crossPromoAppImageDict, keyed by AppId.
    /// </summary>
    [System.Serializable]
    public class CrossPromoAppSprite {
        public string AppId;
        public Sprite contentSprite;
        public Sprite btnSprite;
    }
    #endregion
}
