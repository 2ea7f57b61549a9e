using UnityEngine;

/// <summary>
/// "Not enough" popup: its go button opens the shop on the tab of what is short, its cancel
/// button closes it.
/// </summary>
public class ShopTipUI : MonoBehaviour
{
    private ShopShowType m_showType = ShopShowType.None;

    void Awake()
    {
        Transform panel = transform.Find("panel");
        UIEventListener.Get(panel.Find("button_ok").gameObject).onClick += BtnOk_OnClick;
        UIEventListener.Get(panel.Find("button_cancel").gameObject).onClick += BtnCancel_OnClick;
    }

    void BtnOk_OnClick(GameObject go)
    {
        if (Singleton<MainUI>.Instance != null)
        {
            Singleton<MainUI>.Instance.ShowShopByType(m_showType);
        }
        Destroy(gameObject);
    }

    void BtnCancel_OnClick(GameObject go)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns null when the prefab or the component is missing.
    /// </summary>
    public static ShopTipUI Show(ShopShowType type)
    {
        GameObject prefab = ResourceCache.LoadGUIPrefab("ShopTipUI", CacheType.Generic);
        GameObject uiRoot = GameObject.Find("UI Root");
        if (prefab == null || uiRoot == null)
        {
            return null;
        }
        GameObject go = NGUITools.AddChild(uiRoot, prefab);
        ShopTipUI script = go.GetComponent<ShopTipUI>();
        if (script)
        {
            script.m_showType = type;
        }
        return script;
    }
}
