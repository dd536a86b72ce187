/// <summary>
/// Purchasable products grouped into numeric sections. Every member has an explicit value, so
/// members can be reordered without changing their numbers. A member added without a value would
/// take the previous value plus one; for example, one added after MatchGems would be 127.
/// </summary>
public enum PurchaseType {
    //SECTION GEMS 0-9
    gemSmall = 0,
    gemMedium = 1,
    gemBig = 2,
    gemHuge = 3,
    gemTremen = 4,
    gemMax = 5,
    gemDiscount1 = 6,
    gemDiscount2 = 7,

    // SECTION STRENGTH 10-19
    strengthPackage = 10,
    strengthPackageAds = 11,

    // SECTION REVIVE 20-29
    revivePack1 = 20,
    revivePack2 = 21,
    revivePack3 = 22,

    // SECTION CARD_DEAL 30-39
    coinCardDeal = 30,
    gemCardDeal1 = 31,
    gemCardDeal2 = 32,
    freeCardDeal = 33,
    lolipopCardDeal = 34,

    // SECTION OFFERS 40-59
    offerBundle1 = 40,
    offerBundle2 = 41,
    coinOffer = 42,
    cardOffer = 43,
    cardOffer1 = 44,
    coinOffer1 = 45,
    strengthBundle = 46,
    cardBundle = 47,
    gemCoinBundle = 48,
    coinOffer2 = 49,
    coinOffer3 = 50,
    coinOffer4 = 51,
    cardOffer2 = 52,

    // SECTION CONSUMABLES 150-159
    dashBoostConsumable = 150,
    /// <summary>
    /// Consumables use 150 to 156, declared out of numeric order with the sections around them; the
    /// dash boost has both a paid entry and a free entry (156).
    /// </summary>
    deathDashBoostConsumable = 151,
    shieldBoostConsumable = 152,
    cardBoostConsumable = 153,
    attackBossBoostConsumable = 154,
    damageBoostConsumable = 155,
    dashBoostConsumableFree = 156,

    // SECTION CARD PACKS 60-69
    cardPackEpic = 60,
    /// <summary>
    /// Card packs use 60 to 65, leaving 66 to 69 free within the section.
    /// </summary>
    cardPackRareEpic = 61,
    cardPackRare = 62,
    cardPackAll = 63,
    cardPackCommon = 64,
    cardPackNew =65,

    // SECTION BOSS FRAGS 70-79
    BossAnubisFrags = 70,
    BossIntiFrags = 71,
    BossEasterFrags = 72,
    BossEmperorQinFrags = 73,

    // SECTION SUBSCRIPTION 100-120
    MonthCard = 101,
    /// <summary>
    /// Subscriptions start at 101, so 100 is unassigned.
    /// </summary>
    subscribe_year = 102,
    subscribe_real = 103,

    // SECTION MATCH 120-130
    MatchCardPackEpic = 121,
    MatchCardPackRareEpic = 122,
    MatchCardPackRare = 123,
    MatchCardPackAll = 124,
    MatchPoints = 125,
    MatchGems = 126,
}
