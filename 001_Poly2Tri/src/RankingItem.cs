/*
 * Fills one leaderboard row: InitRankItem first picks the rank badge and background through
 * ChangeItemSprite, then sets the icon, rank text, shortened name and formatted score on widgets
 * found once in Awake.
 */
using UnityEngine;

public class RankingItem : MonoBehaviour {
    UILabel m_rankLabel;
    UIAsyncImage m_icon;
    UILabel m_name;
    UILabel m_score;
    UISprite m_bkImg;
    UISprite m_bkSelfImg;
    Transform m_rank;
    Transform[] m_mark;
    void Awake() {
        m_icon = transform.Find("Icon").GetComponent<UIAsyncImage>();
        m_name = transform.Find("name_player").GetComponent<UILabel>();
        m_score = transform.Find("score").GetComponent<UILabel>();
        m_rank = transform.Find("ranking");
        m_rankLabel = m_rank.GetComponent<UILabel>();
        m_bkImg = transform.Find("bk").GetComponent<UISprite>();
        m_bkSelfImg = transform.Find("bk_self").GetComponent<UISprite>();
        m_mark = new Transform[3];
        for (int i = 0; i < 3; ++i) {
            m_mark[i] = transform.Find("mark" + (i + 1));
        }
    }
    //更新状态;
    private void ChangeItemSprite(int rank, bool self=false) {
        // Ranks 1 to 3 show the matching mark1 to mark3 child instead of the number; rank 2
        // activates only mark2 and hides the rank label, while rank 7 shows the label and no mark.
        m_rank.gameObject.SetActive((rank>3));
        for (int i = 0; i < 3; ++i) {
            m_mark[i].gameObject.SetActive(rank == (i+1));
        }
        
        //自己的;
        if (self) {
            // The player's own row swaps to the separate self background, which has its own
            // first-place sprite.
            m_bkImg.gameObject.SetActive(false);
            m_bkSelfImg.gameObject.SetActive(true);
            if (rank == 1) {
                m_bkSelfImg.spriteName = "paihang_di_ziji_no1";
            } else {
                m_bkSelfImg.spriteName = "paihang_ziji_tongyong";
            }
        } else {
            m_bkImg.gameObject.SetActive(true);
            m_bkSelfImg.gameObject.SetActive(false);
            if (rank == 1) {
                m_bkImg.spriteName = "paihang_di_no1";
            } else {
                m_bkImg.spriteName = "paihang_di_tongyong";
            }            
        }
    }

    /// <summary>
    /// 初始化排行榜个体;
    /// </summary>
    public void InitRankItem(int rank, int typeid, int exp, string name, int score, bool self=false) {

        ChangeItemSprite(rank, self);

        ItemCfgProp itemCfg = null;

        // On an unknown type id TryGetValue leaves itemCfg null, so the icon stays at the fallback
        // NA01.
        DataMgr.ItemCfgs.CfgProps.TryGetValue(typeid, out itemCfg);

        string icon = "NA01";
        if (itemCfg != null) {
            icon = itemCfg.Get<string>(ItemCfgPropType.sIcon1);
        }

        m_rankLabel.text = rank.ToString();
        m_icon.texName = icon;
        // Names longer than 10 characters keep only their first 10.
        if (name.Length >10) {
            name = name.Substring(0, 10); 
        }

        m_name.text = name;
        // The #,### format groups thousands, so 1234567 shows as 1,234,567 with the culture's
        // separator; a score of 0 gives an empty string.
        m_score.text = score.ToString("#,###");
    }
}
