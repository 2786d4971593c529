// Stand-in for LeanTween's LTDescr: one running tween, configured by chained setters.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind { Value, Rotate, RotateAroundLocal }

    internal Kind kind;
    internal GameObject obj;
    internal Vector3 from;
    internal Vector3 to;
    internal Vector3 axis;
    internal float time;
    internal float passed;
    internal float delay;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool loop;
    internal bool ignoreTimeScale;
    internal bool started;
    internal bool done;
    internal Quaternion startRotation;
    internal float appliedAngle;
    internal Action<float> onUpdate;
    internal Action onComplete;

    // Tells this tween from the others on its object, for cancel.
    public int id;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }

    // Loops for ever, starting each cycle again from the beginning.
    public LTDescr setLoopClamp() { loop = true; return this; }

    public LTDescr setOnUpdate(Action<float> onUpdateValue) { onUpdate = onUpdateValue; return this; }

    public LTDescr setOnComplete(Action onCompleteAction) { onComplete = onCompleteAction; return this; }

    public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }

    public LTDescr setTo(Vector3 target) { to = target; return this; }

    // Moves the tween on by dt seconds; returns true when it has finished.
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (kind == Kind.Rotate) startRotation = obj.transform.rotation;
        }

        passed += dt;
        bool finished = false;
        if (passed >= time)
        {
            if (loop)
            {
                Apply(1f);
                passed = time > 0f ? passed % time : 0f;
                if (passed <= 0f) return false;
            }
            else
            {
                passed = time;
                finished = true;
            }
        }
        Apply(time > 0f ? passed / time : 1f);
        return finished;
    }

    private void Apply(float t)
    {
        float e = Ease(ease, t);
        switch (kind)
        {
            case Kind.Value:
                if (onUpdate != null) onUpdate(from.x + (to.x - from.x) * e);
                break;
            case Kind.Rotate:
                obj.transform.rotation = Quaternion.SlerpUnclamped(startRotation, Quaternion.Euler(to), e);
                break;
            case Kind.RotateAroundLocal:
                // Turned by the change since the last frame, so other movers of the object are kept.
                Vector3 n = axis.normalized;
                float angle = Vector3.Dot(to, n) * e;
                obj.transform.localRotation = obj.transform.localRotation * Quaternion.AngleAxis(angle - appliedAngle, n);
                appliedAngle = angle;
                break;
        }
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeShake:
                // Own shake: a swing back and forth that dies away and ends where it began.
                return Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
            default:
                return t;
        }
    }
}
