/*
 * Flies from an offset beside the hero to him, then holds the hero under it every LateUpdate.
 * Meanwhile it follows the player target's x and moves toward carryHeight. Activate starts
 * PickUpSequence. Deactivate ends the carry, gives the hero his end-of-boost sequence, and then
 * either runs LeaveSequence or hides at once. The carrying flag links the coroutine, LateUpdate
 * and Deactivate, and IsBeingActive stays true until the carrier is hidden.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A flyer that comes in from behind, picks the hero up, carries him along above the player
/// target and lets him go again when deactivated.
/// </summary>
public class Carrier : MonoBehaviour
{
    public Vector3 arrivalOffset = new Vector3(15f, 12f, 0f);
    public Vector3 carryOffset = new Vector3(0f, 2f, 0f);
    public Vector3 leaveDirection = new Vector3(-1f, 1f, 0f);
    public float carryHeight = 8f;
    public float flySpeed = 30f;
    public float leaveTime = 1f;

    public event Action OnPlayerCarried;

    public bool AllowPlayerBeingDead { get; set; }
    public bool IsBeingActive { get; protected set; }

    protected PlayerCharacter player;
    protected bool carrying;

    public void Activate()
    {
        // Restarting cancels a pickup or leave that is still running.
        StopAllCoroutines();
        IsBeingActive = true;
        gameObject.SetActive(true);
        player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        transform.position = player.transform.position + arrivalOffset;
        StartCoroutine(PickUpSequence());
    }

    protected IEnumerator PickUpSequence()
    {
        Vector3 toPlayer = player.transform.position + carryOffset - transform.position;
        // Each frame moves flySpeed times delta toward the moving hero, then snaps onto him once
        // the gap fits in one step. With the default offsets the gap starts at (-15, -10, 0),
        // about 18 units. At 30 units per second and 60 fps that is 0.5 per frame, so about 37
        // frames if the hero stands still.
        while (toPlayer.magnitude > flySpeed * Time.deltaTime)
        {
            transform.position += toPlayer.normalized * (flySpeed * Time.deltaTime);
            yield return null;
            toPlayer = player.transform.position + carryOffset - transform.position;
        }
        transform.position += toPlayer;
        // The hero's life is checked only on arrival; a dead hero is not picked up unless
        // AllowPlayerBeingDead is set.
        if (!AllowPlayerBeingDead && player.VitalityStatus != BattleEntity.EntityVitalityStatus.Alive)
        {
            Deactivate();
            yield break;
        }
        carrying = true;
        player.MakeCharacterCarried(true);
        if (OnPlayerCarried != null)
        {
            OnPlayerCarried();
        }
    }

    protected virtual void LateUpdate()
    {
        if (!carrying)
        {
            return;
        }
        Vector3 target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.GetTargetPosition();
        Vector3 pos = transform.position;
        pos.x = target.x;
        // Height changes at a quarter of flySpeed, which is 7.5 units per second at the default
        // 30.
        pos.y = Mathf.MoveTowards(pos.y, carryHeight, flySpeed * 0.25f * Time.deltaTime);
        transform.position = pos;
        // The hero is placed after the carrier, in LateUpdate, which overrides his own movement
        // for that frame.
        player.transform.position = pos - carryOffset;
    }

    /// <summary>
    /// Lets the hero go; the carrier flies off first unless immediate. A hero who died while carried
    /// finishes dying.
    /// </summary>
    public void Deactivate(bool immediate = false)
    {
        StopAllCoroutines();
        // Only a carry in progress gives the hero back. Deactivating during the pickup skips
        // MakeCharacterCarried(false) and the end-boost sequence.
        if (carrying)
        {
            carrying = false;
            player.MakeCharacterCarried(false);
            player.DoEndBoostSequence(player.endBoostFromCarrier);
        }
        // An inactive object cannot start coroutines, so it is switched off directly.
        if (immediate || !gameObject.activeInHierarchy)
        {
            IsBeingActive = false;
            gameObject.SetActive(false);
            return;
        }
        StartCoroutine(LeaveSequence());
    }

    protected IEnumerator LeaveSequence()
    {
        for (float t = 0f; t < leaveTime; t += Time.deltaTime)
        {
            transform.position += leaveDirection.normalized * (flySpeed * Time.deltaTime);
            yield return null;
        }
        IsBeingActive = false;
        gameObject.SetActive(false);
    }
}
