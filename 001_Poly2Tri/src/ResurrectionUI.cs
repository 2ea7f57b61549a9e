/*
 * Runs the revive countdown panel in either the guanka or the zen layout. An Init method shows one
 * layout, binds its widgets and restarts the countdown; Update then drains it by real time and
 * drives the fill bar, and on timeout ReturnScore hides the panel and ends the battle as a loss.
 * The revive button spends a revive and sends a request whose outcome is handled in OnRelive. The
 * zen layout also uploads the score, and OnUploadScoreOK compares a score with the stored best
 * score.
 */
using UnityEngine;

public class ResurrectionUI : Singleton<ResurrectionUI>
{
    public delegate void EndFunctionDelegate();
    public EndFunctionDelegate EndFunc;

    private UILabel m_scoreLabel;
    private UILabel m_rankScoreLabel;
    private UISprite m_timeAmount;
    private UIButton m_fuhuoBtn;

    private UILabel m_playerName;
    private UIAsyncImage m_playerIcon;

    //复活需要的时间
    private float m_maxTime;
    //复活剩余时间
    private float m_resurrectTime;
    //上一帧的真实时间
    private float m_lastFrameTime;

    /// <summary>
    /// Set by either Init and cleared on timeout, so the countdown and ReturnScore run once per
    /// showing.
    /// </summary>
    private bool m_isShowUI;

    private Transform m_guankaTrans;
    private Transform m_zenTrans;

    //是否在请求复活过程中;
    private bool m_reliving;

    void Awake()
    {
        ms_instance = this;
        m_guankaTrans = transform.Find("bk_guanka");
        m_zenTrans = transform.Find("bk_zen");

    }

    void Update()
    {
        OnUpdateTime();
    }

