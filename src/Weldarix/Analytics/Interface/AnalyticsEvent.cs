/*
 * Read-only event interfaces describing what analytics records. GeneralEvent carries the user,
 * event id, time and tutorial flag, and LevelEvent extends it with run statistics. Endless, PVE
 * and PVP runs, card deals, tasks, consumables, gifts, cards, currencies and in-game purchases
 * each extend one of these two bases. BusinessEvent, OrderMakeEvent and OrderCompleteEvent stand
 * alone and expose no user or time fields. Every member is a getter, so each implementation
 * decides how its values are produced.
 */
using UnityEngine;
using Weldarix.JSON;
using Weldarix.Analytics;
using Weldarix.Analytics.User;
using System.Collections;
using System.Collections.Generic;

namespace Weldarix.Analytics.Interface
{
    public interface GeneralEvent
    {

        string User_ID
        {
            get;
        }

        string Event_ID
        {
            get;
        }
        string Event_Time
        {
            get;
        }

        /// <summary>
        /// Typed as a string rather than a bool, so each implementation chooses how the flag is
        /// written.
        /// </summary>
        string Is_Tutorial
        {
            get;
        }

    }
    public interface LevelEvent : GeneralEvent
    {

        float RunTimeSeconds
        {
            get;
        }

        Dictionary<string,int> UsedCards
        {
            get;
        }

        List<ConsumableType> UsedConsumables
        {
            get;
        }

        string RunResult
        {
            get;
        }

        List<string> ResurrectInfo
        {
            get;
        }

        Dictionary<int,string> DeathInfo
        {
            get;
        }

        int JumpAmount
        {
            get;
        }
        int BattleEntityKilled
        {
            get;
        }

        int DiamondCollected
        {
            get;
        }
        int RunDistance
        {
            get;
        }
        int FinalScore
        {
            get;
        }
        int FeverActived
        {
            get;
        }
        int PowerUpCollected
        {
            get;
        }

        int MountActived
        {
            get;
        }
    }
    /// <summary>
    /// LevelEvent already extends GeneralEvent, so listing both yields the same inherited members;
    /// PVEEvent and PVPEvent do likewise.
    /// </summary>
    public interface EndlessEvent : GeneralEvent, LevelEvent
    {
        string regionId
        {
            get;
        }

        bool newScore
        {
            get;
        }
    }

    public interface PVEEvent : GeneralEvent, LevelEvent
    {
        string LevelId
        {
            get;
        }

    }

    public interface PVPEvent : GeneralEvent, LevelEvent
    {
        string UserRank
        {
            get;
        }

        RankingPlayerInfo OpponentInfo
        {
            get;
        }

        Dictionary<string,int> TotalDamageToBoss
        {
            get;

        }
    }

    public interface CardDealEvent : GeneralEvent
    {
        /// <summary>
        /// A property, not a method, despite its name; callers enumerate it to read the card ids.
        /// </summary>
        IEnumerable<string> GetCardsId
        {
            get;

        }
       
    }

    public interface TaskEvent : GeneralEvent
    {

        string TaskType
        {
            get;
        }

        string TaskId
        {
            get;
        }

    }

    public interface ConsumableEvent : GeneralEvent
    {

        string ConsumableId
        {
            get;
        }

    }

    public interface GiftEvent : GeneralEvent
    {
        IEnumerable<ResourceContent> Rewards
        {
            get;
        }

    }

    public interface CardEvent : GeneralEvent
    {
        string CardId
        {
            get;
        }

        string ForBoss
        {
            get;
        }
    }

    /// <summary>
    /// Each count is an int, so no total above int.MaxValue can be represented.
    /// </summary>
    public interface CurrencyEvent : GeneralEvent
    {
        int gemCount
        {
            get;
        }

        int coinCount
        {
            get;
        }

        int pointCount
        {
            get;
        }

        int heartCount
        {
            get;
        }
			
    }

    /// <summary>
    /// Pairs a product and its amount with the currency type and the quantity of it spent.
    /// </summary>
    public interface NonIAPPurchaseEvent : GeneralEvent
    {
        string product
        {
            get;
        }

        int productAmount
        {
            get;
        }

        string currencyType
        {
            get;
        }

        int currencyUsed
        {
            get;
        }

    }

    /// <summary>
    /// Does not derive from GeneralEvent, so a logger receiving it gets no user id or time from the
    /// event itself.
    /// </summary>
    public interface BusinessEvent
    {
        string CONTENT_ID
        {
            get;
        }

        Money MoneyUsed
        {
            get;
        }

        int SequenceNumber
        {
            get;
        }

        string IAP_ITEM
        {
            get;
        }
    }

    /// <summary>
    /// Also standalone; Price is a double, so amounts are binary floating point rather than exact
    /// decimals.
    /// </summary>
    public interface OrderMakeEvent
    {

        string VkOrder
        {
            get;
        }

        int ProductType
        {
            get;
        }

        double Price
        {
            get;
        }
    }

    /// <summary>
    /// Shares the VkOrder property name with OrderMakeEvent but does not inherit from it.
    /// </summary>
    public interface OrderCompleteEvent
    {
        string VkOrder
        {
            get;
        }
    }
}
