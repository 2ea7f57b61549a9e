using UnityEngine;

/// <summary>
/// One row of the shop: GetNum of its goods for CostNum gems, asked through the shop's confirm
/// dialog. A row with an ItemID sells that treasure box instead.
/// </summary>
public class ShopNormalItemUI : MonoBehaviour
{
    public BuyItemType ItemType;
    public int ItemID;
    public int CostNum;
    public int GetNum;
    /// <summary>How often the goods may be bought (0: no limit).</summary>
    public int Times;

    void Awake()
    {
        UIEventListener.Get(transform.Find("bk/btn_buy").gameObject).onClick += BtnBuy_OnClick;
    }

    void BtnBuy_OnClick(GameObject go)
    {
        Singleton<ShopViewUI>.Instance.SetConfirmDelegate(ItemType, ItemID, CostNum, GetNum, Buy, OnBuyRet);
    }

    void Buy()
    {
        if (DataMgr.PlayerSelf.Prop.Get<int>(PlayerPropType.gem) < CostNum)
        {
            Singleton<ShopViewUI>.Instance.SetConfirmBuying(false);
            Singleton<ShopViewUI>.Instance.ShowPrompt(true);
            return;
        }
        if (ItemID != 0)
        {
            int buyCount = DataMgr.PlayerSelf.GetBaoXiangBuyCount(ItemID);
            int itemTypeID = BaoXiangCfg.RandomBoxItem(ItemID, buyCount);
            NetBuyBaoXiang.BuyBaoXiang(ItemID, itemTypeID, 0, CostNum);
            Singleton<ShopViewUI>.Instance.SetConfirmBuying(false);
            return;
        }
        switch (ItemType)
        {
            case BuyItemType.BuyPower:
                NetBuyStrength.BuyStrength(ItemID, Times, GetNum, CostNum, OnBuyRet);
                break;
            case BuyItemType.BuyGold:
                NetBuyMoney.BuyMoney(ItemID, Times, GetNum, CostNum, OnBuyRet);
                break;
            case BuyItemType.BuySunrex:
                NetBuySunrex.BuySunrex(ItemID, Times, GetNum, CostNum, OnBuyRet);
                break;
            default:
                Singleton<ShopViewUI>.Instance.SetConfirmBuying(false);
                break;
        }
    }

    /// <summary>
    /// The dialog is free for the next purchase; on success it closes.
    /// </summary>
    void OnBuyRet(bool ok)
    {
        if (Singleton<ShopViewUI>.Instance == null)
        {
            return;
        }
        Singleton<ShopViewUI>.Instance.SetConfirmBuying(false);
        if (ok)
        {
            Singleton<ShopViewUI>.Instance.ShowConfirm(false);
        }
    }
}
