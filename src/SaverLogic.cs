using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Rescues the hero: it flies to him and takes hold (GoToRescue), carries him along with the
/// player target until there is ground under him (RescuePlayer), then sets him down there and goes
/// back to its place (LetGoOfPlayer).
/// </summary>
public class SaverLogic : MonoBehaviour
{
    public enum RescueState
    {
        Idle,
        OnRescue
    }

    public float flySpeed = 40f;
    public Vector3 holdOffset = new Vector3(0f, 2f, 0f);
    /// <summary>
    /// Height above the ground at which the hero is let go.
    /// </summary>
    public float releaseHeight = 2f;
    /// <summary>
    /// Lowest height while no ground is found under the hero.
    /// </summary>
    public float carryHeight = 8f;

    public RescueState CurrentState { get; protected set; }

    protected PlayerCharacter player;
    protected bool carrying;
    protected Vector3 restLocalPosition;

    public IEnumerator GoToRescue(PlayerCharacter player)
    {
        CurrentState = RescueState.OnRescue;
        this.player = player;
        restLocalPosition = transform.localPosition;
        player.IsReservedForCarrying = true;
        player.ForceUnmount();
        player.MakeCharacterCarried(true);
        yield return StartCoroutine(FlyTo(() => player.transform.position + holdOffset, 0.1f));
        carrying = true;
    }

    public IEnumerator RescuePlayer()
    {
        carrying = true;
        PlayerTarget target = SceneSingletonRequireExisting<IngameController>.Instance.playerTarget;
        while (true)
        {
            Vector3 aim = target.GetTargetPosition();
            aim.z = transform.position.z;
            RaycastHit hit;
            bool ground = Physics.Raycast(new Vector3(aim.x, transform.position.y + 40f, aim.z), Vector3.down, out hit, 80f, 1 << LayerMask.NameToLayer("GroundLayer"));
            aim.y = ground ? hit.point.y + releaseHeight + holdOffset.y : Mathf.Max(transform.position.y, carryHeight);
            if (ground && Step(aim, 0.1f))
            {
                yield break;
            }
            yield return null;
        }
    }

    public IEnumerator LetGoOfPlayer()
    {
        carrying = false;
        player.MakeCharacterCarried(false);
        player.IsReservedForCarrying = false;
        player = null;
        yield return null;
        transform.localPosition = restLocalPosition;
        CurrentState = RescueState.Idle;
    }

    protected IEnumerator FlyTo(Func<Vector3> aim, float closeEnough)
    {
        while (!Step(aim(), closeEnough))
        {
            yield return null;
        }
    }

    /// <summary>
    /// One frame's flight toward aim; true once there.
    /// </summary>
    protected bool Step(Vector3 aim, float closeEnough)
    {
        Vector3 toAim = aim - transform.position;
        float step = flySpeed * Time.deltaTime;
        transform.position = toAim.magnitude <= step ? aim : transform.position + toAim.normalized * step;
        return (aim - transform.position).magnitude <= closeEnough;
    }

    void LateUpdate()
    {
        if (carrying && player != null)
        {
            player.transform.position = transform.position - holdOffset;
        }
    }
}
