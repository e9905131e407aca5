// Stands in for LeanTween's LTDescr: one running tween, set up with the chained calls the game makes.
using System;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal float passed;
    internal float delay;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal Action onStart;
    internal Action onComplete;
    internal Action<float> onUpdate;
    internal bool removed;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnStart(Action onStart)
    {
        this.onStart = onStart;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}
