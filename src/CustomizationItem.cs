using System.Collections.Generic;
using Spine;

/// <summary>
/// A customization ready to dress a hero: its category and the attachment it puts in each slot.
/// </summary>
public class CustomizationItem
{
	public customizationCategory category;

	private readonly Dictionary<string, Attachment> parts = new Dictionary<string, Attachment>();

	public void AddPart(string slotPath, Attachment attachment)
	{
		parts[slotPath] = attachment;
	}

	public bool isEmpty()
	{
		return parts.Count == 0;
	}
}
