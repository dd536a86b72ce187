using System.Collections;
using UnityEngine;

/// <summary>
/// A passing effect: time seconds after it is switched on it goes back to the pool.
/// </summary>
public class DestroyObjectAfterTimeHasPassed : MonoBehaviour
{
    public float time = 1f;

    void OnEnable()
    {
        StartCoroutine(DestroyAfterTime());
    }

    protected IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(time);
        DestroyObjectAfterTimeHasPassed self = this;
        ObjectPool.Return(ref self);
    }
}
