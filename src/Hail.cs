/// <summary>
/// A hailstone: a snowball that comes down from the sky.
/// </summary>
public class Hail : Snowball
{
}
