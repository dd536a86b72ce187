/// <summary>
/// Spawn intervals, in seconds, of the berries a companion drops, for the booster named ID.
/// </summary>
[System.Serializable]
public class MagicBerryTime
{
	public string ID;
	public float 初始间隔;
	public float 最小间隔;
	public float 最大间隔;
}
