// Stand-in for the Unity engine's animation and audio: Animation/AnimationState/AnimationClip, AnimationCurve,
// Animator, AudioSource/AudioClip, and text components (TextMesh, UI.Text). Nothing is drawn or heard;
// times and lengths run with the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    /// <summary>An animation clip with a length; its curves are not evaluated.</summary>
    public sealed class AnimationClip : Object
    {
        public float length = 1f, frameRate = 30f;
        public WrapMode wrapMode;
        public bool legacy = true;
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>The play state of one clip in an Animation.</summary>
    public sealed class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time, speed = 1f, weight = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public int layer;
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
        public int GetClipCount() => _states.Count;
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
        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name);
        public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) Play(name); else _queued.Enqueue(name);
            return this[name];
        }
        public void Stop() { foreach (var s in _states) { s.enabled = false; s.time = 0; } _queued.Clear(); }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
        public void Rewind() { foreach (var s in _states) s.time = 0; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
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
                if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) s.time = s.length > 0 ? Mathf.Repeat(s.time, s.length) : 0;
                else if (wrap == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
                else { s.enabled = false; s.time = 0; }
            }
            if (!isPlaying && _queued.Count > 0) Play(_queued.Dequeue());
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>A curve of keys, evaluated with cubic Hermite interpolation between them.</summary>
    [Serializable]
    public sealed class AnimationCurve
    {
        public Keyframe[] keys;
        public WrapMode preWrapMode, postWrapMode;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        public int length => keys.Length;
        public Keyframe this[int index] => keys[index];
        public int AddKey(float time, float value) { keys = keys.Append(new Keyframe(time, value)).OrderBy(k => k.time).ToArray(); return Array.FindIndex(keys, k => k.time == time); }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (keys[i + 1].time < t) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                 + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float k = (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, k), new Keyframe(t1, v1, k, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
    }

    public struct AnimatorStateInfo
    {
        internal string name; internal float time, len;
        public bool IsName(string n) => name == n || (name != null && name.EndsWith("." + n));
        public float normalizedTime => len > 0 ? time / len : 0;
        public float length => len;
        public int shortNameHash => Animator.StringToHash(name ?? "");
    }

    /// <summary>Animator: parameters and triggers stored; Play sets the current state by name.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        /// <summary>Triggers set and not yet consumed, in order.</summary>
        public readonly List<string> Triggers = new List<string>();
        string _state; float _time;
        public float speed = 1f;
        public float stateLength = 1f;
        public void SetTrigger(string name) => Triggers.Add(name);
        public void ResetTrigger(string name) => Triggers.Remove(name);
        public void SetBool(string name, bool v) => _params[name] = v;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float v) => _params[name] = v;
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) ? (float)v : 0;
        public void SetInteger(string name, int v) => _params[name] = v;
        public int GetInteger(string name) => _params.TryGetValue(name, out var v) ? (int)v : 0;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { _state = stateName; _time = normalizedTime * stateLength; }
        public void CrossFade(string stateName, float duration, int layer = -1) => Play(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { name = _state, time = _time, len = stateLength };
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
        internal override void EngineTick(float dt) { if (enabled) _time += dt * speed; }
    }

    /// <summary>A sound clip with a length; no samples.</summary>
    public sealed class AudioClip : Object
    {
        public float length = 1f;
        public int frequency = 44100, channels = 1;
        public int samples => (int)(length * frequency);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
    }

    /// <summary>Plays a clip: isPlaying until its length has passed (at its pitch), unless it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time, spatialBlend, panStereo;
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { if (clip == null) return; time = 0; isPlaying = true; }
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (clip == null) clip = c; Play(); }
        public void Stop() { isPlaying = false; time = 0; }
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
        internal override void EngineTick(float dt)
        {
            if (!isPlaying || clip == null) return;
            time += dt * Mathf.Abs(pitch);
            if (time >= clip.length) { if (loop) time = Mathf.Repeat(time, clip.length); else { isPlaying = false; time = 0; } }
        }
    }

    public sealed class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public int fontSize;
        public TextAnchor anchor;
    }
    public sealed class GUIContent { public string text; public GUIContent() { } public GUIContent(string text) { this.text = text; } }
}

namespace UnityEngine.UI
{
    /// <summary>A UI text label.</summary>
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
    }
}
