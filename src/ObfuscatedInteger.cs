/// <summary>
/// An int kept in memory XOR-ed with a per-value random key, so that memory scanners do not find
/// the plain number. Reads and writes like an int; default reads as 0.
/// </summary>
public struct ObfuscatedInteger
{
	private static readonly System.Random keys = new System.Random();

	private int key;
	private int masked;

	public static implicit operator int(ObfuscatedInteger o)
	{
		return o.masked ^ o.key;
	}

	public static implicit operator ObfuscatedInteger(int value)
	{
		var o = new ObfuscatedInteger();
		o.key = keys.Next();
		o.masked = value ^ o.key;
		return o;
	}
}
