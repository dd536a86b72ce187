using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Pulls the pickups within radius in and takes them away from the hero: from StartSkill (or from
/// being switched on, with attractOnEnable) for time seconds, or until EndSkill when time is 0.
/// </summary>
public class AttractResourcesDefferent : MonoBehaviour
{
    public float radius = 15f;
    public float pullSpeed = 25f;
    public bool attractOnEnable;
    public float time;
    public SkeletonAnimation animationTarget;
    public string endAnimation;

    protected bool attracting;
    protected float elapsed;

    void OnEnable()
    {
        if (attractOnEnable)
        {
            StartSkill();
        }
    }

    public void StartSkill()
    {
        attracting = true;
        elapsed = 0f;
    }

    /// <summary>
    /// Stops pulling; finished is called once the end animation is over.
    /// </summary>
    public void EndSkill(Action finished)
    {
        attracting = false;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(EndSequence(finished));
        }
        else if (finished != null)
        {
            finished();
        }
    }

    protected IEnumerator EndSequence(Action finished)
    {
        if (animationTarget != null && !string.IsNullOrEmpty(endAnimation))
        {
            animationTarget.PlayAnimation(endAnimation);
            while (animationTarget.IsPlaying(endAnimation))
            {
                yield return null;
            }
        }
        if (finished != null)
        {
            finished();
        }
    }

    void Update()
    {
        if (!attracting)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (time > 0f && elapsed >= time)
        {
            attracting = false;
            return;
        }
        float step = pullSpeed * Time.deltaTime;
        foreach (Collectable item in FindObjectsOfType<Collectable>())
        {
            if (item.AlreadyCollected)
            {
                continue;
            }
            Vector3 toHere = transform.position - item.transform.position;
            toHere.z = 0f;
            if (toHere.magnitude > radius)
            {
                continue;
            }
            if (toHere.magnitude <= step)
            {
                item.ForceDespawn();
                continue;
            }
            item.transform.position += toHere.normalized * step;
        }
    }
}
