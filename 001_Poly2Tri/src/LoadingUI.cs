/*
 * A singleton loading screen that survives scene changes. ShowLoadingUI turns on the overlay and
 * sets its background texture from SceneMgr. Update then polls SceneMgr each frame to fill the
 * slider and the percent label. Once SceneMgr.IsLoadingDone is true, OnLoadingDone hides the
 * overlay, unloads unused assets and forces a garbage collection.
 */
using UnityEngine;
using System;

public class LoadingUI : Singleton<LoadingUI> {
    private Transform m_loadingScene;
    private UISlider m_progressBar;
    private UILabel m_progressLbl;
    private UIAsyncImage m_loadingBGImg;

    private bool m_loading = false;

    void Awake()
    {
        Singleton<LoadingUI>.ms_instance = this;
        DontDestroyOnLoad(this);
        this.Init();
    }

    void Init()
    {
        this.m_loadingScene = this.transform.Find("LoadingScene");
        this.m_loadingScene.name = "LoadingScene";
        Vector3 p = m_loadingScene.localPosition;
        // The overlay gets local z -600, and its panel gets NGUI depth 50 so it draws above panels
        // of lower depth.
        p.z = -600;
        m_loadingScene.localPosition = p;

        Transform loadingBG = this.m_loadingScene.Find("LoadingBG");
        this.m_loadingBGImg = loadingBG.GetComponent<UIAsyncImage>();

        UIPanel panel = this.transform.GetComponent<UIPanel>();
        panel.depth = 50;
        this.m_progressBar = this.m_loadingScene.Find("ProgressBG/ProgressFG").GetComponent<UISlider>();
        this.m_progressLbl = this.m_loadingScene.Find("ProgressLabel/ProgressPercent").GetComponent<UILabel>();
    }
    void Update()
    {
        if (m_loading == false)
        {
            return;
        }

        float loadingPro = SceneMgr.LoadingProgressShow;
        // 更新进度条的值
        if (this.m_progressBar) {
            this.m_progressBar.value = loadingPro;
        }
        // 更新进度文本的值
        if (this.m_progressLbl) {
            // Example: a progress of 0.423 gives Ceil(42.3) = 43, which shows as "43%".
            this.m_progressLbl.text = Mathf.Ceil(loadingPro * 100) + "%";
        }
        if (SceneMgr.IsLoadingDone)
        {
            OnLoadingDone();
        }
    }
    void OnLoadingDone()
    {
        // Cleared first so Update stops polling until ShowLoadingUI is called again.
        m_loading = false;
        Resources.UnloadUnusedAssets();
        GC.Collect();
        this.m_loadingScene.gameObject.SetActive(false);
    }
    public void ShowLoadingUI()
    {
        m_loading = true;
        this.m_loadingScene.gameObject.SetActive(true);

        m_loadingBGImg.texName = SceneMgr.m_curLoadingBG;
    }
}
