// Stand-in for the iTween tweening library: a small working replacement, written from the game's calls, that tweens position, scale, colour, alpha and values over the engine's frames.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutExpo,
        easeOutSine,
        easeInOutSine,
        easeInBack,
        easeOutBack,
        easeOutBounce,
        spring
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    Hashtable args;
    string type;
    Func<iTween, iTween, Action<float>> begin;
    Action<float> step;
    Vector3 rest;
    float delay;
    float duration;
    float elapsed;
    bool begun;
    bool ended;
    EaseType ease;
    LoopType loop;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd count silently drops the last, unpaired argument here, where iTween's own Hash
        // logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // iTween runs a path along a smoothed curve through its points; Move here goes in straight
        // lines from point to point, spreading the eased progress evenly over the total length.
        Move(target, args, start => args.Contains("path") ? (Vector3[])args["path"] : new[] { start, Vector(args, "position", start) });
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Move(target, args, start => new[] { start, start + Vector(args, "amount", Vector3.zero) });
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Scale(target, args, Vector(args, "scale", target.transform.localScale));
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Vector3 end = target.transform.localScale;
        target.transform.localScale = Vector(args, "scale", end);
        Scale(target, args, end);
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Punch(target, Hash("amount", amount, "time", time), "scale");
    }

    public static void PunchPosition(GameObject target, Hashtable args)
    {
        Punch(target, args, "move");
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        Paint(target, Hash("time", time), color, 0f);
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Paint(target, args, null, Number(args, "alpha", 0f));
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        GameObject receiver = args.Contains("onupdatetarget") ? (GameObject)args["onupdatetarget"] : target;
        string method = (string)args["onupdate"];
        Launch(target, args, "value", (tween, replaced) =>
        {
            // iTween sends a ValueTo number as a float; this stub rounds it to an int when the
            // receiver has a one-int-parameter method of the onupdate name.
            bool wholeNumbers = method != null && receiver.GetComponents<MonoBehaviour>()
                .SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .Any(m => m.Name == method && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(int));
            return e =>
            {
                object value;
                if (args["from"] is Color)
                {
                    value = Mix((Color)args["from"], (Color)args["to"], e);
                }
                else
                {
                    // Vector2, Vector3 and Rect values, which iTween's ValueTo also takes, are not
                    // handled here: Convert.ToSingle throws on them.
                    float from = Number(args, "from", 0f);
                    float to = Number(args, "to", 0f);
                    value = wholeNumbers ? (object)Mathf.RoundToInt(from + (to - from) * e) : from + (to - from) * e;
                }
                if (method != null && receiver)
                {
                    receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
                }
            };
        });
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.ended = true;
            Destroy(tween);
        }
    }

    static void Move(GameObject target, Hashtable args, Func<Vector3, Vector3[]> route)
    {
        Transform t = target.transform;
        Launch(target, args, "move", (tween, replaced) =>
        {
            Vector3[] points = route(t.position);
            float[] lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            }
            float total = lengths[points.Length - 1];
            if (args.Contains("speed"))
            {
                tween.duration = total / Number(args, "speed", 1f);
            }
            tween.rest = points[points.Length - 1];
            return e =>
            {
                float d = e * total;
                int i = 1;
                while (i < points.Length - 1 && d > lengths[i])
                {
                    i++;
                }
                float segment = lengths[i] - lengths[i - 1];
                t.position = points[i - 1] + (points[i] - points[i - 1]) * (segment > 0f ? (d - lengths[i - 1]) / segment : e);
            };
        });
    }

    static void Scale(GameObject target, Hashtable args, Vector3 end)
    {
        Transform t = target.transform;
        Launch(target, args, "scale", (tween, replaced) =>
        {
            Vector3 start = t.localScale;
            tween.rest = end;
            return e => t.localScale = start + (end - start) * e;
        });
    }

    // A punch jumps out by amount and swings back, dying out on its rest value: the value it began
    // from, or the end of the tween of its kind that it replaces.
    static void Punch(GameObject target, Hashtable args, string type)
    {
        Transform t = target.transform;
        Vector3 amount = Vector(args, "amount", Vector3.zero);
        Launch(target, args, type, (tween, replaced) =>
        {
            tween.ease = EaseType.linear;
            tween.rest = replaced != null ? replaced.rest : type == "scale" ? t.localScale : t.position;
            return p =>
            {
                Vector3 value = tween.rest + amount * (float)(Math.Sin(p * Math.PI * 4) * (1 - p) * (1 - p));
                if (type == "scale")
                {
                    t.localScale = value;
                }
                else
                {
                    t.position = value;
                }
            };
        });
    }

    // Colours the sprites, text meshes and other renderers' materials of the object and its
    // children: to color, or, without one, only their alpha to alpha.
    static void Paint(GameObject target, Hashtable args, Color? color, float alpha)
    {
        Launch(target, args, "color", (tween, replaced) =>
        {
            Action<float> steps = e => { };
            foreach (SpriteRenderer sprite in target.GetComponentsInChildren<SpriteRenderer>(true))
            {
                steps += Blend(() => sprite.color, c => sprite.color = c, color, alpha);
            }
            foreach (TextMesh text in target.GetComponentsInChildren<TextMesh>(true))
            {
                steps += Blend(() => text.color, c => text.color = c, color, alpha);
            }
            foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true).Where(r => !(r is SpriteRenderer)))
            {
                steps += Blend(() => renderer.material.color, c => renderer.material.color = c, color, alpha);
            }
            return steps;
        });
    }

    static Action<float> Blend(Func<Color> get, Action<Color> set, Color? color, float alpha)
    {
        Color start = get();
        Color end = color ?? new Color(start.r, start.g, start.b, alpha);
        return e =>
        {
            Color c = Mix(start, end, e);
            if (color == null)
            {
                Color now = get();
                c = new Color(now.r, now.g, now.b, c.a);
            }
            set(c);
        };
    }

    static void Launch(GameObject target, Hashtable args, string type, Func<iTween, iTween, Action<float>> begin)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.type = type;
        tween.begin = begin;
        tween.delay = Number(args, "delay", 0f);
        tween.duration = Number(args, "time", 1f);
        tween.ease = args["easetype"] is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)args["easetype"], true) : (EaseType)(args["easetype"] ?? EaseType.easeOutExpo);
        tween.loop = args["looptype"] is string ? (LoopType)Enum.Parse(typeof(LoopType), (string)args["looptype"], true) : (LoopType)(args["looptype"] ?? LoopType.none);
    }

    // A tween starts on the frame after the call, after its delay, and takes its start values then. Starting ends the running
    // tween of the same kind on the object; values never replace each other.
    void BeginTween()
    {
        begun = true;
        iTween replaced = null;
        foreach (iTween other in GetComponents<iTween>().Where(o => o != this && o.begun && !o.ended && o.type == type && type != "value"))
        {
            replaced = other;
            other.ended = true;
            Destroy(other);
        }
        step = begin(this, replaced);
    }

    void Update()
    {
        if (args == null)
        {
            Destroy(this);
            return;
        }
        if (ended)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (!begun)
        {
            if (elapsed < delay)
            {
                return;
            }
            elapsed -= delay;
            BeginTween();
        }
        float p = duration > 0f ? elapsed / duration : 1f;
        if (loop == LoopType.none && p >= 1f - 1e-5f)
        {
            step(1f);
            ended = true;
            Destroy(this);
            if (args.Contains("oncomplete"))
            {
                GameObject receiver = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
                if (receiver)
                {
                    // iTween passes the oncompleteparams value to this method; the stub ignores
                    // that key and always sends null.
                    receiver.SendMessage((string)args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
                }
            }
            return;
        }
        p = loop == LoopType.pingPong ? 1f - Math.Abs(p % 2f - 1f) : p % 1f;
        step(Ease(ease, p));
    }

    static float Ease(EaseType type, float p)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case EaseType.easeOutExpo:
                return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
            case EaseType.easeOutSine:
                return (float)Math.Sin(p * Math.PI / 2);
            case EaseType.easeInOutSine:
                return (float)(1 - Math.Cos(p * Math.PI)) / 2f;
            case EaseType.easeInBack:
                return p * p * ((back + 1f) * p - back);
            case EaseType.easeOutBack:
                p -= 1f;
                return 1f + p * p * ((back + 1f) * p + back);
            case EaseType.easeOutBounce:
                if (p < 1f / 2.75f)
                {
                    return 7.5625f * p * p;
                }
                float[] offsets = p < 2f / 2.75f ? new[] { 1.5f, 0.75f } : p < 2.5f / 2.75f ? new[] { 2.25f, 0.9375f } : new[] { 2.625f, 0.984375f };
                p -= offsets[0] / 2.75f;
                return 7.5625f * p * p + offsets[1];
            case EaseType.spring:
                // This spring curve is the stub's own formula, not iTween's spring.
                return 1f - (1f - p) * (float)(Math.Exp(-5 * p) * Math.Cos(3 * Math.PI * p));
            default:
                return p;
        }
    }

    static Color Mix(Color from, Color to, float e)
    {
        return new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e, from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e);
    }

    static float Number(Hashtable args, string key, float otherwise)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    static Vector3 Vector(Hashtable args, string key, Vector3 otherwise)
    {
        Vector3 v = args.Contains(key) ? (Vector3)args[key] : otherwise;
        // Only x and y overrides are read here, where iTween also takes a z key.
        v.x = Number(args, "x", v.x);
        v.y = Number(args, "y", v.y);
        return v;
    }
}
