// Stand-in for the NGUI plugin: widgets, buttons, toggles, grids, progress bars, tweens and event delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            mColor = c;
        }
    }

    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Disabled,
    }

    public void SetState(State state, bool instant)
    {
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mValue;
    private bool mStarted;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (!mStarted)
            {
                mValue = value;
                return;
            }
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }

    private void Start()
    {
        mStarted = true;
        EventDelegate.Execute(onChange);
    }
}

public class UIGrid : MonoBehaviour
{
    public void Reposition()
    {
        float y = 0f;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            UIWidget widget = child.GetComponent<UIWidget>();
            child.localPosition = new Vector3(0f, y, 0f);
            y -= widget != null ? widget.height : 0f;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    private float mValue;

    public UIWidget backgroundWidget;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseOut,
    }

    public Method method;
    public AnimationCurve animationCurve;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mElapsed;
    private bool mPlaying;

    public float tweenFactor
    {
        get { return mFactor; }
    }

    protected abstract void OnUpdate(float factor);

    private void Update()
    {
        if (!mPlaying)
        {
            mPlaying = true;
            mElapsed = 0f;
            mFactor = 0f;
        }
        else
        {
            mElapsed += Time.unscaledDeltaTime;
        }

        if (mElapsed < delay)
        {
            return;
        }

        mFactor = duration <= 0f ? 1f : Mathf.Clamp01((mElapsed - delay) / duration);
        OnUpdate(Shape(mFactor));

        if (mFactor >= 1f)
        {
            mPlaying = false;
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    private float Shape(float factor)
    {
        float val = method == Method.EaseOut ? Mathf.Sin(0.5f * Mathf.PI * factor) : factor;
        return animationCurve != null ? animationCurve.Evaluate(val) : val;
    }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.delay = 0f;
        comp.mFactor = 0f;
        comp.mPlaying = false;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.LerpUnclamped(from, to, factor);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.LerpUnclamped(from, to, factor);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return comp;
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate existing in list)
        {
            if (existing.mCallback == callback)
            {
                return existing;
            }
        }
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null && del.mCallback != null)
            {
                del.mCallback();
            }
        }
    }
}

public static class NGUITools
{
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            UnityEngine.Object.Destroy(obj);
        }
    }

    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}

public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;

    static UICamera()
    {
        Engine.Resetting += () => hoveredObject = null;
    }
}
