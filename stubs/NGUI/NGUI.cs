// Stand-in for the NGUI 3.x library (global namespace): widgets keep the values set on them and
// draw nothing; UICamera.Notify delivers a touch's message (OnClick, OnPress) to an object as NGUI
// does, where UIEventListener and UIButton pass it on; EventDelegate calls its target.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public void Add(T item)
    {
        if (size == buffer.Length)
            Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }
}

public class EventDelegate
{
    public delegate void Callback();

    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        /// <summary>The named field or property of obj, read when the delegate runs.</summary>
        public object value
        {
            get
            {
                // With no field name this gives null, whereas NGUI's parameter then gives obj
                // itself; there is no setter, unlike NGUI, where a value can be stored on the
                // parameter.
                if (obj == null || string.IsNullOrEmpty(this.field))
                    return null;
                Type t = obj.GetType();
                PropertyInfo p = t.GetProperty(this.field);
                if (p != null)
                    return p.GetValue(obj, null);
                FieldInfo f = t.GetField(this.field);
                return f != null ? f.GetValue(obj) : null;
            }
        }
    }

    Callback m_callback;
    MonoBehaviour m_target;
    MethodInfo m_method;
    Parameter[] m_parameters;
    public bool oneShot;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        m_target = target;
        m_method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m_method != null && m_method.GetParameters().Length > 0)
        {
            m_parameters = new Parameter[m_method.GetParameters().Length];
            for (int i = 0; i < m_parameters.Length; i++)
                m_parameters[i] = new Parameter();
        }
    }

    public Parameter[] parameters
    {
        get { return m_parameters; }
    }

    public void Execute()
    {
        if (m_callback != null)
        {
            m_callback();
            return;
        }
        if (m_method == null || !m_target)
            return;
        object[] args = null;
        if (m_parameters != null)
        {
            args = new object[m_parameters.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = m_parameters[i].value;
        }
        m_method.Invoke(m_target, args);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        // Duplicates are added here, unlike NGUI, whose Add leaves the list unchanged when an
        // equal delegate is already in it.
        list.Add(ev);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        // An exception from one delegate stops the rest, and a null entry throws; NGUI's Execute
        // skips nulls and logs exceptions so later delegates still run.
        foreach (EventDelegate del in list.ToArray())
        {
            if (del.oneShot)
                list.Remove(del);
            del.Execute();
        }
    }
}

public static class NGUITools
{
    public static Vector2 screenSize
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    /// <summary>An instance of the prefab under parent, at its origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        Attach(go, parent);
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (parent == null)
            return;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null)
            return;
        GameObject go = obj as GameObject;
        if (go != null)
            go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>The first camera that draws the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>())
        {
            if (cam.enabled && (cam.cullingMask & mask) != 0)
                return cam;
        }
        return null;
    }

    public static string GetHierarchy(GameObject obj)
    {
        string path = obj.name;
        for (Transform t = obj.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
            SetLayer(t.GetChild(i).gameObject, layer);
    }
}

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> s_list = new List<UICamera>();

    void OnEnable()
    {
        s_list.Add(this);
    }

    void OnDisable()
    {
        s_list.Remove(this);
    }

    /// <summary>The camera of the first enabled UICamera.</summary>
    public static Camera mainCamera
    {
        get
        {
            s_list.RemoveAll(c => c == null);
            return s_list.Count > 0 ? s_list[0].GetComponent<Camera>() : null;
        }
    }

    /// <summary>Sends a touch message to an active object, as a tap on it would.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage(funcName, obj);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
            onPress(gameObject, isPressed);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    protected State mState = State.Normal;

    public void SetState(State state, bool instant)
    {
        // Only records the state; NGUI's UIButtonColor also changes the widget's colour here.
        mState = state;
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A disabled button ignores the tap.</summary>
    void OnClick()
    {
        if (enabled && mState != State.Disabled)
            EventDelegate.Execute(onClick);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    /// <summary>
    /// Never invoked in this stub, whereas NGUI's scroll view calls it when a drag ends.
    /// </summary>
    public OnDragNotification onDragFinished;
}

public class UIInput : MonoBehaviour
{
    static UIInput s_current;

    [SerializeField]
    string mValue = string.Empty;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>A changed value runs onChange once (a change made inside onChange runs nothing).</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
                return;
            mValue = value ?? string.Empty;
            if (s_current == null)
            {
                s_current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    s_current = null;
                }
            }
        }
    }

    public bool isSelected { get; set; }

    /// <summary>What the Enter key does: the onSubmit listeners run.</summary>
    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    /// <summary>The data of the chosen item; the first one added is chosen until another is.</summary>
    public object data;

    public void AddItem(string text, object obj)
    {
        items.Add(text);
        if (items.Count == 1)
            data = obj;
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField]
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        // Only clamps; NGUI's progress bar also runs its onChange listeners and updates its
        // visuals.
        set { mValue = Mathf.Clamp(value, 0f, 1f); }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;

    /// <summary>Fixed-size scaling: the UI is laid out for manualHeight pixels.</summary>
    public int activeHeight
    {
        get { return manualHeight; }
    }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    /// <summary>Eases the panel's position to target, then stops.</summary>
    void Update()
    {
        Vector3 pos = transform.localPosition;
        // Time.deltaTime stops when Time.timeScale is 0, so the panel freezes while paused; NGUI's
        // SpringPanel uses unscaled time and calls onFinished when done.
        Vector3 next = Vector3.Lerp(pos, target, Time.deltaTime * strength);
        if ((next - target).sqrMagnitude < 0.0001f)
        {
            next = target;
            enabled = false;
        }
        transform.localPosition = next;
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
            sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>From NGUI's HUDText add-on: keeps a UI object over a target in the game's view.</summary>
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;
    /// <summary>
    /// Never read here; NGUI's UIFollowTarget uses it to deactivate its children while the target
    /// is off screen.
    /// </summary>
    public bool disableIfInvisible = true;

    void Update()
    {
        if (target == null || gameCamera == null || uiCamera == null)
            return;
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
        pos = uiCamera.ViewportToWorldPoint(pos);
        pos.z = 0f;
        transform.position = pos;
    }
}
