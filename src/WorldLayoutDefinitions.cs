using UnityEngine;

/// <summary>
/// The level table ("worldLayouts"): the sections the world generator lays, in turn, for a world
/// type, region, difficulty and sub-level.
/// </summary>
public class WorldLayoutDefinitions : ScriptableObject
{
	/// <summary>
	/// A region, difficulty or sub-level of -1 fits any.
	/// </summary>
	[System.Serializable]
	public class WorldLayout
	{
		public WorldType world;
		public int region = -1;
		public int difficulty = -1;
		public int sub = -1;
		public WorldGenerator.Section[] sections;
	}

	public WorldLayout[] layouts;

	/// <summary>
	/// The first row that fits; null when none does.
	/// </summary>
	public WorldLayout GetLayout(WorldType world, int region, int difficulty, int sub)
	{
		foreach (WorldLayout layout in layouts)
		{
			if (layout.world == world && (layout.region < 0 || layout.region == region)
				&& (layout.difficulty < 0 || layout.difficulty == difficulty) && (layout.sub < 0 || layout.sub == sub))
			{
				return layout;
			}
		}
		return null;
	}
}
