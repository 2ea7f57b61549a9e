/*
 * Enables and disables NGUI buttons, and can keep a clicked button disabled for a while. A click
 * runs Btn_OnClick: with m_keepDownState set the button is disabled for good; otherwise a
 * countdown starts from m_keepDownTime, which Update runs down before re-enabling the button. All
 * static SetButtonState overloads lead to the UIButton version, which switches the collider and
 * the component and, when show is true, the look.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour {

    public bool m_buttonInitState = true;
    public bool m_keepDownState = false;
    public float m_keepDownTime = 0;
    /// <summary>
    /// Seconds left before the button is re-enabled; only positive values are counted down.
    /// </summary>
    private float m_curKeepDownTime = 0;

    /// <summary>
    /// Reuses an existing component or adds one, then overwrites both settings.
    /// </summary>
    public static void InitButtonStateCfg(Transform trans, bool keepDownState = false, float keepDownTime = 0)
    {
        ButtonState state = trans.gameObject.GetComponent<ButtonState>();
        if (!state)
        {
            state = trans.gameObject.AddComponent<ButtonState>();
        }
        state.m_keepDownState = keepDownState;
        state.m_keepDownTime = keepDownTime;
    }

    void Update()
    {
        if (!m_keepDownState)
        {
            // E.g. with m_keepDownTime 1.5, the button stays disabled after a click until about
            // 1.5 s of frame time has passed, and then SetButtonState(true) runs once.
            if (m_curKeepDownTime > 0)
            {
                m_curKeepDownTime -= Time.deltaTime;
                if (m_curKeepDownTime <= 0)
                {
                    SetButtonState(true);
                }
            }
        }
    }

    public bool StartKeepDownTimeCount()
    {
        // A zero or negative time returns false, so the click leaves the button enabled.
        if (m_keepDownTime > 0)
        {
            m_curKeepDownTime = m_keepDownTime;
            return true;
        }
        return false;
    }

    public static void Btn_OnClick(GameObject go)
    {
        ButtonState obj = go.GetComponent<ButtonState>();

        if (obj)
        {
            if (obj.m_keepDownState)
            {
                obj.SetButtonState(false);
            }
            else
            {
                if (obj.StartKeepDownTimeCount())
                {
                    obj.SetButtonState(false);
                }
            }
        }
    }

    void Awake()
    {
        SetButtonState(m_buttonInitState);
    }
    void Start()
    {
        UIEventListener.Get(this.gameObject).onClick -= new UIEventListener.VoidDelegate(Btn_OnClick);
        UIEventListener.Get(this.gameObject).onClick += new UIEventListener.VoidDelegate(Btn_OnClick);
    }
    public void SetButtonState(bool state)
    {
        GameObject go = this.gameObject;
        SetButtonState(go, state);
    }

    public static void SetButtonState(UIButton button, bool state, bool show = true)
    {
        // Turning off the collider stops NGUI clicks from reaching the button; show only decides
        // whether the look changes.
        button.collider.enabled = state;
        button.enabled = state;
        if (show)
        {
            if (state)
            {
                button.SetState(UIButtonColor.State.Normal, true);
            }
            else
            {
                button.SetState(UIButtonColor.State.Disabled, true);
            }
        }
    }

    public static void SetButtonState(GameObject go, bool state, bool show = true)
    {
        UIButton button = go.GetComponent<UIButton>();

        if (button != null)
        {
            SetButtonState(button, state, show);
        }
    }

    public static void SetButtonState(Transform trans, bool state, bool show = true)
    {
        UIButton button = trans.GetComponent<UIButton>();

        if (button != null)
        {
            SetButtonState(button, state, show);
        }
    }

}
