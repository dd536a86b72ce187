using System.Collections;
using UnityEngine;

/// <summary>
/// Plays its animation once when the hero enters its trigger, then goes back to the idle loop.
/// </summary>
public class PlayAnimationOnTriggerEnter : MonoBehaviour
{
    public SkeletonAnimation animationTarget;
    public string animationName;
    public string idleAnimation;

    void OnTriggerEnter(Collider coll)
    {
        if (coll.GetComponentInParent<PlayerCharacter>() == null)
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(PlayOnce());
    }

    protected IEnumerator PlayOnce()
    {
        animationTarget.PlayAnimation(animationName);
        while (animationTarget.IsPlaying(animationName))
        {
            yield return null;
        }
        animationTarget.PlayAnimation(idleAnimation, true);
    }
}
