using System.Collections;
using UnityEngine;

/// <summary>
/// The light a companion shines instead of throwing: it plays its attack and lets a flyer out where
/// it shines.
/// </summary>
public class SpawneLight : MonoBehaviour
{
    public SkeletonAnimation animationTarget;
    public string attackAnimation;
    public FlyerCollectable flyerPrototype;

    public void AtkLight()
    {
        StartCoroutine(AttackSequence());
    }

    protected IEnumerator AttackSequence()
    {
        animationTarget.PlayAnimation(attackAnimation);
        while (animationTarget != null && animationTarget.IsPlaying(attackAnimation))
        {
            yield return null;
        }
        FlyerCollectable flyer = SceneSingleton<FlyerCollecterSpawner>.Instance.CreateFlyer(flyerPrototype, transform.position);
        flyer.FlyFrom(transform.position);
    }
}
