using UnityEngine;

/// <summary>
/// The glider's wings on the hero: folded while idle, beating while flying.
/// </summary>
public class Wings : MonoBehaviour
{
    public SkeletonAnimation animationTarget;
    public string idleAnimation;
    public string flyAnimation;

    public bool IsFlying { get; protected set; }

    public void Fly()
    {
        IsFlying = true;
        animationTarget.PlayAnimation(flyAnimation, true);
    }

    public void Idle()
    {
        IsFlying = false;
        animationTarget.PlayAnimation(idleAnimation, true);
    }
}
