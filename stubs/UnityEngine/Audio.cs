// Stand-in for Unity's audio, animator and Android bridge: sounds and device calls are printed, animator
// parameters are kept, and a host-set animation event sends its message when its parameter is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public float pitch = 1;
        [NonSerialized] float busyUntil = -1;

        /// <summary>Busy for the clip's length in real time after PlayOneShot.</summary>
        public bool isPlaying => isActiveAndEnabled && Time.realtimeSinceStartup < busyUntil;

        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            busyUntil = Math.Max(busyUntil, Time.realtimeSinceStartup + c.length);
            Print(c, volume * volumeScale);
        }

        void Print(AudioClip c, float v)
        {
            if (AudioListener.volume <= 0) return;
            Debug.Output(string.Format(CultureInfo.InvariantCulture, "[sound] {0} volume {1:0.##} pitch {2:0.##}", c.name, v * AudioListener.volume, pitch));
        }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<int, object> values = new Dictionary<int, object>();
        /// <summary>Animation events: parameter hash to the message its state sends (set by the host).</summary>
        internal Dictionary<int, string> events = new Dictionary<int, string>();
        public AnimatorUpdateMode updateMode;

        public static int StringToHash(string name)
        {
            int h = 0;
            foreach (char ch in name) h = unchecked(h * 31 + ch);
            return h;
        }

        Dictionary<int, object> Values => values ??= new Dictionary<int, object>();

        /// <summary>A bool or trigger parameter that turns on plays its state, whose event (if any) sends its message.</summary>
        void Set(int id, object v)
        {
            bool wasOn = GetBool(id);
            Values[id] = v;
            if (events.TryGetValue(id, out var message) && gameObject.activeInHierarchy && v is bool on && on && !wasOn)
                gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
        }

        public void SetFloat(int id, float v) => Set(id, v);
        public void SetInteger(int id, int v) => Set(id, v);
        public void SetBool(string name, bool v) => Set(StringToHash(name), v);
        public void SetBool(int id, bool v) => Set(id, v);
        public void SetTrigger(int id) => Set(id, true);
        public bool GetBool(int id) => Values.TryGetValue(id, out var v) && v is bool b && b;
    }

    /// <summary>The Android bridge: a device call is printed (a toast prints its text).</summary>
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string method, params object[] args)
        {
            Debug.Output("[android] " + className + "." + method + "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }
        /// <summary>No Java reference is held here, so there is nothing to release.</summary>
        public void Dispose() { }
    }
}
