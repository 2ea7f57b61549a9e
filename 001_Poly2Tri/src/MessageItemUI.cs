/*
 * One row of the pushed-message list. InitMsgItem finds a message by ID in the player's
 * PushMessageList, fills the row's icon, texts and reward slot, and stores the ID and type for the
 * button. Awake must run first: it caches the widgets and records the default type and button
 * texts, which InitMsgItem restores each time so that a reused row does not keep the previous
 * message's texts. Clicking the button sends the network call that matches the stored type and
 * deletes the message locally.
 */
using UnityEngine;
using System;


public class MessageItemUI : MonoBehaviour
{
    private int m_msgID;
    private PushMsgType m_type;

    private UIAsyncImage m_msgIcon;
    private UILabel m_title;
    private UILabel m_content;
    private UILabel m_typeTxt;
    /// <summary>
    /// Four reward slots, bk/Item0..Item3, all hidden in Init; InitMsgItem only ever shows slot 0.
    /// </summary>
    private UIAsyncImage[] m_item;
    private Transform m_btnGet;
    private string m_defaultTypeTxt;
    private string m_defaultBtnTxt;
    void Awake()
    {
        m_item = new UIAsyncImage[4];
        Init();
    }

    private void Init()
    {
        m_msgIcon = transform.Find("bk/Icon").GetComponent<UIAsyncImage>();
        m_title = transform.Find("bk/label_title").GetComponent<UILabel>();
        m_content = transform.Find("bk/label_content").GetComponent<UILabel>();
        m_typeTxt = transform.Find("bk/label_type").GetComponent<UILabel>();
        m_btnGet = transform.Find("bk/btn_get");
        // Defaults come from the prefab's own label texts.
        m_defaultTypeTxt = m_typeTxt.text;
        m_defaultBtnTxt = m_btnGet.Find("button_label").GetComponent<UILabel>().text;

        UIEventListener.Get(m_btnGet.gameObject).onClick += BtnGet_OnClick;

        for (int i = 0; i < 4; i++)
        {
            m_item[i] = transform.Find("bk/Item" + i).GetComponent<UIAsyncImage>();
            m_item[i].gameObject.SetActive(false);
        }
    }

    public void InitMsgItem(int id)
    {
        PushMessage message = null;
        // An unknown ID returns without touching the row, which then keeps the previous message's
        // contents, ID and type.
        DataMgr.PlayerSelf.PushMessageList.TryGetValue(id, out message);
        if (message == null)
        {
            return;
        }

        // sendericon is used as an item config ID; when no item config matches, a fixed fallback
        // sprite name is shown.
        int icon = message.Prop.Get<int>(PushMsgPropType.sendericon);
        ItemCfgProp itemCfg = null;
        DataMgr.ItemCfgs.CfgProps.TryGetValue(icon, out itemCfg);

        string iconName = String.Empty;
        if (itemCfg == null)
        {
            iconName = "NA01";
        }
        else
        {
            iconName = itemCfg.Get<string>(ItemCfgPropType.sIcon1);
        }

        string title = message.Prop.Get<string>(PushMsgPropType.title);
        string content = message.Prop.Get<string>(PushMsgPropType.msg_content);
        PushMsgType type = message.Prop.Get<PushMsgType>(PushMsgPropType.type);
        int strength = message.Prop.Get<int>(PushMsgPropType.strength);
        int exp = message.Prop.Get<int>(PushMsgPropType.senderExp);
        int goldNum = message.Prop.Get<int>(PushMsgPropType.money);
        string nick = message.Prop.Get<string>(PushMsgPropType.sendNickname);

        m_msgID = id;
        m_type = type;

        m_title.text = title;
        m_content.text = content;

        m_msgIcon.texName = iconName;
        ShowQualityUI sqUi = m_msgIcon.GetComponent<ShowQualityUI>();
        if (sqUi != null)
        {
            // The sender's exp value goes to the icon's quality display with an empty label.
            sqUi.ShowItemQuality(exp, String.Empty);
        }

        // Restoring the defaults and hiding the slots here is needed because MessageListUI reuses
        // rows for different messages.
        m_typeTxt.text = m_defaultTypeTxt;
        m_btnGet.Find("button_label").GetComponent<UILabel>().text = m_defaultBtnTxt;
        for (int i = 0; i < m_item.Length; i++)
        {
            m_item[i].gameObject.SetActive(false);
        }

        switch (m_type)
        {
            case PushMsgType.GiveStrength:
                m_typeTxt.text = "好友";
                m_btnGet.Find("button_label").GetComponent<UILabel>().text = "领取";
                // Slot 0 appears only for a nonzero amount; a strength of 5 shows the slot with
                // "5".
                if (strength != 0)
                {
                    m_item[0].texName = "NE01";
                    m_item[0].gameObject.SetActive(true);
                    sqUi = m_item[0].GetComponent<ShowQualityUI>();
                    if (sqUi != null)
                    {
                        sqUi.ShowItemQuality(strength, strength.ToString());
                    }
                }
                break;
            case PushMsgType.HetiGiveMoney:
                m_typeTxt.text = "好友";
                m_btnGet.Find("button_label").GetComponent<UILabel>().text = "领取";
                // Same as the strength case but for gold, and it uses the same slot sprite.
                if (goldNum != 0)
                {
                    m_item[0].texName = "NE01";
                    m_item[0].gameObject.SetActive(true);
                    sqUi = m_item[0].GetComponent<ShowQualityUI>();
                    if (sqUi != null)
                    {
                        sqUi.ShowItemQuality(goldNum, goldNum.ToString());
                    }
                }
                break;
            case PushMsgType.BeAddFriend:
                // The stored content is replaced by the sender's nickname followed by a fixed
                // "added you as a friend" text.
                String tempContent = nick + "将你添加为好友";
                m_typeTxt.text = "好友";
                m_content.text = tempContent;
                m_btnGet.Find("button_label").GetComponent<UILabel>().text = "确定";
                break;
        }
    }

    void BtnGet_OnClick(GameObject obj)
    {
        // Each case sends its request and then deletes the message locally without waiting for a
        // reply. Types outside these three do nothing.
        switch (m_type)
        {
            case PushMsgType.GiveStrength:
                NetReceiveStrength.ReceiveStrength(m_msgID);
                DataMgr.PlayerSelf.DeletePushMessage(m_msgID);
                break;
            case PushMsgType.HetiGiveMoney:
                NetReceiveMoney.ReceiveMoney(m_msgID);
                DataMgr.PlayerSelf.DeletePushMessage(m_msgID);
                break;
            case PushMsgType.BeAddFriend:
                NetReceiveBeAddFriendNotify.ReceiveBeAddFriendNotify(m_msgID);
                DataMgr.PlayerSelf.DeletePushMessage(m_msgID);
                break;
        }
    }
}
