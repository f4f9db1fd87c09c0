// Stand-in for iTween, Bob Berkebile's tween library in the global namespace (not served by any registry): only what
// src/ calls (ScaleTo, MoveAdd, Hash, StopByName, LoopType, EaseType). As in iTween, each tween is an iTween component
// added to the target GameObject, so it advances with the game's frames (its Update, by Time.deltaTime) while the
// GameObject is active. Arguments are read case-insensitively ("time", "delay", "name", "scale", "amount",
// "looptype", "oncomplete", "oncompletetarget", "oncompleteparams"). Ease curves are ignored: every tween is linear.
// At each end the end value is set and "oncomplete" is sent (like SendMessage) to the oncomplete target (the tweened
// GameObject by default); then a LoopType.none tween removes itself, loop starts over and pingPong turns back.
// A new tween of the same kind (scale, move) on a GameObject replaces the one running there, as iTween does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch,
    }

    private static readonly List<iTween> Tweens = new List<iTween>();

    private string _kind;            // "scale" or "move"
    private string _name;
    private float _time = 1f;
    private float _delay;
    private LoopType _loopType = LoopType.none;
    private Vector3 _targetScale;
    private Vector3 _moveAmount;
    private string _onComplete;
    private GameObject _onCompleteTarget;
    private object _onCompleteParams;

    private bool _started;
    private bool _disposed;
    private bool _reverse;
    private float _elapsed;
    private Vector3 _from;
    private Vector3 _to;
    private Vector3 _moved;          // how far a move tween has translated the object so far

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
            table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) =>
        ScaleTo(target, Hash("scale", scale, "time", time));

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);

    public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, "move", args);

    /// <summary>Stops (and removes) every running tween with this name.</summary>
    public static void StopByName(string name)
    {
        foreach (var tween in Tweens.ToArray())
            if (tween != null && tween._name == name)
                tween.Dispose();
    }

    private static void Launch(GameObject target, string kind, Hashtable args)
    {
        if (target == null || args == null) return;
        var a = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;

        foreach (var other in Tweens.ToArray())
            if (other != null && other.gameObject == target && other._kind == kind)
                other.Dispose();

        var tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._name = a["name"] as string;
        if (a.ContainsKey("time")) tween._time = ToFloat(a["time"]);
        if (a.ContainsKey("delay")) tween._delay = ToFloat(a["delay"]);
        if (a.ContainsKey("looptype")) tween._loopType = ToLoopType(a["looptype"]);
        if (a["scale"] is Vector3 scale) tween._targetScale = scale;
        else if (a["scale"] is Transform scaleTo) tween._targetScale = scaleTo.localScale;
        else tween._targetScale = target.transform.localScale;
        if (a["amount"] is Vector3 amount) tween._moveAmount = amount;
        tween._onComplete = a["oncomplete"] as string;
        tween._onCompleteTarget = a["oncompletetarget"] as GameObject ?? target;
        tween._onCompleteParams = a["oncompleteparams"];
        Tweens.Add(tween);
    }

    private static float ToFloat(object value) => value is IConvertible c ? c.ToSingle(null) : 0f;

    private static LoopType ToLoopType(object value)
    {
        if (value is LoopType loopType) return loopType;
        if (value is string s && Enum.TryParse(s.Trim(), true, out LoopType parsed)) return parsed;
        return LoopType.none;
    }

    private void Update()
    {
        if (_disposed) return;
        if (_delay > 0f)
        {
            _delay -= Time.deltaTime;
            if (_delay > 0f) return;
        }

        if (!_started)
        {
            _started = true;
            if (_kind == "scale")
            {
                _from = transform.localScale;
                _to = _targetScale;
            }
            else
            {
                _from = Vector3.zero;
                _to = _moveAmount;
            }
        }

        _elapsed += Time.deltaTime;
        float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
        Apply(_reverse ? 1f - t : t);
        if (t < 1f) return;

        // End of a run: the end value is set; loop, turn back or finish; then the oncomplete callback.
        _elapsed = 0f;
        switch (_loopType)
        {
            case LoopType.none:
                Dispose();
                break;
            case LoopType.loop:
                if (_kind == "scale") transform.localScale = _from;
                else { transform.Translate(-_moved, Space.Self); _moved = Vector3.zero; }
                break;
            case LoopType.pingPong:
                _reverse = !_reverse;
                break;
        }
        SendOnComplete();
    }

    private void Apply(float t)
    {
        var value = new Vector3(
            _from.x + (_to.x - _from.x) * t,
            _from.y + (_to.y - _from.y) * t,
            _from.z + (_to.z - _from.z) * t);
        if (_kind == "scale")
        {
            transform.localScale = value;
        }
        else
        {
            transform.Translate(value - _moved, Space.Self);
            _moved = value;
        }
    }

    private void SendOnComplete()
    {
        if (string.IsNullOrEmpty(_onComplete) || _onCompleteTarget == null) return;
        foreach (var component in _onCompleteTarget.GetComponents<MonoBehaviour>())
        {
            if (component == null) continue;
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != _onComplete) continue;
                    var parameters = method.GetParameters();
                    if (parameters.Length == 0) { method.Invoke(component, null); goto nextComponent; }
                    if (parameters.Length == 1) { method.Invoke(component, new[] { _onCompleteParams }); goto nextComponent; }
                }
            }
            nextComponent:;
        }
    }

    private void Dispose()
    {
        _disposed = true;
        Tweens.Remove(this);
        if (this != null) Destroy(this);
    }

    private void OnDestroy() => Tweens.Remove(this);
}
