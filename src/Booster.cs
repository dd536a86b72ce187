using System;
using UnityEngine;

/// <summary>
/// A card's effect in the level, attached to the hero or the boss. It takes its four attributes on
/// WakeUp, runs from Activate to Deactivate, and starts its skill whenever its trigger fires.
/// </summary>
public class Booster : MonoBehaviour
{
    [Header("Booster")]
    public string BoosterId;
    /// <summary>
    /// The four attribute values; what each means depends on the booster.
    /// </summary>
    public float[] attributes = new float[4];
    public SkillTrigger trigger;
    /// <summary>
    /// Objects on the hero that show while the booster runs.
    /// </summary>
    public GameObject[] customizations;
    [FMODUnity.EventRef]
    public string skillAudio;

    public float[] currentAttributes { get; protected set; }
    public bool isActive { get; protected set; }
    public bool isPaused { get; protected set; }

    protected GameObject attachedNode;
    protected int pauseCount;

    public virtual void SetAttributes(float primary, float secondary, float tertiary, float quaternary)
    {
        currentAttributes = new float[] { primary, secondary, tertiary, quaternary };
    }

    /// <summary>
    /// Sits the booster on the node it works for, unless it already has a place.
    /// </summary>
    public virtual void WakeUp(GameObject attachedNode)
    {
        this.attachedNode = attachedNode;
        if (transform.parent == null)
        {
            transform.parent = attachedNode.transform;
            transform.localPosition = Vector3.zero;
        }
        float[] values = new float[4];
        Array.Copy(attributes, values, Mathf.Min(attributes.Length, values.Length));
        SetAttributes(values[0], values[1], values[2], values[3]);
        if (trigger == null)
        {
            trigger = GetComponentInChildren<SkillTrigger>(true);
        }
        PlayerCharacter player = attachedNode.GetComponent<PlayerCharacter>();
        if (player != null && customizations != null && customizations.Length > 0 && !player.customizationBoosters.Contains(this))
        {
            player.customizationBoosters.Add(this);
        }
    }

    public virtual void Activate()
    {
        gameObject.SetActive(true);
        isActive = true;
        isPaused = false;
        pauseCount = 0;
        tryActiveCustomizations();
        if (trigger != null)
        {
            trigger.StartSkillListener -= StartSkill;
            trigger.StartSkillListener += StartSkill;
            trigger.StartCaculateTriggerCondition();
        }
    }

    public virtual void StartSkill(params object[] items)
    {
        SoundManager<GameSoundManager>.instance.PlaySoundOnce(skillAudio);
    }

    public virtual void Deactivate()
    {
        isActive = false;
        if (trigger != null)
        {
            trigger.StartSkillListener -= StartSkill;
            trigger.PauseCaculateTriggerCondition();
        }
        tryActiveCustomizations();
        gameObject.SetActive(false);
    }

    public virtual void PauseBooster()
    {
        pauseCount++;
        if (isPaused)
        {
            return;
        }
        isPaused = true;
        if (trigger != null)
        {
            trigger.PauseCaculateTriggerCondition();
        }
        tryActiveCustomizations();
    }

    /// <summary>
    /// Each pause needs its resume; a forced resume ends all of them at once.
    /// </summary>
    public virtual void ResumeBooster(bool isForce = false)
    {
        pauseCount = isForce ? 0 : Mathf.Max(0, pauseCount - 1);
        if (pauseCount > 0 || !isPaused)
        {
            return;
        }
        isPaused = false;
        if (trigger != null)
        {
            trigger.ResumeCaculateTriggerCondition(true);
        }
        tryActiveCustomizations();
    }

    /// <summary>
    /// Shows the customizations while the booster runs unpaused and hides them otherwise.
    /// </summary>
    public void tryActiveCustomizations()
    {
        if (customizations == null)
        {
            return;
        }
        foreach (GameObject customization in customizations)
        {
            if (customization != null)
            {
                customization.SetActive(isActive && !isPaused);
            }
        }
    }

    protected void CharacterDied(BattleEntity ent, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        Deactivate();
    }

    /// <summary>
    /// Lets a follower loose in the level beside its target.
    /// </summary>
    protected static void PlaceFollower(FollowTarget follower, Transform target)
    {
        follower.transform.parent = SceneSingletonRequireExisting<IngameController>.Instance.transform;
        follower.followTarget = target;
        follower.transform.position = target.position + follower.offset;
        follower.Disabled = false;
        follower.gameObject.SetActive(true);
    }
}
