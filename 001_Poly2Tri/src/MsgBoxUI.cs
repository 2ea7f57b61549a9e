/*
 * Pop-up message box created by the static Show. Show instantiates the cached "MsgBoxUI" prefab,
 * stores the text, moves the box to the "MyUI" layer and can schedule its destruction. Start
 * copies the stored text to the label after Show has set it, and clicking the button destroys the
 * box.
 */
using UnityEngine;

public class MsgBoxUI : MonoBehaviour
{
    private string m_msg = string.Empty;
    private Transform m_panel;

    private void Awake()
    {
        m_panel = transform.Find("panel");

        Transform button = m_panel.Find("button");
        UIEventListener.Get(button.gameObject).onClick += MsgBox_OnClick;
    }

    private void Start()
    {
        UILabel label = m_panel.Find("Label").GetComponent<UILabel>();
        label.text = m_msg;
    }

    public void MsgBox_OnClick(GameObject go)
    {
        Object.Destroy(gameObject);
    }

    public static void Show(string msg = "", float autoDestroyDelayTime = 0f)
    {
        GameObject prefab = ResourceCache.LoadGUIPrefab("MsgBoxUI", CacheType.Generic);
        // If the prefab fails to load, nothing is shown.
        if (prefab != null)
        {
            GameObject gameObject = (GameObject)GameObject.Instantiate(prefab, prefab.transform.position, Quaternion.identity);
            MsgBoxUI cls = gameObject.GetComponent<MsgBoxUI>();
            if (cls)
            {
                cls.m_msg = msg;
                NGUITools.SetLayer(cls.gameObject, LayerMask.NameToLayer("MyUI"));
                // A delay of 0 or less keeps the box until it is clicked; a delay of 2 destroys it
                // after 2 seconds.
                if (autoDestroyDelayTime > 0f)
                {
                    GameObject.Destroy(cls.gameObject, autoDestroyDelayTime);
                }
            }
        }
    }
}
