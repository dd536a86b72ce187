/// <summary>
/// Settlement period of an endless rank; the names are the server's and the table's strings.
/// </summary>
public enum EndlessRankType {
    daily,
    weekly,
    monthly,
}
