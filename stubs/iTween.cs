// Stand-in for the iTween tween library, written from the game's own calls: it moves, scales and
// shakes an object a little each frame and ends exactly on the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInSine, easeOutSine, easeOutCirc }

    string kind;
    Vector3[] points;
    bool isLocal, done;
    float time, elapsed;
    EaseType easeType;

    // Keys are read without regard to case.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3[] path = args.ContainsKey("path") ? (Vector3[])args["path"] : new Vector3[] { (Vector3)args["position"] };
        Vector3 from = local ? target.transform.localPosition : target.transform.position;
        Begin(target, "move", Prepend(from, path), local, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Begin(target, "scale", new Vector3[] { target.transform.localScale, (Vector3)args["scale"] }, true, args);
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Vector3 from = target.transform.position;
        Begin(target, "shake", new Vector3[] { from, amount }, false, Hash("time", time));
    }

    static Vector3[] Prepend(Vector3 first, Vector3[] rest)
    {
        Vector3[] all = new Vector3[rest.Length + 1];
        all[0] = first;
        rest.CopyTo(all, 1);
        return all;
    }

    // A new tween of the same kind on an object replaces the one running there.
    static void Begin(GameObject target, string kind, Vector3[] points, bool local, Hashtable args)
    {
        iTween tween = null;
        foreach (Component c in target.components)
            if (c is iTween running && running.kind == kind && !running.done)
                tween = running;
        if (tween == null)
            tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.points = points;
        tween.isLocal = local;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        // With no ease type given, the tween runs linear here, unlike iTween, whose default is
        // easeOutExpo.
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.elapsed = 0;
    }

    void Update()
    {
        if (done)
            return;
        elapsed += Time.deltaTime;
        float t = time > 0 ? Math.Min(1f, elapsed / time) : 1f;
        if (kind == "scale")
            transform.localScale = Along(Ease(t));
        else if (kind == "shake")
        {
            Vector3 amount = points[1] * (1 - t);
            transform.position = points[0] + new Vector3(Spread(amount.x), Spread(amount.y), Spread(amount.z));
        }
        else if (isLocal)
            transform.localPosition = Along(Ease(t));
        else
            transform.position = Along(Ease(t));
        if (t >= 1)
        {
            done = true;
            Destroy(this);
        }
    }

    static float Spread(float amount)
    {
        return (UnityEngine.Random.Range(0, 2001) - 1000) / 1000f * amount;
    }

    // The point at e (0..1) on the polyline through the points, each leg an equal share.
    Vector3 Along(float e)
    {
        // The legs are straight here, unlike iTween, which moves along a curved spline through the
        // path points.
        int legs = points.Length - 1;
        if (e >= 1)
            return points[legs];
        float at = e * legs;
        int leg = Math.Min(legs - 1, (int)at);
        float f = at - leg;
        return points[leg] + (points[leg + 1] - points[leg]) * f;
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
            default: return t;
        }
    }
}
