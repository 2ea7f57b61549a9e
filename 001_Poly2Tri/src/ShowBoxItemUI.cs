/*
 * Shows one of the player's items in a popup. It looks up the item instance and its config, sets
 * the icon texture, and hands the experience and a label to ShowQualityUI; the return button just
 * hides the popup.
 */
using UnityEngine;

public class ShowBoxItemUI : MonoBehaviour
{
    private UIAsyncImage m_boxItem;

    private void Awake()
    {
        m_boxItem = transform.Find("bk/boxItem").GetComponent<UIAsyncImage>();
        Transform btnRet = transform.Find("bk/btn_return");
        UIEventListener.Get(btnRet.gameObject).onClick += BtnReturn_OnClick;
    }

    /// <summary>
    /// id is the item's instance key in the player's item list; if the item or its type config is
    /// missing, nothing is updated. Items show '+' plus the level derived from their experience,
    /// while materials show num instead, which defaults to 0.
    /// </summary>
    public void SetBoxItemInfo(int id, int num = 0)
    {
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(id, out item);
        if (item == null) return;

        int typeid = item.Prop.Get<int>(ItemPropType.typeid);
        int exp = item.Prop.Get<int>(ItemPropType.experience);
        ItemCfgProp propcfg = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(typeid, out propcfg);
        if (propcfg == null) return;
        string strIcon = propcfg.Get<string>(ItemCfgPropType.sIcon1);
        ItemType itemType = propcfg.Get<ItemType>(ItemCfgPropType.iItemType);

        string labelText = "+" + RefineCfg.GetItemLevByExp(exp);
        if (itemType == ItemType.Material)
        {
            labelText = num.ToString();
        }
        m_boxItem.texName = strIcon;
        ShowQualityUI qualityUI = m_boxItem.GetComponent<ShowQualityUI>();
        if (qualityUI != null)
        {
            qualityUI.ShowItemQuality(exp, labelText);
        }
    }

    private void BtnReturn_OnClick(GameObject obj)
    {
        gameObject.SetActive(false);
    }
}
