// Stand-in for UnityEngine (Unity is not rebuilt): legacy Animation (AnimationState, AnimationClip, WrapMode, PlayMode),
// Animator (RuntimeAnimatorController, AnimatorStateInfo), AnimationCurve and Keyframe. Nothing is animated: a played
// clip counts as playing for its length in game time (clips without art are 0 long, so they end at once), and its
// events call their function on the object's scripts at their time, as Invoke does; animator parameters are kept.
// AnimationCurve.Evaluate is computed for real (Hermite between keys, as Unity does).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    /// <summary>A call of a function of the animated object's scripts at a time of a clip.</summary>
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> _events = new List<AnimationEvent>();

        public AnimationClip() { name = string.Empty; }

        public AnimationEvent[] events => _events.ToArray();
        public void AddEvent(AnimationEvent evt) => _events.Add(evt);

        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public bool empty => length <= 0f;
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        /// <summary>
        /// Empty body: unlike Unity, which applies the clip's curves at the given time to the
        /// object, this leaves the object unchanged.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    [Serializable]
    public sealed class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;

        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        public float normalizedSpeed
        {
            get => length > 0f ? speed / length : 0f;
            set => speed = value * length;
        }

        internal float startedAt;

        /// <summary>Playing while the clip has time left to run (forever when it loops).</summary>
        internal bool Running(float now, WrapMode ownerWrap)
        {
            if (!enabled) return false;
            var wrap = wrapMode != WrapMode.Default ? wrapMode : (clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : ownerWrap);
            if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong || wrap == WrapMode.ClampForever) return length > 0f;
            if (length <= 0f || speed == 0f) return false;
            float elapsed = (now - startedAt) * Math.Abs(speed);
            float remaining = speed > 0f ? length - time : time;
            return elapsed < remaining;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();
        private AnimationClip _clip;

        public AnimationClip clip
        {
            get => _clip;
            set { _clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); }
        }

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public AnimationState this[string name] => GetState(name) ?? AddState(name, null);

        private AnimationState GetState(string name)
        {
            foreach (var s in _states) if (s.name == name) return s;
            return null;
        }

        private AnimationState AddState(string name, AnimationClip clip)
        {
            var s = new AnimationState(name, clip);
            _states.Add(s);
            return s;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var old = GetState(newName);
            if (old != null) _states.Remove(old);
            AddState(newName, clip);
        }

        public void RemoveClip(string clipName)
        {
            var s = GetState(clipName);
            if (s != null) _states.Remove(s);
        }

        public void RemoveClip(AnimationClip clip) => _states.RemoveAll(s => ReferenceEquals(s.clip, clip));

        public AnimationClip GetClip(string name) => GetState(name)?.clip;

        public int GetClipCount() => _states.Count;

        public bool isPlaying
        {
            get
            {
                float now = Time.time;
                foreach (var s in _states) if (s.Running(now, wrapMode)) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            var s = GetState(name);
            return s != null && s.Running(Time.time, wrapMode);
        }

        public bool Play() => Play(PlayMode.StopSameLayer);

        public bool Play(PlayMode mode) => _clip != null ? Play(_clip.name, mode) : false;

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        /// <summary>
        /// This always returns true, even for a name with no clip, for which the indexer creates an
        /// empty state; Unity returns false when there is no clip to play.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            if (animation == null) return false;
            var state = this[animation];
            foreach (var s in _states)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) { s.enabled = false; s.time = 0f; }
            state.enabled = true;
            state.startedAt = Time.time;
            if (state.clip != null)
                foreach (var evt in state.clip.events)
                    foreach (var script in GetComponents<MonoBehaviour>())
                        if (MessageTable.FindMethod(script.GetType(), evt.functionName, Type.EmptyTypes) != null) script.Invoke(evt.functionName, evt.time);
            return true;
        }

        /// <summary>
        /// The cross-fade and blend overloads ignore fadeLength and targetWeight and switch to the
        /// state at once. Unity instead fades weights over fadeLength, and Blend leaves the other
        /// states playing.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public void Blend(string animation) => Play(animation);
        public void Blend(string animation, float targetWeight) => Play(animation);
        public void Blend(string animation, float targetWeight, float fadeLength) => Play(animation);

        public void Stop()
        {
            foreach (var s in _states) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            var s = GetState(name);
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        public void Rewind()
        {
            foreach (var s in _states) { s.time = 0f; s.startedAt = Time.time; }
        }

        public void Rewind(string name)
        {
            var s = GetState(name);
            if (s != null) { s.time = 0f; s.startedAt = Time.time; }
        }

        /// <summary>
        /// Empty body: unlike Unity, which applies the current state of each animation to the
        /// object, this changes nothing.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() => new List<AnimationState>(_states).GetEnumerator();
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always an empty array here, unlike Unity, which lists the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        private readonly int _fullPathHash;
        private readonly int _shortNameHash;
        private readonly float _normalizedTime;
        private readonly float _length;
        private readonly float _speed;

        internal AnimatorStateInfo(int hash, float normalizedTime, float length, float speed)
        {
            _fullPathHash = hash;
            _shortNameHash = hash;
            _normalizedTime = normalizedTime;
            _length = length;
            _speed = speed;
        }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == _fullPathHash || h == _shortNameHash;
        }

        /// <summary>
        /// IsTag, tagHash and loop are fixed here, at false, 0 and false, rather than read from a
        /// state's tag and looping as in Unity.
        /// </summary>
        public bool IsTag(string tag) => false;
        public int fullPathHash => _fullPathHash;
        public int shortNameHash => _shortNameHash;
        public int nameHash => _fullPathHash;
        public float normalizedTime => _normalizedTime;
        public float length => _length;
        public float speed => _speed;
        public float speedMultiplier => 1f;
        public int tagHash => 0;
        public bool loop => false;
    }

    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    /// <summary>Keeps its parameters and the state last played (which counts as finished: normalizedTime 1).</summary>
    public class Animator : Behaviour
    {
        // parameters start afresh in a clone, as in Unity
        [NonSerialized] private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        [NonSerialized] private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        [NonSerialized] private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        [NonSerialized] private readonly HashSet<int> _triggers = new HashSet<int>();
        private int _state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized => true;
        public bool hasBoundPlayables => false;
        public int layerCount => 1;
        public float playbackTime { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        /// <summary>A stable hash of the name (Unity's is CRC-32; this is CRC-32 too).</summary>
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        /// <summary>
        /// Nothing consumes a trigger here, so it stays set until ResetTrigger or Rebind; Unity
        /// clears a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => _triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => _triggers.Remove(id);

        public void SetBool(string name, bool value) => _bools[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _bools.TryGetValue(id, out var v) ? v : _triggers.Contains(id);

        public void SetInteger(string name, int value) => _ints[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => _ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => _ints.TryGetValue(id, out var v) ? v : 0;

        public void SetFloat(string name, float value) => _floats[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _floats[id] = value;
        /// <summary>
        /// The damped overload sets the value at once and ignores dampTime and deltaTime, unlike
        /// Unity, which moves the parameter toward the value over time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;

        public void Play(string stateName) => Play(StringToHash(stateName));
        /// <summary>
        /// The layer and normalizedTime arguments are ignored by every Play overload here, unlike
        /// Unity, which starts the state on that layer at that time.
        /// </summary>
        public void Play(string stateName, int layer) => Play(StringToHash(stateName));
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName));
        public void Play(int stateNameHash) => _state = stateNameHash;
        public void Play(int stateNameHash, int layer) => _state = stateNameHash;
        public void Play(int stateNameHash, int layer, float normalizedTime) => _state = stateNameHash;

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Play(stateName);

        public void StartPlayback() { }
        public void StopPlayback() { }
        public void StartRecording(int frameCount) { }
        public void StopRecording() { }
        public void Rebind() { _state = 0; _triggers.Clear(); }
        /// <summary>
        /// Empty body: unlike Unity, which advances the animator by deltaTime, this does nothing.
        /// StartPlayback, StopPlayback, StartRecording and StopRecording above are also empty.
        /// </summary>
        public void Update(float deltaTime) { }

        /// <summary>
        /// Every layer gives the last played state, already at normalizedTime 1 and length 0.
        /// GetNextAnimatorStateInfo is always default, IsInTransition always false and HasState
        /// always true, whatever the controller holds.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state, 1f, 0f, speed);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public bool HasState(int layerIndex, int stateID) => true;
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
            inWeight = 1f / 3f;
            outWeight = 1f / 3f;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public float inWeight { get; set; }
        public float outWeight { get; set; }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
            Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
        }

        public AnimationCurve() : this(new Keyframe[0]) { }

        /// <summary>A copy, as in Unity; set a new array to change the keys.</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set
            {
                _keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public Keyframe this[int index] => _keys[index];
        public int length => _keys.Length;
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
            Linear(timeStart, value, timeEnd, value);

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        /// <summary>Adds the key in time order; -1 when a key already sits at that time.</summary>
        public int AddKey(Keyframe key)
        {
            foreach (var k in _keys) if (k.time == key.time) return -1;
            var list = new List<Keyframe>(_keys) { key };
            list.Sort((a, b) => a.time.CompareTo(b.time));
            _keys = list.ToArray();
            return Array.IndexOf(_keys, key);
        }

        public int MoveKey(int index, Keyframe key)
        {
            RemoveKey(index);
            return AddKey(key);
        }

        public void RemoveKey(int index)
        {
            var list = new List<Keyframe>(_keys);
            list.RemoveAt(index);
            _keys = list.ToArray();
        }

        /// <summary>
        /// Empty body: unlike Unity, which recomputes the key's tangents to smooth the curve at
        /// that key, this leaves the key as it is.
        /// </summary>
        public void SmoothTangents(int index, float weight) { }

        public float Evaluate(float time)
        {
            int n = _keys.Length;
            if (n == 0) return 0f;
            if (n == 1) return _keys[0].value;

            float start = _keys[0].time, end = _keys[n - 1].time, span = end - start;
            if (time < start) time = Wrap(time, start, span, preWrapMode);
            else if (time > end) time = Wrap(time, start, span, postWrapMode);

            if (time <= start) return _keys[0].value;
            if (time >= end) return _keys[n - 1].value;

            int i = 0;
            while (i < n - 2 && time >= _keys[i + 1].time) i++;
            var k0 = _keys[i];
            var k1 = _keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }

        private static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop:
                    return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong:
                    return start + Mathf.PingPong(time - start, span);
                default:
                    return time;
            }
        }

        public bool Equals(AnimationCurve other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (_keys.Length != other._keys.Length) return false;
            for (int i = 0; i < _keys.Length; i++) if (!_keys[i].Equals(other._keys[i])) return false;
            return true;
        }

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public override int GetHashCode() => _keys.Length;
    }
}
