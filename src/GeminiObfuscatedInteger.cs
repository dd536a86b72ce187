/// <summary>
/// An int held as its difference from a random offset, so the plain number is never in memory.
/// Made from an int implicitly and read back with an explicit cast.
/// </summary>
public class GeminiObfuscatedInteger
{
	private static readonly System.Random offsets = new System.Random();

	private readonly int offset;
	private readonly int shifted;

	private GeminiObfuscatedInteger(int value)
	{
		offset = offsets.Next();
		shifted = unchecked(value - offset);
	}

	public static implicit operator GeminiObfuscatedInteger(int value)
	{
		return new GeminiObfuscatedInteger(value);
	}

	public static explicit operator int(GeminiObfuscatedInteger o)
	{
		return unchecked(o.shifted + o.offset);
	}
}
