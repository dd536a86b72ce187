/// <summary>
/// Shared networking constants: the server base address, string identifiers for server error
/// conditions, and a service protocol version string.
/// </summary>
public static class NetworkingProperties {

    // URLS

    public const string SERVER_URL = "http://game-server.example:8082/weldarix2/";

    // OTHER
    public const string ServerErrorServerUnreachable = "unreachable";
    /// <summary>
    /// Each error identifier is a distinct short string, so a reply can be matched to exactly one
    /// condition.
    /// </summary>
    public const string ServerErrorForceUpdate = "version";
    public const string ServerErrorMaintenance = "maintenance";
    public const string ServerErrorNoSdkAuthentication = "sdkVerifyFailed";
    public const string ServerErrorPvpUnavailable = "pvpUnavailable";
    public const string ServerErrorInvalidSessionToken = "sessionTokenInvalid";

    public const  string SERVICE_PROTOCOL_VERSION = "Test";

}
