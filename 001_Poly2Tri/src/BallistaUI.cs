/*
 * Draws one slot of the ballista strengthening panel: BallistaStrUI.InitBallistaInfo writes the
 * item type and item key into it, and SetBallistaUI redraws it from the player's item list as
 * either a lock or the item icon with a selection marker.
 */
using Framework.Utility;
using UnityEngine;

// 弩车UI
public class BallistaUI : MonoBehaviour
{
    private int m_itemTypeID;
    private int m_itemID;

    private UIAsyncImage m_icon;
    private Transform m_lock;
    private Transform m_choose;
    private BoxCollider m_collider;

    public int ItemTypeID
    {
        set { m_itemTypeID = value; }
        get { return m_itemTypeID; }
    }

    public int ItemID
    {
        set { m_itemID = value; }
        get { return m_itemID; }
    }

    // Awake
    void Awake()
    {
        InitParameters();
    }

    // 初始化数值
    private void InitParameters()
    {
        m_icon = transform.GetComponent<UIAsyncImage>();
        m_lock = transform.Find("lock");
        m_choose = transform.Find("choose");
        m_collider = transform.GetComponent<BoxCollider>();
    }

    // 更新弩车图标-状态
    public void SetBallistaUI(bool isLock)
    {
        Item item = null;
        DataMgr.PlayerSelf.ItemList.TryGetValue(ItemID, out item);
        if (item == null)
        {
            return;
        }

        int experience = item.Prop.Get<int>(ItemPropType.experience);
        // 获取物品图标
        string icon = string.Empty;
        ItemCfgProp itemCfgProp = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(m_itemTypeID, out itemCfgProp);
        if (itemCfgProp != null)
        {
            icon = ItemCfg.GetItemIcon(itemCfgProp, item.Prop.Get<int>(ItemPropType.experience));
        }
        // 获取最大等级
        int maxLv = StrenthenCfg.GetItemMaxLv(m_itemTypeID);

        // 未解锁-显示锁
        if (!isLock)
        {
            m_lock.gameObject.SetActive(true);
            m_choose.gameObject.SetActive(false);

            m_collider.enabled = false;
        }
        else
        {
            m_lock.gameObject.SetActive(false);

            // 显示物品icon
            m_icon.gameObject.SetActive(true);
            m_icon.texName = icon;

            m_collider.enabled = true;

            // 是否显示选择框
            if (m_itemID == BallistaStrUI.Instance.ShowItemID)
            {
                m_choose.gameObject.SetActive(true);
            }
            else
            {
                m_choose.gameObject.SetActive(false);
            }
        }
    }

    // 设置选择状态
    public void SetChooseState(bool state)
    {
        m_choose.gameObject.SetActive(state);
    }
}
