namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native;

    /// <summary>
    /// The client interface to Google Play Games Events.  This interface is
    /// intended to be used via the Social.Events API.  It is optional, and may
    /// not be implemented on all platforms.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all of the events defined for this application.  The callback will
        /// be invoked with the response status and event data.
        /// </summary>
        void FetchAllEvents(DataSource source,
                            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches the specific event with the given event id.
        /// </summary>
        void FetchEvent(DataSource source, 
                        string eventId,
                        Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Steps are unsigned, so an event can only go up, and with no callback the caller gets no
        /// report of whether the increment succeeded.
        /// </summary>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
