// Stand-in for FMOD Studio (FMOD.Studio, FMODUnity): plays nothing; logs the event path it was asked to play.
using System;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public class EventInstance
    {
        readonly string path;

        internal EventInstance(string path)
        {
            this.path = path;
        }

        public void start()
        {
            Debug.Log("FMOD play " + path);
        }

        public void setPaused(bool paused)
        {
        }

        public void setPitch(float pitch)
        {
        }

        public void stop(STOP_MODE mode)
        {
        }
    }
}

namespace FMODUnity
{
    /// <summary>Marks a string field as an FMOD event path.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance(path);
        }

        public static void PlayOneShot(string path)
        {
            CreateInstance(path).start();
        }
    }
}
