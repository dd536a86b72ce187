using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The customization table ("customizationItems"): each item names the skeleton its attachments
/// come from and the hero part each attachment dresses; the slot paths place a part on the hero.
/// </summary>
public class CustomizationItemDefinitions : ScriptableObject
{
	[System.Serializable]
	public class AttachmentPart
	{
		public string part;
		public string skin;
		public string slot;
		public string name;
	}

	[System.Serializable]
	public class Definition
	{
		public string prefabID;
		public customizationCategory category;
		public string sourceSkeletonName;
		public AttachmentPart[] attachmentParts;
	}

	[System.Serializable]
	public class SlotPath
	{
		public string part;
		public string path;
	}

	public Definition[] items;
	public SlotPath[] slotPaths;

	private static CustomizationItemDefinitions table;

	private static CustomizationItemDefinitions Table
	{
		get
		{
			if (table == null)
			{
				table = ConfigurationLoader.Load<CustomizationItemDefinitions>("customizationItems");
			}
			return table;
		}
	}

	public static IEnumerable<Definition> customizationItemDefinitions
	{
		get { return Table.items; }
	}

	/// <summary>
	/// Null for a part the hero has no slot for.
	/// </summary>
	public static string GetCustomizationSlotPath(string part)
	{
		foreach (SlotPath slotPath in Table.slotPaths)
		{
			if (slotPath.part == part)
			{
				return slotPath.path;
			}
		}
		return null;
	}
}
