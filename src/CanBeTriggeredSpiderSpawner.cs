/*
 * Spawns as its base does, then hands currentAttributes[1] to a BossSpider on the result and
 * parents the spider under this spawner, replacing the base's parent. Objects without a BossSpider
 * are returned as the base made them.
 */
using UnityEngine;

public class CanBeTriggeredSpiderSpawner : CanBeTriggeredSpawner
{
	protected override Respawnable CreateRespawnable(Vector3 position)
	{
		Respawnable respawnable = base.CreateRespawnable(position);
		BossSpider bossSpider = respawnable.GetComponent<BossSpider>();
		if (bossSpider != null)
		{
			bossSpider.SetAttribute(currentAttributes[1]);
			bossSpider.transform.parent = transform;
			return bossSpider;
		}
		return respawnable;
	}
}
