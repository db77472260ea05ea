// Stand-in for the Unity engine's animation and audio: Animation/AnimationState/AnimationClip, AnimationCurve,
// Animator, AudioSource/AudioClip, and text components (TextMesh, UI.Text). Nothing is drawn or heard;
// times and lengths run with the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    /// <summary>An animation clip with a length; its curves are not evaluated.</summary>
    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>The play state of one clip in an Animation; Serializable so that Instantiate gives each clone its own.</summary>
    [Serializable]
    public sealed class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time, speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip.length;
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
        public float normalizedSpeed { get => length > 0 ? speed / length : 0; set => speed = value * length; }
    }

    /// <summary>Legacy animation: clips play for their length, then stop unless they loop.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> _states = new List<AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        readonly Queue<string> _queued = new Queue<string>();

        /// <summary>Plays the default clip when enabled, if playAutomatically.</summary>
        void OnEnable() { if (playAutomatically && clip != null) { if (this[clip.name] == null) AddClip(clip, clip.name); Play(); } }

        public void AddClip(AnimationClip c, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState { clip = c, name = newName, wrapMode = c.wrapMode });
            if (clip == null) clip = c;
        }
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public AnimationState this[string name] => _states.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => _states.GetEnumerator();
        public bool isPlaying => _states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public bool Play() => Play(clip?.name ?? _states.FirstOrDefault()?.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
        public bool Play(string name, PlayMode mode)
        {
            var s = name == null ? null : this[name];
            if (s == null) return false;
            foreach (var o in _states) if (o != s) o.enabled = false;
            if (!s.enabled) s.time = s.speed < 0 ? s.length : 0;
            s.enabled = true;
            return true;
        }
        public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) Play(name); else _queued.Enqueue(name);
            return this[name];
        }
        public void Stop() { foreach (var s in _states) { s.enabled = false; s.time = 0; } _queued.Clear(); }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
        /// <summary>
        /// Sample does nothing in this stub, whereas Unity's Animation.Sample applies the current
        /// animation states to the object at once.
        /// </summary>
        public void Sample() { }

        internal override void EngineTick(float dt)
        {
            if (!enabled) return;
            foreach (var s in _states.Where(s => s.enabled))
            {
                s.time += dt * s.speed;
                var wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                bool ended = s.speed >= 0 ? s.time >= s.length : s.time <= 0;
                if (!ended) continue;
                // PingPong wraps here the same way as Loop, restarting from the start, while Unity
                // plays the clip forward and then backward.
                if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) s.time = s.length > 0 ? Mathf.Repeat(s.time, s.length) : 0;
                else if (wrap == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
                else { s.enabled = false; s.time = 0; }
            }
            if (!isPlaying && _queued.Count > 0) Play(_queued.Dequeue());
        }
    }

    /// <summary>An animation curve; nothing is stored or evaluated.</summary>
    [Serializable]
    public sealed class AnimationCurve
    {
    }

    public struct AnimatorStateInfo
    {
        internal string name; internal float time, len;
        public bool IsName(string n) => name == n || (name != null && name.EndsWith("." + n));
    }

    /// <summary>Animator: triggers stored; Play sets the current state by name.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Triggers set and not yet consumed, in order.</summary>
        public readonly List<string> Triggers = new List<string>();
        string _state; float _time;
        public float speed = 1f;
        public float stateLength = 1f;
        /// <summary>
        /// Triggers are only added to the list here, with no state machine to consume them, whereas
        /// in Unity a trigger can start a transition.
        /// </summary>
        public void SetTrigger(string name) => Triggers.Add(name);
        /// <summary>
        /// The layer argument is ignored in this stub, while Unity plays the state on the given
        /// layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { _state = stateName; _time = normalizedTime * stateLength; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { name = _state, time = _time, len = stateLength };
        internal override void EngineTick(float dt) { if (enabled) _time += dt * speed; }
    }

    /// <summary>A sound clip with a length; no samples.</summary>
    public sealed class AudioClip : Object
    {
        public float length = 1f;
        public int frequency = 44100, channels = 1;
        /// <summary>
        /// The stream argument is ignored and no sample data is allocated, unlike Unity's
        /// AudioClip.Create, which builds a clip that holds samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
    }

    /// <summary>Plays a clip: isPlaying until its length has passed (at its pitch), unless it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { if (clip == null) return; time = 0; isPlaying = true; }
        public void Stop() { isPlaying = false; time = 0; }
        internal override void EngineTick(float dt)
        {
            if (!isPlaying || clip == null) return;
            time += dt * Mathf.Abs(pitch);
            if (time >= clip.length) { if (loop) time = Mathf.Repeat(time, clip.length); else { isPlaying = false; time = 0; } }
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }
    public sealed class GUIContent { public GUIContent() { } }
}

namespace UnityEngine.UI
{
    /// <summary>A UI text label.</summary>
    public class Text : Behaviour
    {
        public string text = "";
    }
}
