/*
 * A single analytics sink with one LogEvent overload per event interface, so the overload that
 * runs is chosen at compile time from the argument's static type. An object typed as a derived
 * event interface reaches its own overload, not a base one.
 */
using UnityEngine;
using Weldarix.Analytics.User;
using Weldarix.Analytics.Interface;
namespace Weldarix.Analytics
{
    public interface Analytics
    {

        /// <summary>
        /// Most other event interfaces extend GeneralEvent, but an argument typed as one of them
        /// still binds to its more specific overload.
        /// </summary>
        void LogEvent(GeneralEvent Event);

        void LogEvent(PVEEvent Event);

        void LogEvent(PVPEvent Event);

        void LogEvent(EndlessEvent Event);

        void LogEvent(CardDealEvent Event);

        void LogEvent(TaskEvent Event);

        void LogEvent(ConsumableEvent Event);

        void LogEvent(GiftEvent Event);

        void LogEvent(CardEvent Event);

        void LogEvent(CurrencyEvent Event);

        void LogEvent(NonIAPPurchaseEvent Event);

        void LogEvent(BusinessEvent Event);

        void LogEvent(OrderMakeEvent Event);

        void LogEvent(OrderCompleteEvent Event);
    }
}
