/*
 * A popup that shows a message and up to three reward amounts: gold, sunrex and gem. Show loads
 * the prefab from ResourceCache, instantiates it, fills the private fields, sets the MyUI layer
 * and can schedule a timed destroy. Start then writes the label and reward rows. The panel is
 * visible only while scene loading is done and a MainUI instance exists. Clicking the button
 * destroys the whole popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginRewardUI : MonoBehaviour {
    private string m_msg = string.Empty;
    private int m_addGem;
    private int m_addMoney;
    private int m_addSunrex;

    private string gemPic = "Icon_renwu_zuanshi";
    private string sunrexPic = "Icon_renwu_jingyuan";
    private string goldPic = "Icon_renwu_money";

    private Transform m_panel;
    private Transform[] m_addInfo;  

    void Awake()
    {
        m_panel = transform.Find("panel");
        Transform btnOK = m_panel.Find("button");
        UIEventListener.Get(btnOK.gameObject).onClick += LoginReward_OnClick;

        // Three prebuilt layouts, reward1 to reward3, one for each possible reward count. All
        // start hidden.
        m_addInfo = new Transform[3];
        for(int i = 1; i <= 3; ++i)
        {
            m_addInfo[i-1] = m_panel.Find("reward" + i);
            m_addInfo[i-1].gameObject.SetActive(false);
        }
    }
    void Update()
    {
        // Re-evaluated every frame, so the popup hides during a later scene load and reappears
        // once loading finishes.
        m_panel.gameObject.SetActive(
            (SceneMgr.IsLoadingDone) &&
            (Singleton<MainUI>.Instance != null));
    }
    /// <summary>
    /// Awake runs inside Instantiate, before Show assigns the fields. Start runs later, so it sees
    /// the message and amounts that Show set.
    /// </summary>
    void Start()
    {
        UILabel msgLabel = m_panel.Find("Label").GetComponent<UILabel>();
        msgLabel.text = m_msg;
        // The arguments are passed in the order gold (money), sunrex, gem, matching the order of
        // UpdateAddInfo's parameters.
        UpdateAddInfo(m_addMoney, m_addSunrex, m_addGem);
    }
    public void LoginReward_OnClick(GameObject go)
    {
        GameObject.Destroy(this.gameObject);
    }
    public static LoginRewardUI Show(string msg, int addGem, int addMoney, int addSunrex, float autoDestroyDelayTime = 0)
    {
        GameObject obj = ResourceCache.LoadGUIPrefab("LoginRewardUI", CacheType.Generic);
        if (null != obj)
        {
            GameObject rewardObject = (GameObject)(GameObject.Instantiate(obj, obj.transform.position, Quaternion.identity));
            rewardObject.name = "LoginRewardUI";
            // Returns null when the prefab fails to load or has no LoginRewardUI component.
            LoginRewardUI regEmail = rewardObject.GetComponent<LoginRewardUI>() as LoginRewardUI;
            if (regEmail)
            {
                regEmail.m_msg = msg;
                regEmail.m_addGem = addGem;
                regEmail.m_addMoney = addMoney;
                regEmail.m_addSunrex = addSunrex;

                NGUITools.SetLayer(regEmail.gameObject, LayerMask.NameToLayer("MyUI"));

                // A delay of zero or less leaves the popup in place until its button is clicked.
                if (autoDestroyDelayTime > 0)
                {
                    GameObject.Destroy(regEmail.gameObject, autoDestroyDelayTime);
                }

                return regEmail;
            }
        }

        return null;
    }
    void UpdateAddInfo(int addGold, int addSunrex, int addGem)
    {
        // Amounts of zero or less are skipped. The order gold, sunrex, gem sets which slot r0, r1
        // or r2 each reward fills.
        List<KeyValuePair<LoginRewardType, int>> info = new List<KeyValuePair<LoginRewardType, int>>();
        if(addGold > 0)
        {
            info.Add(new KeyValuePair<LoginRewardType, int>(LoginRewardType.addGold, addGold));
        }
        if(addSunrex > 0)
        {
            info.Add(new KeyValuePair<LoginRewardType, int>(LoginRewardType.addSunrex, addSunrex));
        }
        if(addGem > 0)
        {
            info.Add(new KeyValuePair<LoginRewardType, int>(LoginRewardType.addGem, addGem));
        }

        Transform curAddInfo = null;
        if(info.Count > 0)
        {
            // Example: gold 100 and gem 5 make two entries, so reward2 is activated. Slot r0 shows
            // the gold icon with "x100" and slot r1 shows the gem icon with "x5".
            curAddInfo = m_addInfo[info.Count - 1];
            curAddInfo.gameObject.SetActive(true);
        }

        // When every amount is zero the list is empty, so the loop never runs and the null
        // curAddInfo is never used.
        int index = 0;
        foreach(KeyValuePair<LoginRewardType, int> kv in info)
        {
            Transform label = curAddInfo.Find("r" + index + "/label");
            Transform sprite = curAddInfo.Find("r" + index + "/Sprite/Sprite");

            UILabel l = label.GetComponent<UILabel>();
            l.text = "x" + kv.Value.ToString();

            switch(kv.Key)
            {
                case LoginRewardType.addGold:
                    sprite.GetComponent<UISprite>().spriteName = goldPic;
                    break;
                case LoginRewardType.addSunrex:
                    sprite.GetComponent<UISprite>().spriteName = sunrexPic;
                    break;
                case LoginRewardType.addGem:
                    sprite.GetComponent<UISprite>().spriteName = gemPic;
                    break;
                default:
                    break;
            }
                
            ++index;
        }
    }
}
