/*
 * Drives a shop window that has four tabbed panels (gem, power, gold, sunrex), a prompt and a
 * purchase confirm dialog. Awake registers the singleton, finds the child nodes, wires the tab
 * buttons and fills the gold and sunrex panels with five gem-for-currency offers. ShowShopByType
 * and the tab press handlers share m_showType and a button list ordered Power, Gold, Sunrex, Gem.
 * Each of them hides every panel before showing one and then restyles the tabs. Callers open the
 * confirm dialog through SetConfirmDelegate and report purchase progress through SetConfirmBuying,
 * both of which forward to the ShowConfirmUI on the confirm node.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopViewUI : Singleton<ShopViewUI>
{
    /// <summary>
    /// Gems-to-currency multiplier indexed by (int)BuyItemType; an entry of 0 makes every offer of
    /// that type give 0.
    /// </summary>
    private int[] ChangeRate = {0, 500, 50, 0};
    /// <summary>
    /// Gem cost of each offer slot. Its length sets how many ShopItem children (ShopItem0 onward)
    /// each panel must have, and ExtraGiveDef is indexed in parallel, so it needs at least as many
    /// entries.
    /// </summary>
    private static int[] GemUseDef = {10, 50, 110, 240, 480};
    /// <summary>
    /// Bonus percent added on top of each slot's base amount; 0 hides that slot's bonus label.
    /// </summary>
    private static int[] ExtraGiveDef = { 0, 10, 20, 30, 50 };
    private ShopShowType m_showType;
    
    private Transform m_gem;
    private Transform m_power;
    private Transform m_gold;
    private Transform m_sunrex;
    private Transform m_prompt;
    /// <summary>
    /// Tab buttons in the order Power, Gold, Sunrex, Gem. The handlers index it with
    /// (int)ShopShowType - 1, so that enum's Power to Gem values have to be 1 to 4 in this order.
    /// </summary>
    private List<Transform> m_btnShop;
    private Transform m_confirm;

    private void Awake()
    {
        ms_instance = this;
        m_showType = ShopShowType.Gem;
        m_btnShop = new List<Transform>();
        Init();
    }

    private void Init()
    {
        m_power = transform.Find("bk/power");
        m_gold = transform.Find("bk/gold");
        m_sunrex = transform.Find("bk/sunrex");
        m_gem = transform.Find("bk/gem");
        m_prompt = transform.Find("bk/prompt");
        m_confirm = transform.Find("bk/confirm");

        Transform btn_posePower = transform.Find("bk/btn_Power");
        Transform btn_gold = transform.Find("bk/btn_Gold");
        Transform btn_sunrex = transform.Find("bk/btn_Sunrex");
        Transform btn_gem = transform.Find("bk/btn_Gem");
        // The insertion order here is the one that the (int)type - 1 lookups rely on.
        m_btnShop.Add(btn_posePower);
        m_btnShop.Add(btn_gold);
        m_btnShop.Add(btn_sunrex);
        m_btnShop.Add(btn_gem);

        UIEventListener.Get(btn_gem.gameObject).onPress += BtnGem_OnPress;
        UIEventListener.Get(btn_posePower.gameObject).onPress += BtnPower_OnPress;
        UIEventListener.Get(btn_gold.gameObject).onPress += BtnGold_OnPress;
        UIEventListener.Get(btn_sunrex.gameObject).onPress += BtnSunrex_OnPress;

        XUtil.SetUIButtonGray(btn_gem, true);
        XUtil.SetUIButtonGray(btn_posePower, true);
        InitChangeInfo();
    }

    private void InitChangeInfo()
    {
        InitChangeInfoType(m_gold, BuyItemType.BuyGold);
        InitChangeInfoType(m_sunrex, BuyItemType.BuySunrex);
    }

    private void InitChangeInfoType(Transform changeRoot, BuyItemType type)
    {
        for (int i = 0; i < GemUseDef.Length; i++)
        {
            Transform item = changeRoot.Find("ShopItem" + i);
            ShopNormalItemUI normalItem = item.GetComponent<ShopNormalItemUI>();
            normalItem.ItemType = type;
            normalItem.ItemID = 0; // no id
            normalItem.CostNum = GemUseDef[i];
            // Integer math, multiplied before dividing. For a cost of 50, a rate of 500 and a 10%
            // bonus: 50*500 = 25000, times 110 = 2750000, divided by 100 gives 27500.
            normalItem.GetNum = (int)(GemUseDef[i] * ChangeRate[(int)type]*(ExtraGiveDef[i]+100)/100);
            normalItem.Times = 0;
            item.Find("bk/name").GetComponent<UILabel>().text = "x" + normalItem.GetNum;
            item.Find("bk/gem_num").GetComponent<UILabel>().text = normalItem.CostNum.ToString();
            Transform item_extraGive = item.Find("bk/extra");
            if (ExtraGiveDef[i] != 0)
            {
                item_extraGive.gameObject.SetActive(true);
                item_extraGive.GetComponent<UILabel>().text = "多送" + ExtraGiveDef[i] + "%";
            }
            else
            {
                item_extraGive.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Passing None reopens the current tab, which Awake sets to Gem; any other value becomes the
    /// new current tab.
    /// </summary>
    public void ShowShopByType(ShopShowType type = ShopShowType.None)
    {
        if (type != ShopShowType.None)
        {
            m_showType = type;
        }
        int num = (int) m_showType - 1;
        switch (m_showType)
        {
            case ShopShowType.Gem:
                // Each handler replaces the GameObject it receives with its own tab button, so the
                // argument only has to be a valid list element. The default branch passes element
                // 0 and still opens the gem panel.
                BtnGem_OnPress(m_btnShop[num].gameObject, true);
                break;
            case ShopShowType.Power:
                BtnPower_OnPress(m_btnShop[num].gameObject, true);
                break;
            case ShopShowType.Gold:
                BtnGold_OnPress(m_btnShop[num].gameObject, true);
                break;
            case ShopShowType.Sunrex:
                BtnSunrex_OnPress(m_btnShop[num].gameObject, true);
                break;
            default:
                BtnGem_OnPress(m_btnShop[0].gameObject, true);
                break;
        }
        ShowPrompt(false);
        ShowConfirm(false);
    }


    /// <summary>
    /// Press handler for the gem tab, also called directly with state true. A false state (the
    /// release) is ignored, so only the press switches tabs. The other three handlers follow the
    /// same steps for their own panel.
    /// </summary>
    private void BtnGem_OnPress(GameObject obj, bool state = true)
    {
        if (!state) return;
        m_showType = ShopShowType.Gem;
        int num = (int)m_showType - 1;
        obj = m_btnShop[num].gameObject;
        SetSubWightActiveFalse();
        m_gem.gameObject.SetActive(true);
        BtnShopState(obj);
    }

    private void BtnPower_OnPress(GameObject obj, bool state = true)
    {
        if (!state) return;
        m_showType = ShopShowType.Power;
        int num = (int)m_showType - 1;
        obj = m_btnShop[num].gameObject;
        SetSubWightActiveFalse();
        m_power.gameObject.SetActive(true);
        BtnShopState(obj);
    }

    private void BtnGold_OnPress(GameObject obj, bool state = true)
    {
        if (!state) return;
        m_showType = ShopShowType.Gold;
        int num = (int)m_showType - 1;
        obj = m_btnShop[num].gameObject;
        SetSubWightActiveFalse();
        m_gold.gameObject.SetActive(true);
        BtnShopState(obj);
    }

    private void BtnSunrex_OnPress(GameObject obj = null, bool state = true)
    {
        if (!state) return;
        m_showType = ShopShowType.Sunrex;
        int num = (int)m_showType - 1;
        obj = m_btnShop[num].gameObject;
        SetSubWightActiveFalse();
        m_sunrex.gameObject.SetActive(true);
        BtnShopState(obj);
    }

    /// <summary>
    /// Restyles the tabs: the tab matching obj gets false as the second SetButtonState argument and
    /// the others get true. Tabs whose sprite red channel is 0 are skipped entirely.
    /// </summary>
    private void BtnShopState(GameObject obj)
    {
        foreach (var item in m_btnShop)
        {
            if (item.GetComponent<UISprite>().color.r > 0)
            {
                if (item.gameObject == obj)
                {
                    ButtonState.SetButtonState(item, false, true);
                }
                else
                {
                    ButtonState.SetButtonState(item, true, true);
                }
            }
        }
    }

    /// <summary>
    /// Hides all four panels and closes the prompt and the confirm dialog, so each tab handler
    /// leaves exactly one panel visible.
    /// </summary>
    private void SetSubWightActiveFalse()
    {
        m_gem.gameObject.SetActive(false);
        m_power.gameObject.SetActive(false);
        m_gold.gameObject.SetActive(false);
        m_sunrex.gameObject.SetActive(false);
        ShowPrompt(false);
        ShowConfirm(false);
    }

    public void ShowPrompt(bool state = true)
    {
        if (m_prompt != null)
        {
            m_prompt.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Showing only activates the node. Hiding goes through ShowConfirmUI.BtnReturn_OnClick, which
    /// first reports false to any pending result callback and then deactivates the dialog.
    /// </summary>
    public void ShowConfirm(bool state = true)
    {
        if (m_confirm != null)
        {
            if (state)
            {
                m_confirm.gameObject.SetActive(true);
            }
            else
            {
                ShowConfirmUI m_showUI = m_confirm.GetComponent<ShowConfirmUI>();
                if (m_showUI != null)
                {
                    m_showUI.BtnReturn_OnClick(null);
                }
            }
        }
    }

    /// <summary>
    /// Activates the dialog before filling it, so its ShowConfirmUI has run Awake and found its
    /// label by the time SetShopConfirmInfo writes the text.
    /// </summary>
    public void SetConfirmDelegate(BuyItemType type, int itemID, int costGem, int getNum, ShowConfirmUI.ShopConfirmDelegate function, ShowConfirmUI.ConfirmRetDelegate funcRet)
    {
        ShowConfirm(true);
        ShowConfirmUI m_showUI = m_confirm.GetComponent<ShowConfirmUI>();
        if (m_showUI != null)
        {
            m_showUI.SetShopConfirmInfo(type, itemID, costGem, getNum, function, funcRet);
        }
    }

    /// <summary>
    /// While the dialog's buying flag is true its confirm button does nothing; the flag stays set
    /// until false is passed here.
    /// </summary>
    public void SetConfirmBuying(bool state)
    {
        ShowConfirmUI m_showUI = m_confirm.GetComponent<ShowConfirmUI>();
        if (m_showUI != null)
        {
            m_showUI.SetBuyingState(state);
        }
    }
}
