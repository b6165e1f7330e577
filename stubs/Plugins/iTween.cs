// Stand-in replacement for the iTween tween library, written from its callers in src/ (only the
// members they use). Each tween is an iTween component on the target that the engine updates once
// per frame; it ends at exactly the target value and then sends its callbacks.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only the curves its callers name are here; iTween itself has many more ease types, so any
    /// other name given as a string makes Launch throw from Enum.Parse.
    /// </summary>
    public enum EaseType { linear, easeInSine, easeOutExpo, easeInOutExpo, easeInBack, easeOutBack, easeInOutBack, easeInOutBounce, easeOutElastic }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Scale, Rotate, Color, Shake }

    const float Eps = 1e-4f;

    Kind kind;
    string method;
    Hashtable args;
    float delay, duration = 1f, elapsed;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    bool isLocal, begun, stopped;
    Vector3 vFrom, vTo, vEnd;
    Color cFrom, cTo;

    // ---- public API -------------------------------------------------------------------------

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        if (args == null) return table;
        // A trailing key without a value is dropped and a null key skipped, whereas iTween's Hash
        // logs an error and returns null for an odd count of arguments.
        for (int i = 0; i + 1 < args.Length; i += 2)
            if (args[i] != null) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "moveto", Kind.Move);
    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "moveby", Kind.Move);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scaleto", Kind.Scale);
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, "scalefrom", Kind.Scale);
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) => ScaleFrom(target, Hash("scale", scale, "time", time));
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, "rotateto", Kind.Rotate);
    public static void RotateTo(GameObject target, Vector3 rotation, float time) => RotateTo(target, Hash("rotation", rotation, "time", time));
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, "rotateby", Kind.Rotate);
    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, args, "colorto", Kind.Color);
    public static void FadeTo(GameObject target, Hashtable args) => Launch(target, args, "fadeto", Kind.Color);
    public static void FadeFrom(GameObject target, Hashtable args) => Launch(target, args, "fadefrom", Kind.Color);
    public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, "shakeposition", Kind.Shake);

    /// <summary>Stops and removes every tween on the object; stopped tweens never call back.</summary>
    public static void Stop(GameObject target)
    {
        if (!target) return;
        foreach (var tween in target.GetComponents<iTween>()) tween.Kill();
    }

    // ---- set-up -----------------------------------------------------------------------------

    static void Launch(GameObject target, Hashtable args, string method, Kind kind)
    {
        if (!target) return;
        var tween = target.AddComponent<iTween>();
        tween.method = method;
        tween.kind = kind;
        tween.args = new Hashtable();
        if (args != null)
            foreach (DictionaryEntry e in args)
                if (e.Key != null) tween.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        // Only time sets the length: iTween's speed argument, which it accepts in place of time,
        // is ignored here, so a tween given only speed lasts the default 1 s.
        tween.duration = tween.Float("time", 1f);
        tween.delay = tween.Float("delay", 0f);
        tween.isLocal = tween.Bool("islocal");
        object easeArg = tween.args["easetype"], loopArg = tween.args["looptype"];
        if (easeArg != null) tween.ease = easeArg is EaseType et ? et : (EaseType)Enum.Parse(typeof(EaseType), easeArg.ToString(), true);
        if (loopArg != null) tween.loop = loopArg is LoopType lt ? lt : (LoopType)Enum.Parse(typeof(LoopType), loopArg.ToString(), true);
        if (tween.duration <= 0f) tween.loop = LoopType.none;
        // With no delay, the delay is over at once: the tween begins now (a "From" tween shows its
        // start value right away); otherwise it begins in the Update where the delay runs out.
        if (tween.delay <= 0f) tween.Begin();
    }

    float Float(string key, float fallback)
    {
        object v = args[key];
        return v == null ? fallback : Convert.ToSingle(v, CultureInfo.InvariantCulture);
    }

    bool Bool(string key)
    {
        object v = args[key];
        return v is bool b ? b : v != null && Convert.ToBoolean(v, CultureInfo.InvariantCulture);
    }

    float Alpha(float fallback) => args.ContainsKey("alpha") ? Float("alpha", fallback) : Float("amount", fallback);

    Vector3 Vec(string key, Vector3 fallback) => args[key] is Vector3 v ? v : fallback;

    // "x"/"y"/"z" amounts, or "amount" as a Vector3.
    Vector3 Amount() =>
        args["amount"] is Vector3 v ? v : new Vector3(Float("x", 0f), Float("y", 0f), Float("z", 0f));

    // ---- frame loop -------------------------------------------------------------------------

    void Update()
    {
        if (stopped || !gameObject) return;
        elapsed += Time.deltaTime;
        if (!begun)
        {
            if (elapsed < delay - Eps) return;
            elapsed = delay;
            Begin();
            if (stopped) return;
        }
        float run = elapsed - delay;
        if (loop == LoopType.none)
        {
            if (duration <= 0f || run >= duration - Eps) { Finish(); return; }
            Apply(Ease(run / duration), run / duration);
            return;
        }
        float p = run / duration, n = Mathf.Floor(p), f = p - n;
        if (loop == LoopType.pingPong && ((int)n & 1) == 1) f = 1f - f;
        Apply(Ease(f), f);
    }

    void Begin()
    {
        begun = true;
        foreach (var other in GetComponents<iTween>())
            if (other != this && other.begun && other.kind == kind) other.Kill();
        Transform t = transform;
        switch (method)
        {
            case "moveto":
                vFrom = Position();
                vTo = vEnd = Vec("position", vFrom);
                break;
            case "moveby":
                vFrom = Position();
                vTo = vEnd = vFrom + Amount();
                break;
            case "shakeposition":
                vFrom = vTo = vEnd = Position();
                break;
            case "scaleto":
                vFrom = t.localScale;
                vTo = vEnd = Vec("scale", vFrom);
                break;
            case "scalefrom":
                vTo = vEnd = t.localScale;
                vFrom = Vec("scale", vTo);
                t.localScale = vFrom;
                break;
            case "rotateto":
                vFrom = Rotation().eulerAngles;
                vEnd = Vec("rotation", vFrom);
                vTo = new Vector3(Shortest(vFrom.x, vEnd.x), Shortest(vFrom.y, vEnd.y), Shortest(vFrom.z, vEnd.z));
                break;
            case "rotateby":
                vFrom = Rotation().eulerAngles;
                vTo = vEnd = vFrom + Amount() * 360f;
                break;
            case "colorto":
                cFrom = cTo = GetColor();
                if (args["color"] is Color c) cTo = c;
                break;
            case "fadeto":
                cFrom = cTo = GetColor();
                cTo.a = Alpha(cFrom.a);
                break;
            case "fadefrom":
                cFrom = cTo = GetColor();
                cFrom.a = Alpha(cTo.a);
                SetColor(cFrom);
                break;
        }
        Callback("onstart");
    }

    static float Shortest(float from, float to) => from + (Mathf.Repeat(to - from + 180f, 360f) - 180f);

    // eased: eased fraction (may overshoot 0..1); raw: linear fraction of the run.
    void Apply(float eased, float raw)
    {
        switch (kind)
        {
            case Kind.Move: SetPosition(Vector3.LerpUnclamped(vFrom, vTo, eased)); break;
            case Kind.Scale: transform.localScale = Vector3.LerpUnclamped(vFrom, vTo, eased); break;
            case Kind.Rotate: SetRotation(Quaternion.Euler(Vector3.LerpUnclamped(vFrom, vTo, eased))); break;
            case Kind.Color:
                SetColor(new Color(cFrom.r + (cTo.r - cFrom.r) * eased, cFrom.g + (cTo.g - cFrom.g) * eased,
                                   cFrom.b + (cTo.b - cFrom.b) * eased, cFrom.a + (cTo.a - cFrom.a) * eased));
                break;
            case Kind.Shake:
                Vector3 a = Vec("amount", Vector3.zero) * (1f - Mathf.Clamp01(raw));
                SetPosition(vFrom + new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y),
                                                UnityEngine.Random.Range(-a.z, a.z)));
                break;
        }
    }

    void Finish()
    {
        stopped = true;
        switch (kind)
        {
            case Kind.Move: case Kind.Shake: SetPosition(vEnd); break;
            case Kind.Scale: transform.localScale = vEnd; break;
            case Kind.Rotate: SetRotation(Quaternion.Euler(vEnd)); break;
            case Kind.Color: SetColor(cTo); break;
        }
        Destroy(this);
        Callback("oncomplete");
    }

    void Kill()
    {
        if (stopped) return;
        stopped = true;
        Destroy(this);
    }

    void Callback(string key)
    {
        if (!(args[key] is string name) || name.Length == 0) return;
        GameObject target = args[key + "target"] as GameObject;
        if (target is null) target = gameObject;
        if (!target) return;
        if (args.ContainsKey(key + "params")) target.SendMessage(name, args[key + "params"]);
        else target.SendMessage(name);
    }

    // ---- target values ----------------------------------------------------------------------

    Vector3 Position() => isLocal ? transform.localPosition : transform.position;

    void SetPosition(Vector3 p)
    {
        if (isLocal) transform.localPosition = p;
        else transform.position = p;
    }

    Quaternion Rotation() => isLocal ? transform.localRotation : transform.rotation;

    void SetRotation(Quaternion q)
    {
        if (isLocal) transform.localRotation = q;
        else transform.rotation = q;
    }

    /// <summary>
    /// Colour is read from a SpriteRenderer, else a UI Graphic, else taken as white; iTween works
    /// on a renderer's material colour, a light or a GUI element instead, and by default also
    /// tweens the object's children, which this stub never does.
    /// </summary>
    Color GetColor()
    {
        var sprite = GetComponent<SpriteRenderer>();
        if (sprite) return sprite.color;
        var graphic = GetComponent<UnityEngine.UI.Graphic>();
        return graphic ? graphic.color : Color.white;
    }

    void SetColor(Color c)
    {
        var sprite = GetComponent<SpriteRenderer>();
        if (sprite) { sprite.color = c; return; }
        var graphic = GetComponent<UnityEngine.UI.Graphic>();
        if (graphic) graphic.color = c;
    }

    // ---- easing curves (t in 0..1, f(0) = 0, f(1) = 1) --------------------------------------

    float Ease(float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
        switch (ease)
        {
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case EaseType.easeOutBack: { float u = t - 1f; return 1f + c3 * u * u * u + c1 * u * u; }
            case EaseType.easeInOutBack:
                if (t < 0.5f) { float u = 2f * t; return u * u * ((c2 + 1f) * u - c2) / 2f; }
                else { float u = 2f * t - 2f; return (u * u * ((c2 + 1f) * u + c2) + 2f) / 2f; }
            case EaseType.easeInOutBounce:
                return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
            case EaseType.easeOutElastic:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            default: return t;
        }
    }

    static float OutBounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
