// Stand-in for the NGUI 3.x library: widgets, panels and tweens. Widgets keep their values;
// tweens run on the player loop (in real time, as NGUI's do) and run onFinished when done.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    void Update()
    {
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

    [SerializeField]
    protected Color mColor = Color.white;
    [SerializeField]
    protected int mWidth = 100;
    [SerializeField]
    protected int mHeight = 100;
    [SerializeField]
    protected Pivot mPivot = Pivot.Center;
    public UIPanel panel;
    public OnPostFillCallback onPostFill;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    public Pivot pivot
    {
        get { return mPivot; }
    }

    /// <summary>Left, bottom, right and top edges of the widget around its centre.</summary>
    public Vector4 drawingDimensions
    {
        // NGUI offsets these edges by the pivot; this stub always centres them, whatever mPivot
        // holds.
        get { return new Vector4(-mWidth * 0.5f, -mHeight * 0.5f, mWidth * 0.5f, mHeight * 0.5f); }
    }

    public virtual Material material { get; set; }
    public virtual Texture mainTexture { get; set; }
    public virtual Shader shader { get { return null; } }

    public UIPanel CreatePanel()
    {
        // Only finds a parent panel; NGUI's CreatePanel also makes one when none exists, so here
        // the result can stay null.
        if (panel == null)
            panel = GetComponentInParent<UIPanel>();
        return panel;
    }

    /// <summary>
    /// Empty here; NGUI flags the widget for a geometry rebuild.
    /// </summary>
    public void MarkAsChanged()
    {
    }

    public virtual void MakePixelPerfect()
    {
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }
}

public class UILabel : UIWidget
{
    [SerializeField]
    string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }
}

public class UISprite : UIWidget
{
    [SerializeField]
    string mSpriteName = string.Empty;
    [SerializeField]
    float mFillAmount = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UIPanel : UIRect
{
    [SerializeField]
    float mAlpha = 1f;
    [SerializeField]
    int mDepth;
    [SerializeField]
    Vector2 mClipOffset;
    [SerializeField]
    Vector4 mClipRange = new Vector4(0, 0, 300, 300);

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    /// <summary>Height of the clipped region.</summary>
    public float height
    {
        get { return mClipRange.w; }
    }

    public void RemoveWidget(UIWidget w)
    {
        // Only clears the back link; NGUI also drops the widget from the panel's lists.
        if (w.panel == this)
            w.panel = null;
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mFactor;
    float mDirection = 1f;
    float mLastTime = -1f;

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        EventDelegate.Add(onFinished, del);
    }

    public void PlayForward()
    {
        mDirection = 1f;
        mLastTime = -1f;
        enabled = true;
    }

    public void Toggle()
    {
        // Always flips; NGUI's Toggle plays backward when the factor is above zero, else forward.
        mDirection = -mDirection;
        mLastTime = -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0 ? 1f : 0f;
        Sample(mFactor);
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        float delta = mLastTime < 0 ? 0f : now - mLastTime;
        mLastTime = now;
        mFactor += duration > 0 ? mDirection * delta / duration : mDirection;
        bool finished = false;
        if (style == Style.Once)
        {
            if (mFactor >= 1f || mFactor <= 0f)
            {
                mFactor = Mathf.Clamp(mFactor, 0f, 1f);
                finished = true;
            }
        }
        else if (style == Style.Loop)
        {
            if (mFactor > 1f)
                mFactor -= 1f;
        }
        else if (mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp(mFactor, 0f, 1f);
            mDirection = -mDirection;
        }
        Sample(mFactor);
        if (finished && (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f))
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Sample(float factor)
    {
        // Passes the factor through; NGUI applies the easing method and animation curve here, so
        // tweens here are linear.
        OnUpdate(factor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace)
                transform.position = value;
            else
                transform.localPosition = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
            rect.alpha = Mathf.Lerp(from, to, factor);
    }
}
