namespace Weldarix.Analytics.Interface
{
    /// <summary>
    /// The money paid in a business event.
    /// </summary>
    public class Money
    {
    }
}
