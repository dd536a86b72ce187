/// <summary>
/// One entry of a weighted drop list: the amount dropped and its chance relative to the others.
/// </summary>
[System.Serializable]
public class AmountAndWeight
{
	public int amount;
	public int weight;
}
