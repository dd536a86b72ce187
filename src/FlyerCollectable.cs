/*
 * FlyFrom places the pickup and restarts its homing coroutine. Each frame the coroutine chases the
 * hero's current position plus targetOffset at flySpeed and collects once the pickup is within one
 * step. It despawns if the hero is dead and ends once AlreadyCollected is set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A pickup that flies from where it comes out to the hero and is collected when it reaches him.
/// </summary>
public class FlyerCollectable : CollectableResource
{
    [Header("FlyerCollectable")]
    public float flySpeed = 40f;
    public Vector3 targetOffset = new Vector3(0f, 1f, 0f);

    public void FlyFrom(Vector3 position)
    {
        transform.position = position;
        StopAllCoroutines();
        StartCoroutine(FlyToPlayer());
    }

    protected IEnumerator FlyToPlayer()
    {
        PlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        while (!AlreadyCollected)
        {
            if (player.VitalityStatus == BattleEntity.EntityVitalityStatus.Dead)
            {
                ForceDespawn();
                yield break;
            }
            Vector3 toPlayer = player.transform.position + targetOffset - transform.position;
            // The distance ignores z, and the pickup moves only in x and y, so a depth gap is
            // never closed.
            toPlayer.z = 0f;
            float step = flySpeed * Time.deltaTime;
            // At 40 units per second and 60 fps a step is about 0.67, so the pickup is collected
            // within that distance.
            if (toPlayer.magnitude <= step)
            {
                Collect(player);
                yield break;
            }
            transform.position += toPlayer.normalized * step;
            yield return null;
        }
    }
}
