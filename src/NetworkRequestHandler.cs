using Weldarix.JSON;

/// <summary>
/// Reads the server's reply envelope: a refused request carries {"error": {"code", "message"}}, an
/// accepted one may carry the player's state under "gameState".
/// </summary>
public static class NetworkRequestHandler
{
    /// <summary>
    /// True when the server accepted the request. A refusal is handed to GameController unless
    /// handleError is false.
    /// </summary>
    public static bool CheckResponse(JSONObject json, bool handleError = false)
    {
        string code, message;
        if (!ParseErrorFromResponse(json, out code, out message))
        {
            return true;
        }
        if (handleError)
        {
            Singleton<GameController>.Instance.ServerErrorOccurred(code, message);
        }
        return false;
    }

    public static bool CheckResponseThenLoadGameState(JSONObject json, bool handleError = false)
    {
        if (!CheckResponse(json, handleError))
        {
            return false;
        }
        Singleton<GameController>.Instance.LoadDataFromJson(json);
        return true;
    }

    /// <summary>
    /// Returns true when the reply is a refusal (an empty reply counts as unreachable).
    /// </summary>
    public static bool ParseErrorFromResponse(JSONObject json, out string code, out string message)
    {
        code = null;
        message = null;
        if (json == null)
        {
            code = NetworkingProperties.ServerErrorServerUnreachable;
            return true;
        }
        JSONObject error = json.GetObject("error");
        if (error == null)
        {
            return false;
        }
        code = error.GetString("code");
        message = error.GetString("message");
        return true;
    }
}
