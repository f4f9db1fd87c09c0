// Stand-in for GoKit, prime31's tween library in the global namespace (not served by any registry): only what src/ calls
// (Go.to, GoTweenConfig.scale/setEaseType/setIterations, GoTween.restart/destroy/isValid, GoEaseType, GoLoopType).
// Tweens really advance with the game's frames: the first Go.to creates a hidden "GoKit" GameObject (kept across
// scenes) whose Go component ticks every live tween by Time.deltaTime in its Update. A tween sets its target's
// properties by name through reflection (scale is the Transform's localScale). Ease curves are ignored: every tween
// is linear. Iterations: -1 loops for ever; with PingPong each iteration runs one way, then the way back. When a
// finite tween ends it sets the end values and is removed (as GoKit's autoRemoveOnComplete); a tween whose target
// was destroyed is removed too.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
    Linear,
    SineIn, SineOut, SineInOut,
    QuadIn, QuadOut, QuadInOut,
    CubicIn, CubicOut, CubicInOut,
    QuartIn, QuartOut, QuartInOut,
    QuintIn, QuintOut, QuintInOut,
    ExpoIn, ExpoOut, ExpoInOut,
    CircIn, CircOut, CircInOut,
    ElasticIn, ElasticOut, ElasticInOut, Punch,
    BackIn, BackOut, BackInOut,
    BounceIn, BounceOut, BounceInOut,
}

public enum GoLoopType
{
    RestartFromBeginning,
    PingPong,
}

public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> Properties = new List<GoTweenProperty>();
    internal GoEaseType EaseType = GoEaseType.Linear;
    internal int Iterations = 1;
    internal GoLoopType LoopType = GoLoopType.RestartFromBeginning;

    /// <summary>Tweens the target's localScale to endValue (or by it, when relative).</summary>
    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        Properties.Add(new GoTweenProperty("localScale", endValue, isRelative));
        return this;
    }

    /// <summary>Kept, not used: the stand-in's tweens are linear.</summary>
    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        EaseType = easeType;
        return this;
    }

    public GoTweenConfig setIterations(int iterations, GoLoopType loopType = GoLoopType.RestartFromBeginning)
    {
        Iterations = iterations;
        LoopType = loopType;
        return this;
    }
}

/// <summary>One property of the target (by member name) going from its value at the start to an end value.</summary>
internal sealed class GoTweenProperty
{
    private readonly string _memberName;
    private readonly object _endOrDelta;
    private readonly bool _relative;
    private MemberInfo _member;
    private object _start;
    private object _end;

    public GoTweenProperty(string memberName, object endValue, bool relative)
    {
        _memberName = memberName;
        _endOrDelta = endValue;
        _relative = relative;
    }

    public void Prepare(object target)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var type = target.GetType();
        _member = (MemberInfo)type.GetProperty(_memberName, flags) ?? type.GetField(_memberName, flags);
        if (_member == null)
            throw new ArgumentException("GoKit: " + type.Name + " has no property or field '" + _memberName + "'");
        _start = Get(target);
        _end = _relative ? Add(_start, _endOrDelta) : Convert(_endOrDelta, _start);
    }

    public void Apply(object target, float t)
    {
        if (_member == null) return;
        Set(target, Lerp(_start, _end, t));
    }

    private object Get(object target) =>
        _member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)_member).GetValue(target);

    private void Set(object target, object value)
    {
        if (_member is PropertyInfo p) p.SetValue(target, value);
        else ((FieldInfo)_member).SetValue(target, value);
    }

    private static object Convert(object value, object like)
    {
        if (like is Vector2 && value is Vector3 v3) return (Vector2)v3;
        if (like is Vector3 && value is Vector2 v2) return (Vector3)v2;
        if (like is float && value is IConvertible c) return c.ToSingle(null);
        return value;
    }

    private static object Add(object a, object b)
    {
        b = Convert(b, a);
        switch (a)
        {
            case Vector3 v3: return v3 + (Vector3)b;
            case Vector2 v2: return v2 + (Vector2)b;
            case float f: return f + (float)b;
            case Color c: return c + (Color)b;
            default: throw new NotSupportedException("GoKit: cannot tween a " + a?.GetType().Name);
        }
    }

    private static object Lerp(object a, object b, float t)
    {
        switch (a)
        {
            case Vector3 v3: var e3 = (Vector3)b; return new Vector3(v3.x + (e3.x - v3.x) * t, v3.y + (e3.y - v3.y) * t, v3.z + (e3.z - v3.z) * t);
            case Vector2 v2: var e2 = (Vector2)b; return new Vector2(v2.x + (e2.x - v2.x) * t, v2.y + (e2.y - v2.y) * t);
            case float f: return f + ((float)b - f) * t;
            case Color c: var ec = (Color)b; return new Color(c.r + (ec.r - c.r) * t, c.g + (ec.g - c.g) * t, c.b + (ec.b - c.b) * t, c.a + (ec.a - c.a) * t);
            default: throw new NotSupportedException("GoKit: cannot tween a " + a?.GetType().Name);
        }
    }
}

