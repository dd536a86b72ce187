/*
 * Each resource type is a group bit plus a small index. Each ResourceTypeGroup value is a single
 * high bit, and each ResourceType adds an index from 0x01 to 0x08 to its group's bit. Group
 * membership is tested by masking: GEMS = 0x40000002, and GEMS & CurrencyType is nonzero.
 */
using System;

using UnityEngine;

[Flags]
public enum ResourceTypeGroup  {
    CurrencyType = 0x40000000,
    CardsType = 0x20000000,
    ConsumableType = 0x10000000,
    MiscType = 0x08000000,
}

/**
 * @IMPORTANT: The types should always begin with their respective 
 * Type Group ID and then the number
 */
[Flags]
public enum ResourceType {
    /** all currency resources */
    COINS = (int)ResourceTypeGroup.CurrencyType + 0x01,
    /// <summary>
    /// Indices overlap within a group, so OR-ing members does not combine them: COINS | GEMS =
    /// 0x40000003, which is the value of POINTS.
    /// </summary>
    GEMS = (int)ResourceTypeGroup.CurrencyType + 0x02,
    POINTS = (int)ResourceTypeGroup.CurrencyType + 0x03,
    LOLIPOPS = (int)ResourceTypeGroup.CurrencyType + 0x04,
    CHAMPIONSHIPS = (int)ResourceTypeGroup.CurrencyType + 0x05,

    /** all card deals */
    CARDS = (int)ResourceTypeGroup.CardsType + 0x01,
    RANDOM_CARD = (int)ResourceTypeGroup.CardsType + 0x02,
    COMMON_CARD = (int)ResourceTypeGroup.CardsType + 0x03,
    RARE_CARD = (int)ResourceTypeGroup.CardsType + 0x04,
    RARE_OR_EPIC_CARD = (int)ResourceTypeGroup.CardsType + 0x05,
    EPIC_CARD = (int)ResourceTypeGroup.CardsType + 0x06,
    FREE_CARDS = (int)ResourceTypeGroup.CardsType + 0x07,
    SRND_CARD = (int)ResourceTypeGroup.CardsType + 0x08,
    /// <summary>
    /// Equals the bare CardsType bit, 0x20000000, with index 0.
    /// </summary>
    MINONS = (int)ResourceTypeGroup.CardsType,

    /** all consumables */
    CONSUMABLES = (int)ResourceTypeGroup.ConsumableType + 0x01,

    CUSTOMIZATIONS = (int)ResourceTypeGroup.MiscType + 0x01,
    HEARTS = (int)ResourceTypeGroup.MiscType + 0x02,
    BOSS_FRAGS = (int)ResourceTypeGroup.MiscType + 0x03,
    REVIVE = (int)ResourceTypeGroup.MiscType + 0x04,

    BOSS = (int)ResourceTypeGroup.MiscType + 0x05,

    JDCARD = (int)ResourceTypeGroup.MiscType + 0x06,
}
