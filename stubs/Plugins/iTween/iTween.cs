// Stand-in for iTween: each call adds one iTween component to the target that animates the Hash keys the project uses over frames.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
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
        punch
    }

    enum Kind { Move, Rotate, Scale, Value, PunchRotation, PunchScale, Color }

    const float Eps = 1e-5f;

    Kind kind;
    Hashtable args;
    EaseType easeType = EaseType.easeOutExpo;
    float time = 1f, delay, clock;
    bool running, stopped, isLocal, valueIsVector;
    Vector3 from, to;
    float fromValue, toValue;
    Color fromColor, toColor;
    object currentValue;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

    /// <summary>
    /// No check is made here that the onupdate, from and to keys are present, unlike iTween, which
    /// logs an error and starts nothing when one is missing. In this stub, a missing from or to
    /// reads as zero.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

    public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, Kind.PunchRotation, args); }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.PunchScale, Hash("amount", amount, "time", time));
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        Launch(target, Kind.Color, Hash("color", color, "time", time));
    }

    // Puts the object at the given position at once and moves it back to where it was.
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Hashtable clean = Clean(args);
        bool local = IsTrue(clean["islocal"]);
        Transform t = target.transform;
        Vector3 original = local ? t.localPosition : t.position;
        Vector3 start = Axes(clean, "position", original);
        if (local) t.localPosition = start; else t.position = start;
        foreach (string axis in new[] { "x", "y", "z" }) clean.Remove(axis);
        clean["position"] = original;
        Launch(target, Kind.Move, clean);
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = Clean(args);
        if (tween.args.Contains("time")) tween.time = ToFloat(tween.args["time"]);
        if (tween.args.Contains("delay")) tween.delay = ToFloat(tween.args["delay"]);
        object ease = tween.args["easetype"];
        if (ease is EaseType) tween.easeType = (EaseType)ease;
        else if (ease is string) tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
    }

    // Keys are matched in lower case and whole numbers or doubles become floats; keys no method reads are simply never read.
    static Hashtable Clean(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry e in args)
        {
            object value = e.Value;
            if (value is int || value is double || value is long || value is short || value is byte || value is decimal || value is uint)
                value = Convert.ToSingle(value);
            clean[e.Key.ToString().ToLowerInvariant()] = value;
        }
        return clean;
    }

    /// <summary>
    /// Time always advances by Time.deltaTime and the tween plays once. The ignoretimescale and
    /// looptype keys are never read, unlike iTween, which can run on real time and can loop or
    /// ping-pong.
    /// </summary>
    void Update()
    {
        if (stopped) return;
        clock += Time.deltaTime;
        if (!running)
        {
            if (clock < delay - Eps) return;
            // No onstart callback is sent when the tween begins, unlike iTween, which sends the
            // method named by onstart at this point.
            Begin();
        }
        float elapsed = clock - delay;
        bool done = elapsed >= time - Eps;
        Apply(done ? 1f : Mathf.Clamp01(elapsed / time), done);
        Callback("onupdate");
        if (!done) return;
        stopped = true;
        Callback("oncomplete");
        Destroy(this);
    }

    // Start values are read when the tween starts (after its delay); a new tween replaces a running one of the same kind.
    void Begin()
    {
        running = true;
        if (kind != Kind.Value)
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.running && other.kind == kind && !other.stopped)
                {
                    other.stopped = true;
                    Destroy(other);
                }
        Transform t = transform;
        isLocal = IsTrue(args["islocal"]);
        switch (kind)
        {
            case Kind.Move:
                from = isLocal ? t.localPosition : t.position;
                // Only position and the x, y and z keys set the goal. The path, looktarget and
                // orienttopath keys are not read, unlike iTween's MoveTo, which can follow a path
                // and turn the object as it moves.
                to = Axes(args, "position", from);
                break;
            case Kind.Rotate:
                from = isLocal ? t.localEulerAngles : t.eulerAngles;
                Vector3 goal = Axes(args, "rotation", from);
                to = new Vector3(from.x + Mathf.DeltaAngle(from.x, goal.x), from.y + Mathf.DeltaAngle(from.y, goal.y), from.z + Mathf.DeltaAngle(from.z, goal.z));
                break;
            case Kind.Scale:
                from = t.localScale;
                to = Axes(args, "scale", from);
                break;
            case Kind.Value:
                valueIsVector = args["from"] is Vector3 || args["to"] is Vector3;
                if (valueIsVector)
                {
                    from = ToVector3(args["from"]);
                    to = ToVector3(args["to"]);
                }
                else
                {
                    fromValue = ToFloat(args["from"]);
                    toValue = ToFloat(args["to"]);
                }
                break;
            case Kind.PunchRotation:
                from = t.localEulerAngles;
                to = ToVector3(args["amount"]);
                break;
            case Kind.PunchScale:
                from = t.localScale;
                to = ToVector3(args["amount"]);
                break;
            case Kind.Color:
                Renderer r = GetComponentInChildren<Renderer>();
                fromColor = r != null ? r.material.color : Color.white;
                toColor = (Color)args["color"];
                break;
        }
        if (args.Contains("speed"))
        {
            float speed = ToFloat(args["speed"]);
            float distance = kind == Kind.Value && !valueIsVector ? Mathf.Abs(toValue - fromValue) : Vector3.Distance(from, to);
            time = speed > 0f ? distance / speed : 0f;
        }
    }

    void Apply(float t, bool done)
    {
        float p = done ? 1f : Ease(easeType, t);
        float punch = done ? 0f : Punch(t);
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                Vector3 position = Vector3.LerpUnclamped(from, to, p);
                if (isLocal) tr.localPosition = position; else tr.position = position;
                break;
            case Kind.Rotate:
                Quaternion rotation = Quaternion.Euler(Vector3.LerpUnclamped(from, to, p));
                if (isLocal) tr.localRotation = rotation; else tr.rotation = rotation;
                break;
            case Kind.Scale:
                tr.localScale = Vector3.LerpUnclamped(from, to, p);
                break;
            case Kind.Value:
                currentValue = valueIsVector ? (object)Vector3.LerpUnclamped(from, to, p) : Mathf.LerpUnclamped(fromValue, toValue, p);
                break;
            case Kind.PunchRotation:
                tr.localRotation = Quaternion.Euler(from) * Quaternion.Euler(to * punch);
                break;
            case Kind.PunchScale:
                tr.localScale = from + to * punch;
                break;
            // Only Renderer materials are tinted, and children are always included. iTween's
            // ColorTo also colours GUITexture, GUIText and Light components, and its
            // includechildren key can turn children off.
            case Kind.Color:
                Color c = Color.Lerp(fromColor, toColor, p);
                foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.material.color = c;
                break;
        }
    }

    // onupdate/oncomplete name a method sent to "...target" (default: the tweened object); ValueTo's onupdate carries the value.
    void Callback(string key)
    {
        // The onupdateparams and oncompleteparams keys are never read, unlike iTween, which passes
        // those values to the named method.
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = args[key + "target"] as GameObject;
        if (ReferenceEquals(target, null)) target = gameObject;
        if (!target) return;
        if (kind == Kind.Value && key == "onupdate") target.SendMessage(method, currentValue, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }

    static Vector3 Axes(Hashtable args, string key, Vector3 current)
    {
        Vector3 v = args.Contains(key) ? ToVector3(args[key]) : current;
        if (args.Contains("x")) v.x = ToFloat(args["x"]);
        if (args.Contains("y")) v.y = ToFloat(args["y"]);
        if (args.Contains("z")) v.z = ToFloat(args["z"]);
        return v;
    }

    static Vector3 ToVector3(object value)
    {
        if (value is Vector2) return (Vector2)value;
        return value is Vector3 ? (Vector3)value : Vector3.zero;
    }

    static float ToFloat(object value) { return value == null ? 0f : Convert.ToSingle(value); }

    static bool IsTrue(object value) { return value is bool && (bool)value; }

    // A damped shake that starts and ends at zero.
    static float Punch(float t) { return Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 2f * Mathf.PI / 0.3f); }

    // The standard easing curves, as progress from 0 to 1 (back, elastic and spring overshoot).
    static float Ease(EaseType type, float t)
    {
        const float back = 1.70158f, backInOut = back * 1.525f;
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return InOut(t, 2);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeInOutCubic: return InOut(t, 3);
            case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeInOutQuart: return InOut(t, 4);
            case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeInOutQuint: return InOut(t, 5);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
            case EaseType.linear: return t;
            case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 4.5f) * Mathf.Exp(-6f * t);
            case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
            case EaseType.easeOutBounce: return BounceOut(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
            case EaseType.easeInBack: return (back + 1f) * t * t * t - back * t * t;
            case EaseType.easeOutBack: return 1f + (back + 1f) * Mathf.Pow(t - 1f, 3f) + back * Mathf.Pow(t - 1f, 2f);
            case EaseType.easeInOutBack:
                return t < 0.5f
                    ? Mathf.Pow(2f * t, 2f) * ((backInOut + 1f) * 2f * t - backInOut) / 2f
                    : (Mathf.Pow(2f * t - 2f, 2f) * ((backInOut + 1f) * (2f * t - 2f) + backInOut) + 2f) / 2f;
            case EaseType.easeInElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * 2f * Mathf.PI / 3f);
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
            case EaseType.easeInOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                float k = Mathf.Sin((20f * t - 11.125f) * 2f * Mathf.PI / 4.5f);
                return t < 0.5f ? -(Mathf.Pow(2f, 20f * t - 10f) * k) / 2f : Mathf.Pow(2f, -20f * t + 10f) * k / 2f + 1f;
            case EaseType.punch: return Punch(t);
            default: return t;
        }
    }

    static float InOut(float t, int power)
    {
        return t < 0.5f ? Mathf.Pow(2f, power - 1) * Mathf.Pow(t, power) : 1f - Mathf.Pow(-2f * t + 2f, power) / 2f;
    }

    static float BounceOut(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
