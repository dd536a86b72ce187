/*
 * Makes boss-hit weapons harmless for a while: for currentAttributes[1] seconds after StartSkill,
 * any CollectableWeapon entering this trigger with type BossHitWeapon gets takeEffect cleared.
 * skillActivating marks that window. A second StartSkill inside the window exits at once, so it
 * neither restarts nor extends the timer.
 */
using UnityEngine;
using System.Collections;

public class CanBeTriggeredChangeCollectabelWeapon : CanBeTriggeredBooster {

    protected bool skillActivating;

    public override void Activate()
    {
        base.Activate();
        skillActivating = false;
    }

    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);
        StartCoroutine(ChangeCollectableWeaponSequence());
    }

    protected IEnumerator ChangeCollectableWeaponSequence()
    {
        if (skillActivating)
            yield break;

        skillActivating = true;

        float timer = 0;

        while(timer < currentAttributes[1])
        {
            timer += Time.deltaTime;

            yield return null;
        }

        skillActivating = false;
    }

    protected void OnTriggerEnter(Collider coll)
    {
        if (!skillActivating)
        {
            return;
        }

        CollectableWeapon col = coll.GetComponent<CollectableWeapon>();

        if (col == null)
        {
            return;
        }

        // Only BossHitWeapon collectables are changed, and any other weapon passes through.
        if(col.ingameCollectables == IngameCollectables.BossHitWeapon)
        {
            col.takeEffect = false;
        }
    }
}
