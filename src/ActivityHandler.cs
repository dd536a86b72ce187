using System;

/// <summary>
/// The running activities (time-limited events); asking for their state also refreshes the event
/// flags and offers of GameState.
/// </summary>
public class ActivityHandler
{
    public void GetActivityState(Action<bool> callback)
    {
        Singleton<GameController>.Instance.ServerHandler.DoRequest(new GenericRequest("activity/state", null),
            json => callback(NetworkRequestHandler.CheckResponseThenLoadGameState(json, true)), true);
    }
}
