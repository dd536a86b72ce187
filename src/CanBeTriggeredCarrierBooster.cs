/*
 * Carries the player a set distance with a pooled Carrier. StartSkill is ignored for a dead player
 * and otherwise starts ActivateCarrierBooster. That coroutine waits until the player is neither
 * carried nor reserved, reserves the player and shows a paused card. When the card's callback
 * runs, a carrier is taken from the pool and activated. WaitForCarrierToTravel then deactivates it
 * once the player has moved far enough along x. A zombie player passes allowDead as true to the
 * carrier.
 */
using UnityEngine;
using System.Collections;

public class CanBeTriggeredCarrierBooster : CanBeTriggeredBooster {
    [Header("CanBeTriggeredCarrierBooster")]
    public Carrier carrier;

    protected Carrier currentCarrierInstance;

    protected PlayerCharacter player;

    protected bool extendAlreadyInitialized;

    public override void Activate()
    {
        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        extendAlreadyInitialized = false;
        base.Activate();
    }

    public override void StartSkill(params object[] items)
    {
        if(player.VitalityStatus == BattleEntity.EntityVitalityStatus.Dead) {
            return;
        }

        base.StartSkill(items);
        extendAlreadyInitialized = true;
        SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.Paused = false;
        StartCoroutine(ActivateCarrierBooster(player.VitalityStatus == BattleEntity.EntityVitalityStatus.Zombie));
    }
    protected IEnumerator ActivateCarrierBooster(bool allowDead = false)
    {
        while (player.IsCarringOrReservedForCarring)
        {
            yield return null;
        }

        // The reservation holds the player for this booster while the card is shown, and it is
        // cleared as soon as the carrier is spawned.
        player.IsReservedForCarrying = true;

        SceneSingleton<UI_InGame>.Instance.ShowCardPaused(BoosterId, () =>
        {
            SpawnAndActivateCarrier(allowDead);
        });
    }

    protected void SpawnAndActivateCarrier(bool allowDead)
    {
        SpawnCarrier(player.transform);
        player.IsReservedForCarrying = false;
        currentCarrierInstance.AllowPlayerBeingDead = allowDead;
        currentCarrierInstance.Activate();
        // The travel distance is currentAttributes[0] divided by distanceScale, so 100 with a
        // scale of 10 means 10 units of x movement.
        StartCoroutine(WaitForCarrierToTravel(player, currentAttributes[0] / SceneSingletonRequireExisting<IngameController>.Instance.distanceScale));
    }

    protected void SpawnCarrier(Transform targetTransform)
    {
        currentCarrierInstance = ObjectPool.Get<Carrier>(carrier);
        currentCarrierInstance.gameObject.SetActive(true);
        // The carrier's scale is multiplied component-wise by the target's, so (1,1,1) against a
        // player at (2,2,1) gives (2,2,1).
        currentCarrierInstance.transform.localScale = Vector3.Scale(currentCarrierInstance.transform.localScale, targetTransform.localScale);
    }

    protected IEnumerator WaitForCarrierToTravel(PlayerCharacter cha, float dist)
    {
        while (!currentCarrierInstance.IsBeingActive)
        {
            yield return null;
        }

        // The start x is read only after the carrier reports active, and Abs counts movement in
        // either direction.
        float startingX = cha.transform.position.x;

        while (Mathf.Abs(cha.transform.position.x - startingX) < dist)
        {
            yield return null;
        }

        currentCarrierInstance.Deactivate();
        StartCoroutine(WaitForCarrierToDisappear());
    }

    protected IEnumerator WaitForCarrierToDisappear()
    {
        // Polls each frame while the carrier is still active, then hands it back to the pool by
        // reference.
        while (currentCarrierInstance != null)
        {
            if (currentCarrierInstance.IsBeingActive)
            {
                yield return null;
            } else
            {
                ObjectPool.Return(ref currentCarrierInstance);
            }
        }

    }

}
