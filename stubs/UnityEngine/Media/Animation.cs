// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and Animator: which clips play and for how long; no pose is applied.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    [System.Serializable] // so that Instantiate gives a copied Animation its own states
    public sealed class AnimationState
    {
        float timeAtStart, startClock;

        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

        public string name { get; private set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }

        public bool enabled { get; private set; }

        /// <summary>Seconds into the clip: it runs on with the game clock while the state plays.</summary>
        public float time
        {
            get { return enabled ? timeAtStart + (Time.time - startClock) * speed : timeAtStart; }
            set { timeAtStart = value; startClock = Time.time; }
        }

        internal void Start() { if (!enabled) { startClock = Time.time; enabled = true; } weight = 1f; }

        internal void Halt(bool rewind)
        {
            timeAtStart = rewind ? 0f : time;
            enabled = false;
            weight = 0f;
        }
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        /// <summary>The inspector's Animations list: a state for each clip, by the clip's name.</summary>
        AnimationClip[] animations { set { states = value.Select(c => new AnimationState(c.name, c)).ToList(); } }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(newName, clip));
        }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        /// <summary>Plays the named state alone; false when there is no such state.</summary>
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in states)
                if (s != target) s.Halt(true);
            target.Start();
            return true;
        }

        /// <summary>Fades the named state in and the others out; the fade is immediate here.</summary>
        public void CrossFade(string animation) { Play(animation); }

        public void Stop() { foreach (AnimationState s in states) s.Halt(true); }

        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
    }

    public sealed class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode { get; set; } = AnimatorUpdateMode.Normal;
        public AnimatorCullingMode cullingMode { get; set; } = AnimatorCullingMode.AlwaysAnimate;
    }
}