    /// <summary>
    /// Widget fields are looked up again on each call, because the same fields point into whichever
    /// layout was initialized last.
    /// </summary>
    public void InitUIForGuanka(float timeToNeed, int score)
    {
        m_reliving = false;
        m_maxTime = timeToNeed;
        m_resurrectTime = timeToNeed;
        m_lastFrameTime = Time.realtimeSinceStartup;
        m_isShowUI = true;
        m_guankaTrans.gameObject.SetActive(true);
        m_zenTrans.gameObject.SetActive(false);

        m_playerName = m_guankaTrans.Find("Player_bolder/Player_name").GetComponent<UILabel>();
        m_playerIcon = m_guankaTrans.Find("Player_bolder/Player_icon").GetComponent<UIAsyncImage>();
        m_rankScoreLabel = m_guankaTrans.Find("Chaoyue_text").GetComponent<UILabel>();
        m_timeAmount = m_guankaTrans.Find("Countdown/Count_tiao").GetComponent<UISprite>();
        m_fuhuoBtn = m_guankaTrans.Find("Fuhuo_btn").GetComponent<UIButton>();
        ButtonState.SetButtonState(m_fuhuoBtn, true, true);
        // Removing the handler before adding it keeps exactly one subscription when the panel is
        // initialized more than once.
        UIEventListener.Get(m_fuhuoBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(BtnRelive_OnClick);
        UIEventListener.Get(m_fuhuoBtn.gameObject).onClick += new UIEventListener.VoidDelegate(BtnRelive_OnClick);

        UILabel reliveLabel = m_guankaTrans.Find("Shengyucishu_text/Chishu_text").GetComponent<UILabel>();
        reliveLabel.text = string.Empty + Singleton<Battle>.Instance.ReliveCount;

        InitHeroInfo();
    }

    public void InitUIForZen(float timeToNeed, int score)
    {
        m_reliving = false;
        m_maxTime = timeToNeed;
        m_resurrectTime = timeToNeed;
        m_lastFrameTime = Time.realtimeSinceStartup;
        m_isShowUI = true;
        m_guankaTrans.gameObject.SetActive(false);
        m_zenTrans.gameObject.SetActive(true);

        m_scoreLabel = m_zenTrans.Find("Integration/Integration_count").GetComponent<UILabel>();
        m_scoreLabel.text = score.ToString();
        m_rankScoreLabel = m_zenTrans.Find("Chaoyue_text").GetComponent<UILabel>();
        m_timeAmount = m_zenTrans.Find("Countdown/Count_tiao").GetComponent<UISprite>();
        m_fuhuoBtn = m_zenTrans.Find("Fuhuo_btn").GetComponent<UIButton>();
        ButtonState.SetButtonState(m_fuhuoBtn, true, true);
        UIEventListener.Get(m_fuhuoBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(BtnRelive_OnClick);
        UIEventListener.Get(m_fuhuoBtn.gameObject).onClick += new UIEventListener.VoidDelegate(BtnRelive_OnClick);

        UILabel reliveLabel = m_zenTrans.Find("Shengyucishu_text/Chishu_text").GetComponent<UILabel>();
        reliveLabel.text = string.Empty + Singleton<Battle>.Instance.ReliveCount;

        // Only the zen layout uploads the score here.
        NetUploadScore.UploadScore(score);
    }

    /// <summary>
    /// 初始化英雄信息;
    /// </summary>
    private void InitHeroInfo()
    {
        string icon = Singleton<Battle>.Instance.m_hero.UnitCfg.Get<string>(UnitCfgPropType.sIcon);
        m_playerIcon.texName = icon;
        m_playerName.text = DataMgr.PlayerSelf.Prop.Get<string>(PlayerPropType.nickName);
    }

    private void OnUpdateTime()
    {
        // The delta is taken every frame, even while the countdown is stopped, so resuming after a
        // failed revive does not subtract the time spent waiting.
        float frameTime = Time.realtimeSinceStartup - m_lastFrameTime;
        m_lastFrameTime = Time.realtimeSinceStartup;
        if (m_isShowUI && !m_reliving)
        {
            // The battle is paused (time scale 0) while the panel shows, so the countdown follows
            // the real time between frames.
            m_resurrectTime -= frameTime;
            // The bar shows the remaining fraction: 10 seconds with 2.5 left gives 0.25.
            m_timeAmount.fillAmount = m_resurrectTime / m_maxTime;
            if (m_resurrectTime <= 0)
            {
                ReturnScore();
                m_isShowUI = false;
            }
        }
    }

    public void BtnRelive_OnClick(GameObject go)
    {
        ButtonState.SetButtonState(m_fuhuoBtn, false, true);
        // The revive count is spent and the button disabled before the server answers; a failed
        // reply restores both and resumes the countdown.
        Singleton<Battle>.Instance.ReliveCount--;
        // The gem cost is fixed at 20 and passed with the revive request.
        int costGem = 20;
        m_reliving = true;

        NetRelive.Relive(costGem);
    }

    public void OnRelive(bool ok)
    {
        // On success the panel hides and the battle resumes through its own OnRelive.
        if (ok)
        {
            this.gameObject.SetActive(false);
            Singleton<Battle>.Instance.OnRelive();
        }
        else
        {
            Singleton<Battle>.Instance.ReliveCount++;
            ButtonState.SetButtonState(m_fuhuoBtn, true, true);
            m_reliving = false;
        }
    }

    /// <summary>
    /// Hides the panel and marks the battle as ended with the BeforeLose result.
    /// </summary>
    public void ReturnScore()
    {
        this.gameObject.SetActive(false);
        Singleton<Battle>.Instance.m_gameState = Battle.GameState.End;
        Singleton<Battle>.Instance.m_gameResault = Battle.GameResault.BeforeLose;
    }

    /// <summary>
    /// Compares the current score with the best score kept as a string in player prefs. A missing
    /// value or a higher score saves the current score; otherwise the gap is shown, e.g. best 500
    /// and current 320 show 180, and equal scores show 0.
    /// </summary>
    public void OnUploadScoreOK(int rank, int rankLastScore, int curScore)
    {
        int historyScore = 0;
        string historyScoreStr = Player.GetPlayerPrefs("HistoryScore",string.Empty);
        if (!string.IsNullOrEmpty(historyScoreStr))
        {
            historyScore = int.Parse(historyScoreStr);
            if (curScore > historyScore)
            {
                string keyString = "HistoryScore";
                NetSavePlayerPrefs.SavePlayerPrefs(keyString, curScore.ToString());
            }
            else
            {
                // m_rankScoreLabel belongs to whichever layout was initialized last.
                m_rankScoreLabel.gameObject.SetActive(true);
                m_rankScoreLabel.transform.Find("Jifen_text").GetComponent<UILabel>().text = ((historyScore - curScore).ToString());
            }
        }
        else
        {
            string keyString = "HistoryScore";
            NetSavePlayerPrefs.SavePlayerPrefs(keyString, curScore.ToString());
        }
    }
}