public class GoTween
{
    private readonly object _target;
    private readonly float _duration;
    private readonly GoTweenConfig _config;
    private float _elapsed;          // time within all iterations played so far
    private bool _destroyed;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        _target = target;
        _duration = duration;
        _config = config ?? new GoTweenConfig();
        foreach (var property in _config.Properties) property.Prepare(target);
    }

    /// <summary>False once destroyed (or finished), or when its target was destroyed.</summary>
    public bool isValid()
    {
        if (_destroyed) return false;
        if (_target is UnityEngine.Object unityObject) return unityObject != null;
        return _target != null;
    }

    /// <summary>Back to the start values, playing again from the beginning.</summary>
    public void restart(bool skipDelay = true)
    {
        _elapsed = 0f;
        Apply(0f);
        if (_destroyed)
        {
            _destroyed = false;
            Go.addTween(this);
        }
    }

    /// <summary>Stops the tween where it is and removes it.</summary>
    public void destroy()
    {
        _destroyed = true;
        Go.removeTween(this);
    }

    /// <summary>Advances by deltaTime; returns false when the tween is over (finished, destroyed or invalid).</summary>
    internal bool Tick(float deltaTime)
    {
        if (!isValid()) return false;
        _elapsed += deltaTime;
        int iterations = _config.Iterations;
        float d = _duration > 0f ? _duration : 0f;

        if (iterations >= 0 && (d <= 0f || _elapsed >= d * Math.Max(iterations, 1)))
        {
            int last = Math.Max(iterations, 1) - 1;
            bool backwards = _config.LoopType == GoLoopType.PingPong && last % 2 == 1;
            Apply(backwards ? 0f : 1f);
            _destroyed = true;
            return false;
        }

        if (d <= 0f) { Apply(1f); return true; }
        int iteration = (int)(_elapsed / d);
        float t = (_elapsed - iteration * d) / d;
        if (_config.LoopType == GoLoopType.PingPong && iteration % 2 == 1) t = 1f - t;
        Apply(t);
        return true;
    }

    private void Apply(float t)
    {
        if (_target is UnityEngine.Object unityObject && unityObject == null) return;
        foreach (var property in _config.Properties) property.Apply(_target, t);
    }
}

/// <summary>GoKit's runner: a hidden component that ticks every live tween each frame.</summary>
public class Go : MonoBehaviour
{
    private static Go _instance;
    private static readonly List<GoTween> Tweens = new List<GoTween>();

    /// <summary>Starts a tween of target's properties to the config's values over duration seconds.</summary>
    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    internal static void addTween(GoTween tween)
    {
        EnsureRunner();
        if (!Tweens.Contains(tween)) Tweens.Add(tween);
    }

    internal static void removeTween(GoTween tween) => Tweens.Remove(tween);

    private static void EnsureRunner()
    {
        if (_instance != null) return;
        var go = new GameObject("GoKit");
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<Go>();
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        foreach (var tween in Tweens.ToArray())
            if (!tween.Tick(dt)) Tweens.Remove(tween);
    }
}
