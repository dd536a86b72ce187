using System.Collections;
using UnityEngine;

/// <summary>
/// A pickup in the level. The hero collects it on touch while it is enabled; a collected pickup
/// leaves the level and goes back to the pool.
/// </summary>
public abstract class Collectable : Respawnable
{
    public enum CollectType
    {
        normal,
        diamond,
        deBuff
    }

    [Header("Collectable")]
    public CollectType collectType;
    /// <summary>
    /// The share of the boss's health that a weapon pickup takes off.
    /// </summary>
    public float damagePer = 0.05f;
    [FMODUnity.EventRef]
    public string collectAudio;
    public float tornadeOutSpeed = 30f;
    public float tornadeOutTime = 1f;

    public bool AlreadyCollected { get; protected set; }
    public bool CollectableEnabled { get; set; } = true;

    public override void Respawn()
    {
        base.Respawn();
        AlreadyCollected = false;
        CollectableEnabled = true;
    }

    public void Collect(PlayerCharacter player)
    {
        if (AlreadyCollected || !CollectableEnabled)
        {
            return;
        }
        AlreadyCollected = true;
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(collectAudio);
        Collected(player);
        ForceDespawn();
    }

    protected abstract void Collected(PlayerCharacter player);

    /// <summary>
    /// A tornado flings the pickup up and away; it is lost.
    /// </summary>
    public void TornadeOut(Transform tornado)
    {
        AlreadyCollected = true;
        CollectableEnabled = false;
        StartCoroutine(TornadeOutSequence(tornado));
    }

    protected IEnumerator TornadeOutSequence(Transform tornado)
    {
        Vector3 away = transform.position - tornado.position;
        away.z = 0f;
        Vector3 direction = (away.normalized + Vector3.up).normalized;
        for (float t = 0f; t < tornadeOutTime; t += Time.deltaTime)
        {
            transform.position += direction * (tornadeOutSpeed * Time.deltaTime);
            yield return null;
        }
        ForceDespawn();
    }

    public override void ForceDespawn()
    {
        base.ForceDespawn();
        Collectable self = this;
        ObjectPool.Return(ref self);
    }
}
