// Stand-in for NGUI (the Unity UI kit): tweeners that really move alpha, color, position and scale over time, without a renderer.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f, delay;
    public bool ignoreTimeScale = true;
    float _elapsed, _factor;

    protected abstract void Apply(float factor);

    void OnEnable() => _elapsed = 0;

    void Update()
    {
        _elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_elapsed < delay) return;
        // Progress here is linear and plays once; NGUI's tweener shapes it through an animation
        // curve and can loop or ping-pong.
        _factor = duration <= 0 ? 1f : Mathf.Clamp01((_elapsed - delay) / duration);
        Apply(_factor);
        // Finishing only disables the component in this stub; NGUI's tweener also runs its
        // onFinished callbacks.
        if (_factor >= 1f) enabled = false;
    }

    internal static T Restart<T>(GameObject go, float duration) where T : UITweener
    {
        var t = go.GetComponent<T>();
        if (t == null) t = go.AddComponent<T>();
        t.duration = duration;
        t.delay = 0;
        t._elapsed = 0;
        t._factor = 0;
        return t;
    }

    internal T Go<T>() where T : UITweener
    {
        if (duration <= 0) { _factor = 1f; Apply(1f); enabled = false; }
        else enabled = true;
        return (T)this;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Apply(float f) { foreach (var w in GetComponents<UIWidget>()) w.alpha = Mathf.Lerp(from, to, f); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var t = Restart<TweenAlpha>(go, duration);
        var w = go.GetComponent<UIWidget>();
        t.from = w != null ? w.alpha : 1f;
        t.to = alpha;
        return t.Go<TweenAlpha>();
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void Apply(float f) { foreach (var w in GetComponents<UIWidget>()) w.color = Color.Lerp(from, to, f); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var t = Restart<TweenColor>(go, duration);
        var w = go.GetComponent<UIWidget>();
        t.from = w != null ? w.color : Color.white;
        t.to = color;
        return t.Go<TweenColor>();
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    protected override void Apply(float f)
    {
        var p = Vector3.Lerp(from, to, f);
        if (worldSpace) transform.position = p; else transform.localPosition = p;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace = false)
    {
        var t = Restart<TweenPosition>(go, duration);
        t.worldSpace = worldSpace;
        t.from = worldSpace ? go.transform.position : go.transform.localPosition;
        t.to = pos;
        return t.Go<TweenPosition>();
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Apply(float f) => transform.localScale = Vector3.Lerp(from, to, f);

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var t = Restart<TweenScale>(go, duration);
        t.from = go.transform.localScale;
        t.to = scale;
        return t.Go<TweenScale>();
    }
}
