/*
 * Treats the ResourceTypeGroup as a bit mask: any bit shared with the type counts as membership.
 */
using UnityEngine;

public static class ResourceTypeUtil
{
	public static bool IsResourceTypeOfGroup(ResourceType type, ResourceTypeGroup group)
	{
		return ((((int)group) & ((int)type)) != 0);
	}
}
