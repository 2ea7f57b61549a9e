using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The end-of-battle panel: win or lose, score, gold and sunrex earned, the stars, and the world
/// rank once the score is uploaded; its button goes back to the main screen.
/// </summary>
public class ScoreUI : Singleton<ScoreUI>
{
    private UILabel m_scoreLabel;
    private UILabel m_goldLabel;
    private UILabel m_sunrexLabel;
    private UILabel m_rankLabel;
    private Transform[] m_star = new Transform[3];

    void Awake()
    {
        ms_instance = this;
        m_scoreLabel = transform.Find("bk/score").GetComponent<UILabel>();
        m_goldLabel = transform.Find("bk/gold").GetComponent<UILabel>();
        m_sunrexLabel = transform.Find("bk/sunrex").GetComponent<UILabel>();
        m_rankLabel = transform.Find("bk/rank").GetComponent<UILabel>();
        for (int i = 0; i < m_star.Length; i++)
        {
            m_star[i] = transform.Find("bk/star" + i);
        }
        UIEventListener.Get(transform.Find("bk/win/btn_return").gameObject).onClick += BtnReturn_OnClick;
    }

    public void InitScoreUI(bool win, int score, int gold, int sunrex, List<RewardItem> items, int starValue)
    {
        m_scoreLabel.text = score.ToString();
        m_goldLabel.text = gold.ToString();
        m_sunrexLabel.text = sunrex.ToString();
        m_rankLabel.gameObject.SetActive(false);
        for (int i = 0; i < m_star.Length; i++)
        {
            m_star[i].gameObject.SetActive(win && XUtil.HasStar(starValue, i));
        }
    }

    public void OnUploadScoreOK(int rank, int rankLastScore, int curScore)
    {
        m_rankLabel.gameObject.SetActive(true);
        m_rankLabel.text = "排名第" + rank + "名";
    }

    void BtnReturn_OnClick(GameObject go)
    {
        if (Singleton<Battle>.Instance != null)
        {
            Singleton<Battle>.Instance.m_gameState = Battle.GameState.Return;
        }
        AudioSystem.StopAllSound();
        // A finished level returns to the chapter map with that level chosen (MainUI.ChapterExpend).
        SceneMgr.ChangeScene(SceneType.Main, DataMgr.CurMapType == MapType.Level ? SceneState.MapChoose : SceneState.None, null);
    }
}
