/*
 * Moves the base spawn position up by a random amount between minRespawnY and maxRespawnY; for
 * example, base y 0 with the defaults gives a y from 4 to 8.
 */
using UnityEngine;

public class CanBeTriggeredSpawnerRandomHeight : CanBeTriggeredSpawner
{
	[Header("CanBeTriggeredSpawnerRandomHeight")]
	public float maxRespawnY = 8f;

	public float minRespawnY = 4f;

	protected override bool GetRespawnPosition(out Vector3 pos)
	{
		bool found = base.GetRespawnPosition(out pos);
		// The offset is applied even when no position was found; the found flag passes through
		// unchanged.
		pos.y += Random.Range(minRespawnY, maxRespawnY);
		return found;
	}
}
