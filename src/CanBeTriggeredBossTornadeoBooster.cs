/*
 * Runs a boss tornado that grows from near zero to activateScale, stays for currentAttributes[1]
 * seconds, then shrinks and hides. StartSkill starts RespawnTornado. That coroutine sets
 * isStorming, starts a camera shake and shows tornadoObj. The shake enumerator keeps yielding only
 * while isStorming stays true. EndSkill runs when the timer runs out or when it is called from
 * outside, and DespawnTornado clears isStorming, which stops both the hold loop and the shake.
 * While storming, colliding collectables that are not yet collected and are not debuffs are sent
 * through TornadeOut.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CanBeTriggeredBossTornadeoBooster : CanBeTriggeredBooster
{
    [Header("BossTornadoBooster")]
    public GameObject tornadoObj;

    protected bool isStorming;

    protected float stormingTime;

    protected float stormingTimer;

    public float activateScale = 20;

    public float scaleToActivationTime = 1;

    public float offsetYFromBoss = -3;
    public float tornadoCameraShakeSpeed = 2;
    public float tornadoCameraShakeStrength = 2;

    public override void Activate()
    {
        base.Activate();
        // Resetting here leaves the tornado hidden at zero scale with a fresh timer until
        // StartSkill runs.
        stormingTimer = 0;
        isStorming = false;
        transform.localScale = Vector3.zero;
        tornadoObj.SetActive(false);
    }

    public override void StartSkill(params object[] items)
    {
        base.StartSkill(items);
        StartCoroutine(RespawnTornado());
    }

    protected IEnumerator RespawnTornado()
    {
        isStorming = true;
        SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.shakeController.Shake(TornadoCameraShake());
        tornadoObj.SetActive(true);
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        // The rate argument is the reciprocal of scaleToActivationTime, so a value of 0.5 passes
        // 2.
        yield return StartCoroutine(UtilityFunctions.ScaleTo(transform, transform.localScale, new Vector3(activateScale, activateScale, activateScale), 1.0f / scaleToActivationTime));

        // If EndSkill runs elsewhere, isStorming is already false, so the loop exits early and the
        // check below skips a second EndSkill.
        while (isStorming && stormingTimer < currentAttributes[1]) {
            stormingTimer += Time.deltaTime;

            yield return null;
        }

        if (isStorming)
        {
            EndSkill();
        }
    }

    public override void EndSkill()
    {
        base.EndSkill();
        stormingTimer = 0;
        StartCoroutine(DespawnTornado());
    }

    protected IEnumerator DespawnTornado()
    {
        isStorming = false;

        // Shrinking always starts from the full activateScale, not the current scale, so ending
        // during the grow-in jumps to full size first.
        yield return StartCoroutine(UtilityFunctions.ScaleTo(transform, new Vector3(activateScale, activateScale, activateScale),new Vector3(0.01f, 0.01f, 0.01f), 1.0f / scaleToActivationTime));
        tornadoObj.SetActive(false);
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    protected void FixedUpdate()
    {
        Vector3 camPos = SceneSingletonRequireExisting<IngameController>.Instance.mainCameraController.transform.position;
        // Each physics step puts the tornado at the camera's x and offsetYFromBoss below the boss
        // boosters' y, keeping its own z.
        transform.position = new Vector3(camPos.x, SceneSingletonRequireExisting<IngameController>.Instance.bossBoosters.transform.position.y + offsetYFromBoss, transform.position.z);
    }

    protected void OnTriggerEnter(Collider coll)
    {
        if (!isStorming)
        {
            return;
        }

        Collectable item = coll.GetComponent<Collectable>();

        // Missing components, already collected items and deBuff collectables are left untouched.
        if(item == null || item.AlreadyCollected || item.collectType == Collectable.CollectType.deBuff)
        {
            return;
        }

        item.TornadeOut(transform);
    }
    IEnumerator<CameraShakeController.CameraEffectTransform> TornadoCameraShake()
    {
        float current = 0;
        CameraShakeController.CameraEffectTransform res = new CameraShakeController.CameraEffectTransform
        {
            position = Vector3.zero,
        };

        while (isStorming)
        {
            current += tornadoCameraShakeSpeed * Time.deltaTime;
            // current grows by tornadoCameraShakeSpeed per second, and Mirror(current, 1) times
            // tornadoCameraShakeStrength becomes a roll angle about Vector3.forward. The same res
            // object is yielded each frame with only its rotation changed.
            float angle = UtilityFunctions.Mirror(current, 1) * tornadoCameraShakeStrength;
            res.quat = Quaternion.AngleAxis(angle, Vector3.forward);

            yield return res;
        }
    }
}
