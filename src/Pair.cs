/// <summary>
/// Creates a Pair without spelling out its type arguments.
/// </summary>
public static class Pair
{
	public static Pair<T1, T2> Of<T1, T2>(T1 first, T2 second)
	{
		return new Pair<T1, T2>(first, second);
	}
}

public class Pair<T1, T2>
{
	public T1 First { get; private set; }
	public T2 Second { get; private set; }

	public Pair(T1 first, T2 second)
	{
		First = first;
		Second = second;
	}
}
