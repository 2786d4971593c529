// Stand-in for LeanTween: starts tweens and moves them each frame by Time.deltaTime (unscaled when asked).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();
    private static bool s_hooked;
    private static int s_lastId;

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.Value, gameObject, time);
        d.from = new Vector3(from, 0f, 0f);
        d.to = new Vector3(to, 0f, 0f);
        return d;
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.Rotate, gameObject, time);
        d.to = to;
        return d;
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr d = Add(LTDescr.Kind.RotateAroundLocal, gameObject, time);
        d.axis = axis;
        d.to = axis.normalized * add;
        return d;
    }

    public static void cancel(GameObject gameObject)
    {
        Cancel(d => ReferenceEquals(d.obj, gameObject));
    }

    public static void cancel(GameObject gameObject, int id)
    {
        Cancel(d => ReferenceEquals(d.obj, gameObject) && d.id == id);
    }

    private static void Cancel(Predicate<LTDescr> match)
    {
        foreach (LTDescr d in s_tweens)
        {
            if (match(d)) d.done = true;
        }
        s_tweens.RemoveAll(d => d.done);
    }

    public static void cancelAll()
    {
        foreach (LTDescr d in s_tweens) d.done = true;
        s_tweens.Clear();
    }

    private static LTDescr Add(LTDescr.Kind kind, GameObject gameObject, float time)
    {
        Hook();
        LTDescr d = new LTDescr { kind = kind, obj = gameObject, time = time, id = ++s_lastId };
        s_tweens.Add(d);
        return d;
    }

    private static void Hook()
    {
        if (s_hooked) return;
        s_hooked = true;
        // The host drives the tweens after LateUpdate. In LeanTween, the tweens are driven by the
        // LeanTween component on the hidden GameObject it makes for itself, so in this stub no
        // such object appears in the scene.
        EngineHost.AfterLateUpdate += Update;
        EngineHost.OnReset += cancelAll;
    }

    private static void Update()
    {
        // A copy, because callbacks may start or cancel tweens.
        foreach (LTDescr d in s_tweens.ToArray())
        {
            if (d.done) continue;
            if (d.obj == null)
            {
                d.done = true;
                s_tweens.Remove(d);
                continue;
            }
            try
            {
                if (d.Advance(d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) && !d.done)
                {
                    d.done = true;
                    s_tweens.Remove(d);
                    if (d.onComplete != null) d.onComplete();
                }
            }
            catch (Exception e)
            {
                // Reported like an exception in a script; the failing tween is dropped.
                EngineHost.Report(e);
                d.done = true;
                s_tweens.Remove(d);
            }
        }
    }
}
