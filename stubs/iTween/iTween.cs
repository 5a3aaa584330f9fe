// Stand-in for iTween (headless build): each tween is an iTween component added to the target
// GameObject. After "delay" it eases the object from where it then is to the target over "time"
// (default 1 s) on Time.deltaTime, or on the unscaled clock with "ignoretimescale"; at the end it snaps
// to the target, destroys itself and sends "oncomplete" to "oncompletetarget" (else its own object).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, cubicOut,
        easeInSine, easeOutSine, easeInOutSine, easeInBounce, easeOutBounce
    }

    /// <summary>
    /// Only none and loop are offered; iTween also has pingPong.
    /// </summary>
    public enum LoopType { none, loop }

    // MoveTo, ScaleTo, RotateTo, RotateAdd, FadeTo, FadeFrom or PunchScale.
    public string kind;
    public Hashtable args;

    float m_Elapsed, m_RealTime;
    bool m_Started, m_Done;
    Vector3 m_From, m_To;
    readonly List<Action<float>> m_FadeSet = new List<Action<float>>();
    readonly List<float> m_FadeFrom = new List<float>(), m_FadeTo = new List<float>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "ScaleTo", args); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "RotateTo", args); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "RotateAdd", args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "FadeTo", args); }
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, "FadeFrom", args); }
    public static void FadeFrom(GameObject target, float alpha, float time) { FadeFrom(target, Hash("alpha", alpha, "time", time)); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "PunchScale", args); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }

    public static iTween Launch(GameObject target, string kind, Hashtable args)
    {
        // Each call adds another component, so two tweens of one kind on the same object run side
        // by side; iTween instead stops the older conflicting tween.
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args ?? new Hashtable();
        tween.m_RealTime = Time.realtimeSinceStartup;
        // FadeFrom shows the given alpha at once and fades back to what the object had.
        if (kind == "FadeFrom")
        {
            tween.CollectFades(tween.Float("alpha", 0f), true);
            tween.ApplyFades(0f);
            tween.m_Started = true;
        }
        return tween;
    }

    void Update()
    {
        if (m_Done) return;
        float dt = Time.deltaTime;
        if (Bool("ignoretimescale"))
        {
            float now = Time.realtimeSinceStartup;
            dt = now - m_RealTime;
            m_RealTime = now;
        }
        m_Elapsed += dt;
        float delay = Float("delay", 0f), time = Float("time", 1f);
        if (m_Elapsed < delay) return;
        if (!m_Started)
        {
            m_Started = true;
            Begin();
        }
        float t = time <= 0f ? 1f : Math.Min(1f, (m_Elapsed - delay) / time);
        Apply(t < 1f ? t : 1f);
        if (t < 1f) return;
        if (Looping())
        {
            m_Elapsed -= time > 0f ? time : m_Elapsed - delay;
            return;
        }
        m_Done = true;
        Destroy(this);
        // Only oncomplete is sent; iTween's onstart and onupdate callbacks are never called here.
        string oncomplete = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(oncomplete)) return;
        GameObject receiver = args.ContainsKey("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
        if (receiver == null) return;
        object param = args["oncompleteparams"];
        if (param != null) receiver.SendMessage(oncomplete, param, SendMessageOptions.DontRequireReceiver);
        else receiver.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
    }

    void Begin()
    {
        bool local = Bool("islocal");
        switch (kind)
        {
            case "MoveTo":
                m_From = local ? transform.localPosition : transform.position;
                m_To = Target("position", m_From, local);
                break;
            case "ScaleTo":
                m_From = transform.localScale;
                m_To = Target("scale", m_From, true);
                break;
            case "RotateTo":
                m_From = transform.eulerAngles;
                m_To = Target("rotation", m_From, false);
                m_To = new Vector3(m_From.x + DeltaAngle(m_From.x, m_To.x), m_From.y + DeltaAngle(m_From.y, m_To.y), m_From.z + DeltaAngle(m_From.z, m_To.z));
                break;
            case "RotateAdd":
                m_From = transform.eulerAngles;
                m_To = m_From + Target("amount", Vector3.zero, false);
                break;
            case "PunchScale":
                m_From = transform.localScale;
                m_To = Target("amount", Vector3.zero, false);
                break;
            case "FadeTo":
                CollectFades(Float("alpha", 0f), false);
                break;
        }
    }

    void Apply(float t)
    {
        // A missing or unknown easetype falls back to linear here, while iTween's default is
        // easeOutExpo.
        float e = t >= 1f ? 1f : Ease(EaseOf(args["easetype"]), t);
        switch (kind)
        {
            case "MoveTo":
                if (Bool("islocal")) transform.localPosition = m_From + (m_To - m_From) * e;
                else transform.position = m_From + (m_To - m_From) * e;
                break;
            case "ScaleTo":
                transform.localScale = m_From + (m_To - m_From) * e;
                break;
            case "RotateTo":
            case "RotateAdd":
                transform.eulerAngles = m_From + (m_To - m_From) * e;
                break;
            case "PunchScale":
                transform.localScale = m_From + m_To * ((float)Math.Sin(t * Math.PI * 3) * (1f - t));
                break;
            case "FadeTo":
            case "FadeFrom":
                ApplyFades(e);
                break;
        }
    }

    // The target Vector3 under key (a Vector3, or a Transform's position/scale/angles), then the
    // x, y, z keys for single axes; axes not given keep their start values.
    Vector3 Target(string key, Vector3 start, bool local)
    {
        Vector3 v = start;
        object o = args[key];
        if (o is Vector3) v = (Vector3)o;
        else if (o is Transform)
        {
            Transform tr = (Transform)o;
            v = key == "scale" ? tr.localScale : key == "rotation" ? tr.eulerAngles : local ? tr.localPosition : tr.position;
        }
        if (args.ContainsKey("x")) v.x = Float("x", v.x);
        if (args.ContainsKey("y")) v.y = Float("y", v.y);
        if (args.ContainsKey("z")) v.z = Float("z", v.z);
        return v;
    }

    // Each renderer's material colour and each EZ GUI sprite/text on the object and its children.
    void CollectFades(float alpha, bool fadeFrom)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            Material m = r.material;
            if (m == null) continue;
            AddFade(m.color.a, alpha, fadeFrom, a => { Color c = m.color; c.a = a; m.color = c; });
        }
        foreach (EZSprite s in GetComponentsInChildren<EZSprite>())
            AddFade(s.Color.a, alpha, fadeFrom, a => { Color c = s.Color; c.a = a; s.SetColor(c); });
    }

    void AddFade(float current, float alpha, bool fadeFrom, Action<float> set)
    {
        m_FadeSet.Add(set);
        m_FadeFrom.Add(fadeFrom ? alpha : current);
        m_FadeTo.Add(fadeFrom ? current : alpha);
    }

    void ApplyFades(float e)
    {
        for (int i = 0; i < m_FadeSet.Count; i++) m_FadeSet[i](m_FadeFrom[i] + (m_FadeTo[i] - m_FadeFrom[i]) * e);
    }

    bool Looping()
    {
        object o = args["looptype"];
        return (o is LoopType && (LoopType)o == LoopType.loop) || (o is string && ((string)o).ToLowerInvariant() == "loop");
    }

    float Float(string key, float def)
    {
        object o = args[key];
        return o == null ? def : Convert.ToSingle(o);
    }

    bool Bool(string key)
    {
        object o = args[key];
        return o != null && Convert.ToBoolean(o);
    }

    static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    static EaseType EaseOf(object o)
    {
        if (o is EaseType) return (EaseType)o;
        EaseType e;
        if (o is string && Enum.TryParse((string)o, true, out e)) return e;
        return EaseType.linear;
    }

    public static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic:
            case EaseType.cubicOut: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
            case EaseType.easeInBounce: return 1f - Bounce(1f - t);
            case EaseType.easeOutBounce: return Bounce(t);
            default: return t;
        }
    }

    // Falls to 1 and bounces three times, each lower.
    static float Bounce(float t)
    {
        const float k = 7.5625f, d = 2.75f;
        if (t < 1f / d) return k * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
        t -= 2.625f / d;
        return k * t * t + 0.984375f;
    }
}
