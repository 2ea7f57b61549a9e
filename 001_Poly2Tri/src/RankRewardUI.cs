/*
 * Pops up a reward panel with a message and up to three reward amounts. Show instantiates the
 * prefab and writes the message and amounts into the new component; Unity runs Awake during
 * instantiation but Start only later, so Start sees these values when it fills the label and
 * reward slots. Update keeps the panel hidden until scene loading is done and a MainUI instance
 * exists, and either the button or an optional delay destroys the whole object.
 */
using UnityEngine;
using System.Collections.Generic;

public enum RankRewardType {
	addGold,
	addGem,
	addSunrex
}

public class RankRewardUI : MonoBehaviour {
	private int m_addGem = 0;
	private int m_addMoney = 0;
	private int m_addSunrex = 0;
	private string m_msg = string.Empty;
	private Transform m_panel;
	private Transform[] m_addInfo;
	private string gemPic = "Icon_renwu_zuanshi";
	private string sunrexPic = "Icon_renwu_jingyuan";
	private string goldPic = "Icon_renwu_money";
	private void Awake() {
		m_panel = transform.Find("panel");
		Transform btn = m_panel.Find("button");
		UIEventListener.Get(btn.gameObject).onClick += RankReward_OnClick;
		m_addInfo = new Transform[3];
		// Children reward1 to reward3 are layouts for one, two or three rewards; all start hidden
		// and at most one is shown later.
		for (int i = 1; i <= 3; ++i) {
			m_addInfo[i - 1] = m_panel.Find("reward" + i);
			m_addInfo [i - 1].gameObject.SetActive (false);
		}
	}

	void Update() {
		m_panel.gameObject.SetActive(SceneMgr.IsLoadingDone && Singleton<MainUI>.Instance != null);
	}

    private void Start() {
		UILabel lbl = m_panel.Find("Label").GetComponent<UILabel>();
		lbl.text = m_msg;  
		// Arguments follow UpdateAddInfo's order of gold, sunrex, gem, not the order Show takes
		// them in.
		UpdateAddInfo (m_addMoney, m_addSunrex, m_addGem);
    }

    public void RankReward_OnClick(GameObject go) {
        Destroy(gameObject);
    }

	public static RankRewardUI Show(string msg, int addGem, int addMoney, int addSunrex, float autoDestroyDelayTime = 0) {
        GameObject prefab = ResourceCache.LoadGUIPrefab("RankRewardUI", CacheType.Generic);
        if (prefab != null) {
            GameObject go = (GameObject)Object.Instantiate(prefab, prefab.transform.position, Quaternion.identity);
            RankRewardUI script = go.GetComponent<RankRewardUI>();
            if (script) {
				script.m_msg = msg;
				script.m_addGem = addGem;
				script.m_addMoney = addMoney;
				script.m_addSunrex = addSunrex;
                NGUITools.SetLayer(script.gameObject, LayerMask.NameToLayer("MyUI"));
                // A delay of zero or less leaves closing to the button.
                if (autoDestroyDelayTime > 0) Object.Destroy(script.gameObject, autoDestroyDelayTime);
                return script;
            }
        }
        return null;
    }

	/// <summary>
	/// Keeps only positive amounts, in the fixed order gold, sunrex, gem, and shows the layout
	/// whose number matches their count. For example gold 100 and gem 5 give two entries: reward2
	/// is shown, its r0 slot reads x100 with the gold icon and r1 reads x5 with the gem icon. With
	/// no positive amount nothing is shown.
	/// </summary>
	private void UpdateAddInfo(int addGold, int addSunrex, int addGem) {
		List<KeyValuePair<RankRewardType,int>> m_list = new List<KeyValuePair<RankRewardType, int>> ();
		if (addGold > 0) {
			m_list.Add (new KeyValuePair<RankRewardType, int> (RankRewardType.addGold, addGold));
		}
		if (addSunrex > 0) {
			m_list.Add (new KeyValuePair<RankRewardType, int> (RankRewardType.addSunrex, addSunrex));
		}

		if (addGem > 0) {
			m_list.Add (new KeyValuePair<RankRewardType, int> (RankRewardType.addGem, addGem));
		}
		Transform tf = null;
		if (m_list.Count > 0) {
			tf = m_addInfo [m_list.Count - 1];
			tf.gameObject.SetActive (true);
		}
		int i = 0;
		foreach (var item in m_list) {
			Transform uilable = tf.Find ("r"+i+"/label");
			Transform sprite = tf.Find ("r"+i+"/Sprite/Sprite");
			UILabel lable = uilable.GetComponent<UILabel> ();
			lable.text = "x"+item.Value.ToString();
			switch (item.Key) {
			case RankRewardType.addGold:
				sprite.GetComponent<UISprite>().spriteName = goldPic;
				break;
			case RankRewardType.addSunrex:
				sprite.GetComponent<UISprite>().spriteName = sunrexPic;
				break;
			case RankRewardType.addGem:
				sprite.GetComponent<UISprite>().spriteName = gemPic;
				break;
			default:
				break;
			}
			i++;
		}
	}
}
