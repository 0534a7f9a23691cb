// Stand-in for the iTween tweening library: MoveBy/RotateBy tweens driven from Update, and DrawLineGizmos.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    bool rotate, pingPong, started, done;
    Vector3 amount, start;
    float time, delay, elapsed;
    string easeType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveBy(GameObject target, Hashtable args) { Add(target, args, false); }
    public static void RotateBy(GameObject target, Hashtable args) { Add(target, args, true); }

    public static void DrawLineGizmos(Transform[] path, Color color)
    {
        if (path == null || path.Length < 2)
            return;
        Gizmos.color = color;
        for (int i = 1; i < path.Length; i++)
            Gizmos.DrawLine(path[i - 1].position, path[i].position);
    }

    static float Get(Hashtable args, string key, float absent)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : absent;
    }

    static void Add(GameObject target, Hashtable args, bool rotate)
    {
        iTween tween = target.AddComponent<iTween>();
        float scale = rotate ? 360f : 1f;
        tween.rotate = rotate;
        // Only the x, y and z keys are read; iTween also takes an amount vector, which this stub
        // ignores.
        tween.amount = new Vector3(Get(args, "x", 0), Get(args, "y", 0), Get(args, "z", 0)) * scale;
        tween.time = Get(args, "time", 1);
        tween.delay = Get(args, "delay", 0);
        tween.easeType = args["easeType"] as string;
        tween.pingPong = (args["loopType"] as string) == "pingPong";
    }

    void Update()
    {
        if (done)
            return;
        elapsed += Time.deltaTime;
        if (elapsed < delay)
            return;
        if (!started)
        {
            started = true;
            start = rotate ? transform.localEulerAngles : transform.position;
        }
        float phase = time > 0 ? (elapsed - delay) / time : 1f;
        float t;
        if (pingPong)
        {
            int cycle = (int)Math.Floor(phase);
            t = phase - cycle;
            if (cycle % 2 == 1)
                t = 1f - t;
        }
        else
        {
            t = Math.Min(phase, 1f);
            done = t >= 1f;
        }
        Vector3 value = start + amount * Ease(t);
        if (rotate)
            transform.localEulerAngles = value;
        else
            transform.position = value;
    }

    /// <summary>
    /// Only these two curves are shaped here; any other or missing easeType moves linearly, whereas
    /// iTween has many more curves and defaults to easeOutExpo.
    /// </summary>
    float Ease(float t)
    {
        if (easeType == "easeInOutExpo")
        {
            if (t <= 0f || t >= 1f)
                return t <= 0f ? 0f : 1f;
            return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
        }
        if (easeType != "easeInOutBack")
            return t;
        float s = 1.70158f * 1.525f, u = 2f * t;
        if (u < 1f)
            return u * u * ((s + 1f) * u - s) / 2f;
        u -= 2f;
        return (u * u * ((s + 1f) * u + s) + 2f) / 2f;
    }
}
