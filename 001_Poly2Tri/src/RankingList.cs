/*
 * Builds a scrolling leaderboard by cloning a template row into a grid, one child per rank, and
 * asks for more entries through NetWorldRank when a drag ends near the bottom.
 */
using UnityEngine;

/// <summary>
/// 排行榜类;基本是预留了一定的20个数据的空间;
/// </summary>
public class RankingList : MonoBehaviour {
    public GameObject m_ranking = null;
    Transform m_grid;
    UIPanel m_plane;
    Vector3 m_originalPos;
    Vector2 m_originalOffset;
    void Awake() {
        m_ranking = transform.Find("RankingItem").gameObject;
        m_plane = transform.Find("Panel").GetComponent<UIPanel>();
        UIScrollView scrollView = transform.Find("Panel").GetComponent<UIScrollView>();
        scrollView.onDragFinished = ScrollDragFinished;
        m_grid = transform.Find("Panel/Grid");

        m_originalPos = m_plane.transform.localPosition;
        m_originalOffset = m_plane.clipOffset;
    }

    void ScrollDragFinished() {
        // Fires once the clip offset has scrolled to within five rows of the last child; with 40
        // rows of height 100 that is at y ≤ -3500, which passes 40/20 = 2 to WorldRank, and
        // nothing is requested once childCount/20 exceeds 4.
        if (m_plane.clipOffset.y <= -(m_grid.childCount-5)*(m_ranking.GetComponent<UIPanel>().height)) {
            int currentcount=m_grid.childCount/20;
            if (currentcount <= 4) {
                NetWorldRank.WorldRank(currentcount);
            }
        }
    }

    public void DeleteGridChild() {
        
    }


    /// <summary>
    /// 向表格中添加排行信息;
    /// </summary>
    public void AddGridChild(int rank, int typeid, int exp, string name, int score, bool self = false) {

        // Rows are addressed by rank: rank 3 reuses grid child 2 if present, otherwise a new clone
        // is placed at y = -2 times the row panel height.
        int index = rank - 1;

        if (index < m_grid.childCount) {
            RankingItem rankItem = m_grid.GetChild(index).GetComponent<RankingItem>();
            rankItem.InitRankItem(rank, typeid, exp, name, score, self);
        } else {
            GameObject go = NGUITools.AddChild(m_grid.gameObject, m_ranking);
            go.SetActive(true);

            UIPanel panel = go.GetComponent<UIPanel>();
            go.name = name;
            go.transform.localPosition = new Vector3(0, -index * panel.height, 0);
            RankingItem rankItem = go.GetComponent<RankingItem>();
            rankItem.InitRankItem(rank, typeid, exp, name, score, self);            
        }
    }

    public void DeleteUnnecessaryChild(int num) {

    }
}
