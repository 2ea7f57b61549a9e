/*
 * Queues error messages and shows them one at a time. Update takes the oldest message once more
 * than half a second has passed since the last tip appeared. ShowErrorTip logs it and builds a
 * panel under "UI Root" that holds the ErrorTip prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class ErrorTipMgr {

    private static List<string> ms_msgList = new List<string>();

    /// <summary>
    /// Set by ErrorTip.Awake, so the half-second gap counts from the moment the previous tip was
    /// created.
    /// </summary>
    public static float m_lastTime = 0.0f;

    public static bool IsEmpty()
    {
        return ms_msgList.Count == 0;
    }

    public static void PushErrorTip(string tip)
    {
        ms_msgList.Add(tip);
    }

    public static string PopErrorTip()
    {
        // Throws on an empty list; Update checks IsEmpty before calling this.
        string retStr = ms_msgList[0];
        ms_msgList.RemoveAt(0);
        return retStr;
    }

    public static void Update()
    {
        if ((Time.time - m_lastTime) > 0.5f)
        {
            if (!IsEmpty())
            {
                string tip = PopErrorTip();
                ShowErrorTip(tip);
            }
        }
    }

    private static void ShowErrorTip(string tip)
    {
        Debug.LogError(tip);
        
        //调用预制体
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot)
        {
            // Each message gets its own panel at depth 50 on the MyUI layer, which ErrorTip
            // destroys when its tween ends; with no "UI Root" the message is only logged.
            GameObject panelNode = new GameObject("ErrorTipPanel");
            panelNode.transform.parent = uiRoot.transform;
            panelNode.transform.localPosition = Vector3.zero;
            panelNode.transform.localScale = new Vector3(1f, 1f, 1f);
            //增加
            UIPanel panel = panelNode.AddComponent<UIPanel>();
            panel.depth = 50;

            panelNode.layer = LayerMask.NameToLayer("MyUI");

            GameObject errop = ResourceCache.LoadGUIPrefab("ErrorTip", CacheType.Generic);
            if (errop)
            {
                GameObject go = NGUITools.AddChild(panelNode, errop);
                if (go)
                {
                    ErrorTip errorObj = go.GetComponent<ErrorTip>();
                    if (errorObj)
                    {
                        errorObj.Init(tip);
                    }
                }
            }
        }
    }
}
