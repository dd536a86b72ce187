// Stand-in for spine-unity's components (global namespace, as the game's files use them without Spine.Unity):
// SkeletonAnimation advances its AnimationState by Time.deltaTime in Update, SkeletonGraphic likewise; nothing is drawn.
using System;
using Spine;
using UnityEngine;
using UnityEngine.UI;

public class SkeletonDataAsset : ScriptableObject
{
    [Serializable]
    public class EventPlaceholder
    {
        public string name;
        public string stringValue;
        public float time;
    }

    /// <summary>An animation of the placeholder skeleton: its length and the events it fires.</summary>
    [Serializable]
    public class AnimationPlaceholder
    {
        public string name;
        public float duration = 1f;
        public EventPlaceholder[] events;
    }

    public AnimationPlaceholder[] animations;

    internal static SkeletonData GetSkeletonData(SkeletonDataAsset asset)
    {
        return new SkeletonData(asset != null ? asset.animations : null);
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    [NonSerialized] public Spine.AnimationState state;
    [NonSerialized] Skeleton skeleton;

    void Awake()
    {
        skeleton = new Skeleton(SkeletonDataAsset.GetSkeletonData(skeletonDataAsset));
        state = new Spine.AnimationState(skeleton.Data);
    }

    void Update()
    {
        // Only the AnimationState advances here; spine-unity's SkeletonAnimation also applies the
        // state to its skeleton on each update, which this stub does not do.
        state.Update(Time.deltaTime);
    }

    public Spine.Animation GetClip(string animationName)
    {
        return skeleton.Data.FindAnimation(animationName);
    }

    public bool IsPlaying(string animationName)
    {
        TrackEntry current = state.GetCurrent(0);
        return current != null && current.Animation.Name == animationName;
    }

    public void Stop()
    {
        state.ClearTracks();
    }

    public void Stop(string animationName)
    {
        if (IsPlaying(animationName))
        {
            state.ClearTrack(0);
        }
    }
}

public class SkeletonGraphic : MaskableGraphic
{
    public SkeletonDataAsset skeletonDataAsset;
    [NonSerialized] Spine.AnimationState state;
    [NonSerialized] Skeleton skeleton;

    /// <summary>Null until Awake, as in spine-unity.</summary>
    public Spine.AnimationState AnimationState
    {
        get { return state; }
    }

    public Skeleton Skeleton
    {
        get { return skeleton; }
    }

    public SkeletonData SkeletonData
    {
        get { return skeleton != null ? skeleton.Data : null; }
    }

    void Awake()
    {
        skeleton = new Skeleton(SkeletonDataAsset.GetSkeletonData(skeletonDataAsset));
        state = new Spine.AnimationState(skeleton.Data);
    }

    public virtual void Update()
    {
        Update(Time.deltaTime);
    }

    public virtual void Update(float deltaTime)
    {
        if (state != null)
        {
            // As in SkeletonAnimation, only the state advances; spine-unity also applies it to the
            // skeleton and updates world transforms here.
            state.Update(deltaTime);
        }
    }
}

public class SpineAttachment : Attribute
{
    /// <summary>The placeholder skeleton has every attachment it is asked for.</summary>
    public static Attachment GetAttachment(string skinName, string slotName, string attachmentName, SkeletonDataAsset skeletonDataAsset)
    {
        return new RegionAttachment(attachmentName);
    }
}
