/*
 * Confirmation dialog for a shop purchase. SetShopConfirmInfo stores an action and a result
 * callback and writes the question text. The confirm button runs the action once and locks itself
 * through m_isBuying. The return button reports false to the result callback and hides the dialog.
 */
using UnityEngine;

public class ShowConfirmUI : MonoBehaviour
{
    public delegate void ConfirmRetDelegate(bool ok);
    public delegate void ShopConfirmDelegate();
    private ShopConfirmDelegate m_confirmDelegate;
    private ConfirmRetDelegate m_confirmRetDelegate;
    /// <summary>
    /// Set after a confirm and cleared only by SetBuyingState(false). SetShopConfirmInfo leaves it
    /// as it is, so a new offer stays locked until then.
    /// </summary>
    private bool m_isBuying;
    private UILabel m_Info;

    private void Awake()
    {
        m_isBuying = false;
        Transform ret = transform.Find("bk/btn_return");
        Transform confirm = transform.Find("bk/btn_confirm");
        m_Info = transform.Find("bk/Label").GetComponent<UILabel>();
        UIEventListener.Get(ret.gameObject).onClick += BtnReturn_OnClick;
        UIEventListener.Get(confirm.gameObject).onClick += BtnConfirm_OnClick;
    }

    /// <summary>
    /// Public so ShopViewUI can close the dialog the same way the button does. The result callback
    /// fires at most once per SetShopConfirmInfo because it is cleared here. Confirming does not
    /// clear it, so returning after a confirm still reports false.
    /// </summary>
    public void BtnReturn_OnClick(GameObject obj)
    {
        if (m_confirmRetDelegate != null)
        {
            m_confirmRetDelegate(false);
            m_confirmRetDelegate = null;
        }
        gameObject.SetActive(false);
    }

    private void BtnConfirm_OnClick(GameObject obj)
    {
        if (m_isBuying) return;
        if (m_confirmDelegate != null)
        {
            m_confirmDelegate();
            m_confirmDelegate = null;
            m_isBuying = true;
        }
    }

    public void SetShopConfirmInfo(BuyItemType type, int itemID, int costGem, int getNum, ShopConfirmDelegate function, ConfirmRetDelegate funcRet)
    {
        m_confirmDelegate = function;
        m_confirmRetDelegate = funcRet;
        // Unity's bool check on the label; BuyGem and any type not listed leave the text empty.
        if (m_Info)
        {
            m_Info.text = string.Empty;
            switch (type)
            {
                case BuyItemType.BuyPower:
                {
                    m_Info.text = "是否使用"+ costGem +"个钻石购买"+ getNum +"个体力?";
                }break;
                case BuyItemType.BuyGold:
                {
                    m_Info.text = "是否使用" + costGem + "个钻石购买" + getNum + "个金币?";
                }break;
                case BuyItemType.BuySunrex:
                {
                    m_Info.text = "是否使用" + costGem + "个钻石购买" + getNum + "个精元?";
                }break;
                case BuyItemType.BuyGem:
                    break;
            }
        }
    }

    public void SetBuyingState(bool state)
    {
        m_isBuying = state;
    }
    
}
