using System.Collections;
using UnityEngine;

/// <summary>
/// A power-up on the hero: switched on, it lasts duration plus the level's PowerupDurationExtra
/// seconds and then switches itself off.
/// </summary>
public class Powerup : MonoBehaviour
{
    public float duration = 8f;

    protected virtual void OnEnable()
    {
        SceneSingleton<PowerupController>.Instance.PowerupActivated(this);
        StartCoroutine(RunOut());
    }

    protected IEnumerator RunOut()
    {
        yield return new WaitForSeconds(duration + SceneSingletonRequireExisting<IngameController>.Instance.PowerupDurationExtra);
        gameObject.SetActive(false);
    }

    protected virtual void OnDisable()
    {
        if (SceneSingleton<PowerupController>.DoesInstanceExist)
        {
            SceneSingleton<PowerupController>.Instance.PowerupDeactivated(this);
        }
    }
}
