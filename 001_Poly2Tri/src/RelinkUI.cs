/*
 * Shows a prompt with the player's nickname and a message, whose button sends the game back to the
 * login scene with auto-login. Static StandbyTime records the last moment of activity;
 * OnRelinkUIUpdate refreshes it on mouse events, a running battle, a LoginUI instance or while a
 * RelinkUI instance is set, and quits the application once more than 300 seconds pass without a
 * refresh.
 */
using UnityEngine;
using System;

public class RelinkUI : Singleton<RelinkUI>
{
    private string m_msg = string.Empty;
    //获取战斗场景中待机的时间;
    public static float m_standbyTime=0;
    public static float StandbyTime {
        get {
            return m_standbyTime;
        }
        set {
            m_standbyTime = value;
        }
    }
    void Awake()
    {
        ms_instance = this;

        Transform btn = transform.Find("button");
        UIEventListener.Get(btn.gameObject).onClick += Relink_OnClick;
    }

    private void Start()
    {
        // An empty message is replaced with a default prompt before the nickname is put in front
        // of it.
        if (m_msg == string.Empty)
        {
            m_msg = " 童鞋！~ 您还在吗?";
        }

        UILabel lbl = transform.Find("Label").GetComponent<UILabel>();
        lbl.text = DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.nickName) + m_msg;
    }

    public void Relink_OnClick(GameObject go)
    {
        SceneMgr.ChangeScene(SceneType.Login, SceneState.AutoLogin, null);
    }

    public static void RelinkUIShow(string msg = "")
    {
        GameObject prefab = ResourceCache.LoadGUIPrefab("RelinkUI",CacheType.Generic);
        if (prefab != null)
        {
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, prefab.transform.position, Quaternion.identity);
            RelinkUI script = go.GetComponent<RelinkUI>();
            if (script)
            {
                script.m_msg = msg;
                // When a Guide Panel object exists, every child except Guide Camera is deactivated
                // and this panel moves to the UI layer.
                GameObject bkGo = GameObject.Find("Guide Panel");
                if (bkGo != null)
                {
                    for (int i = 0; i < bkGo.transform.childCount; ++i)
                    {
                        if (bkGo.transform.GetChild(i).name != "Guide Camera")
                        {
                            bkGo.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                    script.gameObject.layer = LayerMask.NameToLayer("UI");
                }
            }
        }
    }

    public static void OnRelinkUIUpdate() {

        if (Instance != null || Event.current.type == EventType.MouseDown ||
               Event.current.type == EventType.MouseDrag ||
               Event.current.type == EventType.MouseMove ||
               Event.current.type == EventType.MouseUp
               || (Singleton<Battle>.Instance && Singleton<Battle>.Instance.m_gameState == Battle.GameState.Running)
               || Singleton<LoginUI>.Instance !=null)
        {
            StandbyTime = Time.time;
        }
        // With StandbyTime still at 0 and no refresh, this first passes once Time.time exceeds
        // 300.
        if (Time.time - StandbyTime > 300)//大于5分钟没有操作，退出游戏;
        {
            Application.Quit();
        }
    }
}
