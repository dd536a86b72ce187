/*
 * Spawner that adds an inspector list of heights; nothing in this class reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanBeTriggeredSpawnerSettleHeight : CanBeTriggeredSpawner
{
	[Header("CanBeTriggeredSpawnerSettleHeight")]
	public List<float> settleHeight = new List<float>();

}
