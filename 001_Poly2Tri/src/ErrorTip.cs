/*
 * Shows one error message: Awake stamps ErrorTipMgr.m_lastTime, Init sets the label text and plays
 * the move tween, and the end of the tween destroys the parent panel.
 */
using UnityEngine;

public class ErrorTip : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
    {
        ErrorTipMgr.m_lastTime = Time.time;
	}

    public void Init(string error)
    {
        this.transform.localPosition = Vector3.zero;
        //提示
        UILabel tip = this.transform.GetComponent<UILabel>();
        tip.text = error;

        TweenPosition tween = this.transform.GetComponent<TweenPosition>();
        tween.PlayForward();
        EventDelegate.Add(tween.onFinished, ErrorTip_OnFinished);
    }

    public void ErrorTip_OnFinished()
    {
        // Destroying the parent, the panel ErrorTipMgr made for this message, removes the tip as
        // well.
        Destroy(gameObject.transform.parent.gameObject);
    }
}
