/*
 * Shows a timed opening effect: the object destroys itself m_lastTime seconds after Awake, and the
 * effect child is switched on when the "begin" child's position tween finishes.
 */
using UnityEngine;
/// <summary>
/// 战役 开战 UI 先播放两秒钟, 停顿下, 然后开战
/// </summary>
public class BeginWarUI : MonoBehaviour {

    private Transform m_effect;
    float m_lastTime = 2.0f;
    
	void Awake () {
        // The timer calls DestorySelf by name, so renaming it breaks the timer; the effect only
        // shows if the tween ends within those 2 seconds.
        Invoke("DestorySelf", m_lastTime);
        m_effect = transform.Find("kaizhan_effects");
        m_effect.gameObject.AddComponent<RenderQuaeen>();

        Transform begin = transform.Find("begin");
        if (begin != null)
        {
            TweenPosition tP = begin.GetComponent<TweenPosition>();
            if (tP != null)
            {
                tP.AddOnFinished(ShowEffect);
            }
        }
	}

    void DestorySelf()
    {
        Destroy(this.gameObject);
    }

    void ShowEffect()
    {
        m_effect.gameObject.SetActive(true);
    }
}
