// Stand-in for Unity (UnityEngine): animation that keeps state for the scripts and the host.
// Animator's current state follows a plain rule (see GetCurrentAnimatorStateInfo); the animation
// events that its clips would fire are given by the host in Animator.triggerEvents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>A controller whose clips are replaced by name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The clip put in place of the named one (null when none).</summary>
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out AnimationClip clip) ? clip : null;
            set => overrides[name] = value;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string fullName;

        internal AnimatorStateInfo(string fullName, float normalizedTime)
        {
            this.fullName = fullName;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
        public int nameHash => Animator.StringToHash(fullName);

        /// <summary>True for the state's full name ("BaseLayer.Run") or its short name ("Run").</summary>
        public bool IsName(string name) => name == fullName || "BaseLayer." + name == fullName;
    }

    public class Animator : Behaviour
    {
        /// <summary>Trigger name -> method that the trigger's clip calls as an animation event; after
        /// SetTrigger the method is sent to the object's scripts at the animator's next update.</summary>
        public Dictionary<string, string> triggerEvents = new Dictionary<string, string>();

        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private List<string> boolOrder = new List<string>();
        private List<string> pendingEvents = new List<string>();
        private double triggerTime;
        private float playedTime;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public int layerCount => 1;
        public string LastTrigger { get; private set; }

        public void SetBool(string name, bool value)
        {
            if (!bools.ContainsKey(name)) boolOrder.Add(name);
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetTrigger(string name)
        {
            LastTrigger = name;
            triggerTime = Engine.gameTime;
            if (triggerEvents.TryGetValue(name, out string method)) pendingEvents.Add(method);
        }

        /// <summary>"BaseLayer." + the last trigger for 0.5 s of game time after it was set, else
        /// "BaseLayer." + the first bool (in the order first set) that is true, else
        /// "BaseLayer.Entry".</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state = "Entry";
            if (LastTrigger != null && Engine.gameTime - triggerTime < 0.5) state = LastTrigger;
            else
            {
                foreach (string name in boolOrder)
                {
                    if (!bools[name]) continue;
                    state = name;
                    break;
                }
            }
            return new AnimatorStateInfo("BaseLayer." + state, playedTime);
        }

        /// <summary>Keeps the normalized time; the state rule above is not changed by it.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) => playedTime = normalizedTime;

        /// <summary>Evaluates nothing: the state is computed when asked for.</summary>
        public void Update(float deltaTime) { }

        internal static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        // Engine: the animation events due since the last update.
        internal void FirePending()
        {
            if (pendingEvents.Count == 0) return;
            string[] due = pendingEvents.ToArray();
            pendingEvents.Clear();
            foreach (string method in due)
                if (!destroyed) gameObject.SendMessage(method);
        }
    }

    /// <summary>Legacy animation: isPlaying stays true for clip.length seconds of game time after
    /// Play; with playAutomatically it plays whenever it becomes enabled (first on waking).</summary>
    public class Animation : Behaviour
    {
        private bool playing;
        private double playedAt;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public bool isPlaying => playing && clip != null && Engine.gameTime - playedAt < clip.length;

        public bool Play()
        {
            if (clip == null) return false;
            playing = true;
            playedAt = Engine.gameTime;
            return true;
        }

        internal override void OnBecameEnabled()
        {
            if (playAutomatically) Play();
        }
    }
}
