/*
 * Floating damage number: InitHarmLabel places this object over a target and shows the value, and
 * the label's position tween destroys the whole object when it ends. Placement projects the target
 * through the camera drawing its layer into viewport space, then back out through the UI camera.
 */
using UnityEngine;

public class HarmLabelUI : MonoBehaviour
{
    private Transform m_label;
    private UILabel m_harmLabel;
    private TweenPosition m_tween;

    private Camera gameCamera;
    private Camera uiCamera;

    private void Awake()
    {
        gameCamera = null;
        uiCamera = null;

        m_label = transform.Find("label");
        m_harmLabel = m_label.GetComponent<UILabel>();
        m_tween = m_label.GetComponent<TweenPosition>();

        // Registered here so every label removes itself once its tween completes.
        m_tween.SetOnFinished(TweenFinish);
    }

    /// <summary>
    /// init
    /// </summary>
    /// <param name="harmNum">伤害值</param>
    /// <param name="target">受伤害对象</param>
    public void InitHarmLabel(int harmNum, Transform target)
    {
        //创建时首先找到与gameobject所在layer匹配的camera
        if (gameCamera == null)
        {
            // Cached on the first call only, so later calls reuse this camera even for a target on
            // another layer.
            gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
        }
        //找到NGUI中的主camera
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }

        //将伤害值转移到最终位置
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
        // The viewport point's z is the depth from the game camera, so the result is reset to z =
        // 0 in local space below.
        transform.position = uiCamera.ViewportToWorldPoint(pos);
        pos = transform.localPosition;
        // FloorToInt rounds toward negative infinity, e.g. (12.7, -3.2) becomes (12, -4), snapping
        // the label to whole local units.
        pos.x = Mathf.FloorToInt(pos.x);
        pos.y = Mathf.FloorToInt(pos.y);
        pos.z = 0f;
        transform.localPosition = pos;

        //更新text
        m_harmLabel.text = harmNum.ToString();
    }

    private void TweenFinish()
    {
        // Destroys the root object, not just the tweened label child.
        Destroy(gameObject);
    }
}
