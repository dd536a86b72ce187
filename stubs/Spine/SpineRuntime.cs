// Stand-in for the Spine runtime (namespace Spine, Spine.Unity) types the game uses and src/Spine does not define.
// Skeletons are placeholders: every animation exists (1 s unless SkeletonDataAsset names another length),
// every bone sits at the origin, and an animation fires only the events its placeholder entry names.
using System.Collections.Generic;

namespace Spine
{
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

    public class EventData
    {
        public string name;

        public EventData(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }

    public class Event
    {
        internal readonly float time;

        public Event(float time, EventData data)
        {
            this.time = time;
            Data = data;
        }

        public EventData Data { get; private set; }
        public string String { get; set; }
    }

    public class Animation
    {
        internal readonly Event[] events;

        public Animation(string name, float duration, Event[] events)
        {
            Name = name;
            Duration = duration;
            this.events = events;
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
    }

    public class TrackEntry
    {
        internal readonly bool loop;
        internal float time;
        internal float lastTime = -1f;
        public float mixDuration;
        public TrackEntry previous;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            this.loop = loop;
        }

        public Animation Animation { get; private set; }
        public float TimeScale { get; set; } = 1f;

        public override string ToString()
        {
            return Animation.Name;
        }
    }

    /// <summary>Spine 2.x track rules: a non-looping entry is cleared once it has passed its end.</summary>
    public class AnimationState
    {
        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>
        /// This is the only event here; Spine's AnimationState also has Start, End and Complete
        /// events, which this stub lacks, so a cleared or finished track gives no notice.
        /// </summary>
        public event EventDelegate Event;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count)
            {
                tracks[trackIndex] = null;
            }
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(animation, loop);
            TrackEntry current = tracks[trackIndex];
            if (current != null)
            {
                current.previous = null;
                // Previous is kept but never blended, and mixDuration is never read, so there is
                // no crossfade, unlike Spine.
                entry.previous = current;
            }
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry SetAnimationOnRandomFrame(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = SetAnimation(trackIndex, animation, loop);
            entry.time = entry.lastTime = UnityEngine.Random.Range(0f, animation.Duration);
            return entry;
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float duration = entry.Animation.Duration;
                if (!entry.loop && entry.lastTime >= duration)
                {
                    tracks[i] = null;
                    continue;
                }
                float last = entry.lastTime;
                entry.time += delta * entry.TimeScale;
                entry.lastTime = entry.time;
                // Events fire during Update here; Spine collects and fires them in Apply, which
                // this stub does not have.
                FireEvents(i, entry, last, entry.time, duration);
            }
        }

        /// <summary>Events whose time falls in (last, time], on every loop pass the step covers.</summary>
        void FireEvents(int trackIndex, TrackEntry entry, float last, float time, float duration)
        {
            float loopStart = entry.loop && duration > 0f ? UnityEngine.Mathf.Floor(UnityEngine.Mathf.Max(last, 0f) / duration) * duration : 0f;
            for (; loopStart <= time; loopStart += duration)
            {
                foreach (Spine.Event e in entry.Animation.events)
                {
                    float at = loopStart + e.time;
                    if (at > last && at <= time && Event != null && tracks[trackIndex] == entry)
                    {
                        Event(this, trackIndex, e);
                    }
                }
                if (!entry.loop || duration <= 0f)
                {
                    break;
                }
            }
        }
    }

    public class SkeletonData
    {
        readonly SkeletonDataAsset.AnimationPlaceholder[] placeholders;
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public SkeletonData(SkeletonDataAsset.AnimationPlaceholder[] placeholders)
        {
            this.placeholders = placeholders ?? new SkeletonDataAsset.AnimationPlaceholder[0];
        }

        public Animation FindAnimation(string animationName)
        {
            Animation animation;
            if (animations.TryGetValue(animationName, out animation))
            {
                return animation;
            }
            // An unknown name still gets a new animation here; Spine's FindAnimation returns null
            // instead.
            SkeletonDataAsset.AnimationPlaceholder p = System.Array.Find(placeholders, x => x.name == animationName);
            List<Event> events = new List<Event>();
            if (p != null && p.events != null)
            {
                foreach (SkeletonDataAsset.EventPlaceholder e in p.events)
                {
                    events.Add(new Event(e.time, new EventData(e.name)) { String = e.stringValue });
                }
            }
            animation = new Animation(animationName, p != null ? p.duration : 1f, events.ToArray());
            animations[animationName] = animation;
            return animation;
        }
    }

    public class Bone
    {
        public float WorldX { get; private set; }
        public float WorldY { get; private set; }
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        public Skin skin;

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; private set; }

        public Bone FindBone(string boneName)
        {
            Bone bone;
            // Spine's FindBone returns null for an unknown name; here a new bone is made and kept
            // for later calls.
            if (!bones.TryGetValue(boneName, out bone))
            {
                bones[boneName] = bone = new Bone();
            }
            return bone;
        }

        public void SetSkin(string skinName)
        {
            // Spine's SetSkin(string) throws when the data has no skin of that name; here any name
            // gives a new Skin.
            skin = new Skin(skinName);
        }
    }

    public class Slot
    {
    }

    public class AtlasPage
    {
    }

    public class ExposedList<T>
    {
    }

    public abstract class Attachment
    {
        protected Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class RegionAttachment : Attachment
    {
        public RegionAttachment(string name) : base(name)
        {
        }
    }

    public class MeshAttachment : Attachment
    {
        public MeshAttachment(string name) : base(name)
        {
        }
    }

    public class WeightedMeshAttachment : Attachment
    {
        public WeightedMeshAttachment(string name) : base(name)
        {
        }
    }

    public class BoundingBoxAttachment : Attachment
    {
        public BoundingBoxAttachment(string name) : base(name)
        {
        }
    }
}

namespace Spine.Unity
{
    public class SubmeshedMesh
    {
    }

    public class SubmeshedMeshInstructions
    {
    }
}
