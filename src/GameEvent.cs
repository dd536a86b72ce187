/*
 * @file GameEvents.cs
 * 
 * @brief The Game Events (Weldarix Level #660)
 * 
 * - GameEvent holds all the events that can happen in the game.
 * - GameEventString holds some constants to do the association with
 * the animators of the context.
 * 
 * @date 20.02.2014
 */

#region Usings
using System.Collections.Generic;

using UnityEngine;
#endregion

/*
 * @enum GameEvent
 * 
 * List of game events that can happen in the game
 * 
 * @var None
 * 
 * @param No parameters
 * 
 * @return No returns
 */
public enum GameEvent {
    /// <summary>
    /// Zero is default(GameEvent), so an unset field reads as Dummy rather than as a real event.
    /// </summary>
    Dummy = 0,
    None = -1,

    #region worldevents
    /// <summary>
    /// Values are explicit and grouped by number range, not by position in the source.
    /// FeverStartedEvent (501) and the diamond events (200 to 202) sit in this region out of
    /// numeric order. A new event needs an unused number so that existing numbers keep their
    /// meaning.
    /// </summary>
    PlayerJumpedOnce = 1,
    PlayerJumpedTwice = 2,

    PlayerBounced = 20,

    PlayerKilledWithShield = 22,

    EnemyFrozen = 24,

    BuildingKilled = 100,
    StompableKilled = 101,
    NonstompableKilled = 102,
    BeardyKilled = 130,
    ProjectileKilled = 131,
    SpikeyKilled = 132,
    SpikeBombKilled = 133,
    SpikeFenceKilled = 134,
    BossKilled = 150,

    PowerupCollected = 400,
    SpeedBoostPowerupCollected = 401,
    MagnetPowerupCollected = 402,
    InvinciblePowerupCollected = 403,
    MagicBerryCollected = 404,

    FeverStartedEvent = 501,
    CopperDiamondCollected = 200,
    SilverDiamondCollected = 201,
    GoldDiamondCollected = 202,
    #endregion

    HundredMetersAchieved = 502,
    GoingIngame = 503,
    RunStarted = 504,
    RunEnded = 505,
    RunningResultsReceived = 506,
    PlayerResurrected = 507,

    RunPauseToggled = 508,
    RunAborted = 509,

    ClassicModeNewRecord = 510,

    #region custumerevents

    RunDone = 1001,
    ConsumableUsed = 1002,
    CharacterLevelUp = 1003,
    SelectedSameTypeCards = 1004,

    ReceiveNewCards = 1005,

    MissionCompleted = 1006,

    CardUpgradeMax = 1007,

    BossUpgradeMax = 1008,

    ClaimDailyTask = 1009,
    #endregion

    #region paymentevents
    CoinPackBought = 1151,
    GemOnePackBought = 1152,
    GemTenPackBought = 1153,
    #endregion

    #region monetizationevents
    CurrencyBought = 1250,
    HeartsBought = 1251,
    CoinsBought = 1252,
    GemsBought = 1253,
    #endregion

    #region socialevents
    GiftSentToFriend = 1400,
    KeySentToFriend = 1401,
    #endregion

    #region carduses
    CardEffect = 1500,
    #endregion
}


/*
 * @class GameEventString
 * 
 * Constant class that will specify only the game event stings
 * that can trigger an animation.
 * 
 * @var public string GorillaShake
 * @var public string GreedyLionEat
 * @var public string WitchSheep
 * @var public string YetiFreeze
 * @var public string BuffaloBeat
 * @var public string HornetAttack
 * @var public string TornadoAttack
 * @var public string CatFillGap
 * @var public string SpiderNetHitBoss
 * 
 * @param No parameters
 * 
 * @return No returns
 */
public static class GameEventString {
    /// <summary>
    /// These are static fields, not const, so they can be reassigned at run time. Each value equals
    /// its field name, but renaming a field leaves the string, which the animators match,
    /// unchanged.
    /// </summary>
    public static string GorillaShake = "GorillaShake";
    public static string GreedyLionEat = "GreedyLionEat";
    public static string WitchSheep = "WitchSheep";
    public static string YetiFreeze = "YetiFreeze";
    public static string BuffaloBeat = "BuffaloBeat";
    public static string HornetAttack = "HornetAttack";
    public static string TornadoAttack = "TornadoAttack";
    public static string CatFillGap = "CatFillGap";
    public static string SpiderNetHitBoss = "SpiderNetHitBoss";
}
