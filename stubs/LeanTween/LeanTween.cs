// Stands in for LeanTween: the static tween calls the game makes. The tweens live on a hidden "~LeanTween"
// object whose Update advances them by Time.deltaTime, eases them, and calls their OnComplete when they end.
// A tween whose object is destroyed is dropped without a call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTween runner;

    /// <summary>
    /// The argument is ignored here and the tween list grows without limit, unlike LeanTween, where
    /// it sets how many tweens can run at once.
    /// </summary>
    public static void init(int maxSimultaneousTweens)
    {
        if (runner == null)
        {
            tweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return add(gameObject, time, () =>
        {
            Vector3 from = t.position;
            return r => t.position = from + (to - from) * r;
        });
    }

    public static LTDescr move(GameObject gameObject, LTBezierPath path, float time)
    {
        Transform t = gameObject.transform;
        return add(gameObject, time, () => r => t.position = path.point(r));
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        Vector2 end = to;
        return add(rectTransform.gameObject, time, () =>
        {
            Vector2 from = rectTransform.anchoredPosition;
            return r => rectTransform.anchoredPosition = from + (end - from) * r;
        });
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return add(gameObject, time, () =>
        {
            float from = t.position.x;
            return r =>
            {
                Vector3 p = t.position;
                p.x = from + (to - from) * r;
                t.position = p;
            };
        });
    }

    public static LTDescr moveX(RectTransform rectTransform, float to, float time)
    {
        return add(rectTransform.gameObject, time, () =>
        {
            float from = rectTransform.anchoredPosition.x;
            return r =>
            {
                Vector2 p = rectTransform.anchoredPosition;
                p.x = from + (to - from) * r;
                rectTransform.anchoredPosition = p;
            };
        });
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return add(gameObject, time, () =>
        {
            float from = t.position.y;
            return r =>
            {
                Vector3 p = t.position;
                p.y = from + (to - from) * r;
                t.position = p;
            };
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return add(gameObject, time, () =>
        {
            float from = t.localPosition.y;
            return r =>
            {
                Vector3 p = t.localPosition;
                p.y = from + (to - from) * r;
                t.localPosition = p;
            };
        });
    }

    // Turns the shorter way round to the angle `to` (degrees).
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return add(gameObject, time, () =>
        {
            float from = t.eulerAngles.z;
            float turn = (to - from) % 360f;
            if (turn > 180f)
            {
                turn -= 360f;
            }
            else if (turn < -180f)
            {
                turn += 360f;
            }
            return r =>
            {
                Vector3 angles = t.eulerAngles;
                angles.z = from + turn * r;
                t.eulerAngles = angles;
            };
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return add(gameObject, time, () =>
        {
            Vector3 from = t.localScale;
            return r => t.localScale = from + (to - from) * r;
        });
    }

    // The tweened value goes to the tween's setOnUpdate callback.
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = null;
        tween = add(gameObject, time, () => r =>
        {
            if (tween.onUpdate != null)
            {
                tween.onUpdate(from + (to - from) * r);
            }
        });
        return tween;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    // A tween of `delayTime` seconds that does nothing but call back at its end.
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        init(0);
        return add(runner.gameObject, delayTime, () => r => { }).setOnComplete(callback);
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (ReferenceEquals(tween.target, gameObject))
            {
                remove(tween);
            }
        }
    }

    public static void cancelAll(bool callComplete)
    {
        LTDescr[] all = tweens.ToArray();
        foreach (LTDescr tween in all)
        {
            remove(tween);
        }
        if (callComplete)
        {
            foreach (LTDescr tween in all)
            {
                if (tween.target != null && tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }

    public static bool isTweening(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens)
        {
            if (ReferenceEquals(tween.target, gameObject))
            {
                return true;
            }
        }
        return false;
    }

    private static LTDescr add(GameObject target, float time, Func<Action<float>> begin)
    {
        init(0);
        LTDescr tween = new LTDescr();
        tween.target = target;
        tween.time = time;
        tween.begin = begin;
        tweens.Add(tween);
        return tween;
    }

    private static void remove(LTDescr tween)
    {
        tween.removed = true;
        tweens.Remove(tween);
    }

    private void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.removed)
            {
                continue;
            }
            if (tween.target == null)
            {
                remove(tween);
                continue;
            }

            float step = Time.deltaTime;
            if (tween.delay > 0f)
            {
                tween.delay -= step;
                if (tween.delay > 0f)
                {
                    continue;
                }
                step = -tween.delay;
                tween.delay = 0f;
            }

            if (tween.apply == null)
            {
                tween.apply = tween.begin();
                if (tween.onStart != null)
                {
                    tween.onStart();
                }
            }

            tween.passed += step;
            float ratio = tween.time > 0f ? Math.Min(tween.passed / tween.time, 1f) : 1f;
            tween.apply(ease(tween.ease, ratio));

            if (ratio >= 1f && !tween.removed)
            {
                remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }

    private static float ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeOutCubic:
                t -= 1f;
                return t * t * t + 1f;
            case LeanTweenType.easeInOutSine:
                return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
            case LeanTweenType.easeOutBack:
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            // In this stub, any other type, such as easeInOutQuad or easeOutBounce, runs linearly,
            // unlike LeanTween, which gives each of them its own curve.
            default:
                return t;
        }
    }
}
