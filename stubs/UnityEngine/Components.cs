// Stand-in for UnityEngine's rendering, particle and animation components: they hold values only;
// particles and animations run for a placeholder length of simulated time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Always follows the screen size and has no setter, while Unity lets aspect be set.
        /// </summary>
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera tagged "MainCamera", as in Unity.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.LiveObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Draws nothing; in Unity this renders the camera's view into its target.
        /// </summary>
        public void Render() { }

        Vector2 HalfExtent(float depth)
        {
            float halfH = orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfH * aspect, halfH);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 half = HalfExtent(v.z);
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * half.x, (v.y - 0.5f) * 2f * half.y, v.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>From the near plane (0.3) through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float vx = p.x / Screen.width, vy = p.y / Screen.height;
            Vector3 near = ViewportToWorldPoint(new Vector3(vx, vy, 0.3f));
            return new Ray(near, ViewportToWorldPoint(new Vector3(vx, vy, 1.3f)) - near);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();

        /// <summary>A unit box scaled and placed like the transform (there is no mesh).</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public float startSize { get; set; } = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] double startedAt;

        public bool isPlaying { get { return playing && !paused && (loop || Time.timeAsDouble - startedAt < duration); } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (!p.paused || !p.playing) p.startedAt = Time.timeAsDouble;
                p.playing = true;
                p.paused = false;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = p.paused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.paused = p.playing; }

        /// <summary>Fast-forwards the system by t seconds (and plays it paused there, as Unity does).</summary>
        public void Simulate(float t, bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.startedAt = Time.timeAsDouble - t;
                p.playing = p.paused = true;
            }
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
    }

    public class TrackedReference
    {
    }

    public sealed class AnimationState : TrackedReference
    {
        internal bool playing;
        double startedAt;

        public string name { get; internal set; }
        public float length { get; set; } = 1f;
        public float speed { get; set; } = 1f;

        public float time
        {
            get { return playing ? (float)((Time.timeAsDouble - startedAt) * speed) : 0f; }
            set { startedAt = Time.timeAsDouble - value / (speed == 0f ? 1f : speed); }
        }

        public float normalizedTime { get { return time / length; } set { time = value * length; } }
        internal bool running { get { return playing && time < length; } }

        internal void Start()
        {
            playing = true;
            startedAt = Time.timeAsDouble;
        }
    }

    /// <summary>Each clip name gets a state with a placeholder length; a played clip runs once for that length.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s))
                    states[name] = s = new AnimationState { name = name, length = clip != null && clip.name == name && clip.length > 0f ? clip.length : 1f };
                return s;
            }
        }

        public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.running) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.running; }

        public bool Play() { return clip != null && Play(clip.name); }

        /// <summary>
        /// Any name gets a state on demand, so this always returns true, while Unity returns false
        /// when there is no clip of that name.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (AnimationState s in states.Values) s.playing = false;
            this[animation].Start();
            return true;
        }

        public void Stop() { foreach (AnimationState s in states.Values) s.playing = false; }
        public void Stop(string name) { this[name].playing = false; }
        /// <summary>
        /// Does nothing here, since there is no clip data to apply to the object.
        /// </summary>
        public void Sample() { }
    }

    public class Animator : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}
