/*
 * Scrollable list of the player's pushed messages with four filter tabs: all, friend, system and
 * other. Rows are copies of m_messageItem under Panel/Grid. ShowMessages reuses existing rows by
 * position, adds rows as needed and destroys the extras, then restores the panel position and clip
 * offset saved in Awake. A tab click sets m_showType, sets every tab's ButtonState to true and the
 * clicked tab's to false, and rebuilds the list. Enabling the object also rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageListUI : MonoBehaviour
{
    public GameObject m_messageItem;

    /// <summary>
    /// None means no filter and is what the All tab sets.
    /// </summary>
    private XHeroMsgType m_showType;
    private Transform m_grid;
    private UIPanel m_plane;
    /// <summary>
    /// Panel position and clip offset as they were at Awake, restored after each rebuild so the
    /// view returns to its starting scroll.
    /// </summary>
    private Vector3 m_originalPos;
    private Vector2 m_originalOffset;

    private List<Transform> m_btnType;
    private Transform m_btnAll;
    private Transform m_btnFriend;
    private Transform m_btnSystem;
    private Transform m_btnOther;

    private void Awake()
    {
        m_showType = XHeroMsgType.None;
        m_btnType = new List<Transform>();

        m_plane = transform.Find("Panel").GetComponent<UIPanel>();
        m_grid = transform.Find("Panel/Grid");
        Transform m_btnClose = transform.Find("bk/btn_close");
        m_btnAll = transform.Find("bk/btn_all");
        m_btnFriend = transform.Find("bk/btn_friend");
        m_btnSystem = transform.Find("bk/btn_system");
        m_btnOther = transform.Find("bk/btn_other");

        m_btnType.Add(m_btnAll);
        m_btnType.Add(m_btnFriend);
        m_btnType.Add(m_btnSystem);
        m_btnType.Add(m_btnOther);

        UIEventListener.Get(m_btnClose.gameObject).onClick += BtnClose_OnClick;
        UIEventListener.Get(m_btnAll.gameObject).onClick += BtnAll_OnClick;
        UIEventListener.Get(m_btnFriend.gameObject).onClick += BtnFriend_OnClick;
        UIEventListener.Get(m_btnSystem.gameObject).onClick += BtnSystem_OnClick;
        UIEventListener.Get(m_btnOther.gameObject).onClick += BtnOther_OnClick;

        m_originalPos = m_plane.transform.localPosition;
        m_originalOffset = m_plane.clipOffset;

        ButtonState bs = m_btnAll.GetComponent<ButtonState>();
        if (bs != null)
        {
            // The All tab starts in the false (selected) state, matching m_showType None.
            bs.SetButtonState(false);
        }
    }

    void OnEnable()
    {
        ShowMessages();
    }

    /// <summary>
    /// Lists the player's pushed messages of the chosen tab (every message under the All tab),
    /// reusing rows and removing the rows left over.
    /// </summary>
    public void ShowMessages()
    {
        int pos = 0;
        // pos counts only the messages that match, so rows stay contiguous. With five messages of
        // which two are friend messages, the Friend tab fills rows 0 and 1 and
        // DeleteUnnecessaryChild removes rows from index 2 on.
        foreach (var kv in DataMgr.PlayerSelf.PushMessageList)
        {
            int type = kv.Value.Prop.Get<int>(PushMsgPropType.type);
            // NetPushMsgFetch.GetMsgType turns the raw message type into a tab category for
            // comparison.
            if (m_showType == XHeroMsgType.None || NetPushMsgFetch.GetMsgType(type) == m_showType)
            {
                AddGridChild(pos++, kv.Key);
            }
        }
        DeleteUnnecessaryChild(pos);
    }

    public void DeleteGridChild()
    {
        // Unity's Destroy is deferred to the end of the frame, so childCount and the child indices
        // stay valid through this loop.
        int iterCount = m_grid.childCount;
        for (int i = 0; i < iterCount; ++i)
        {
            Transform child = m_grid.GetChild(i);
            Destroy(child.gameObject);
        }

        m_plane.transform.localPosition = m_originalPos;
        m_plane.clipOffset = m_originalOffset;
    }

    public void AddGridChild(int pos, int id)
    {
        // A row already at this position is refilled instead of being recreated.
        if (pos < m_grid.childCount)
        {
            MessageItemUI itemUi = m_grid.GetChild(pos).GetComponent<MessageItemUI>();
            itemUi.InitMsgItem(id);
        }
        else
        {
            GameObject child = NGUITools.AddChild(m_grid.gameObject, m_messageItem);
            UIPanel childPanel = child.GetComponent<UIPanel>();
            child.name = this.name;

            // 消息显示框垂直排列
            child.transform.localPosition = new Vector3(0, -pos * childPanel.height, 0);
            MessageItemUI itemUi = child.GetComponent<MessageItemUI>();
            itemUi.InitMsgItem(id);
        }
    }

    public void DeleteUnnecessaryChild(int num)
    {
        // Walks down from the last child to index num. With 6 children and num 2 it destroys rows
        // 5, 4, 3 and 2.
        for (int i = m_grid.childCount - 1; i >= num; i--)
        {
            Transform child = m_grid.GetChild(i);
            Destroy(child.gameObject);
        }

        m_plane.transform.localPosition = m_originalPos;
        m_plane.clipOffset = m_originalOffset;
    }

    void BtnClose_OnClick(GameObject go)
    {
        // Only hides the list; OnEnable rebuilds it the next time it is shown.
        gameObject.SetActive(false);
    }

    void BtnAll_OnClick(GameObject obj)
    {
        this.m_showType = XHeroMsgType.None;
        ReverseBtnState();

        ButtonState bs = obj.GetComponent<ButtonState>();
        if (bs != null)
        {
            bs.SetButtonState(false);
        }
        ShowMessages();
    }

    void BtnFriend_OnClick(GameObject obj)
    {
        this.m_showType = XHeroMsgType.Friend;
        ReverseBtnState();

        ButtonState bs = obj.GetComponent<ButtonState>();
        if (bs != null)
        {
            bs.SetButtonState(false);
        }
        ShowMessages();
    }

    void BtnSystem_OnClick(GameObject obj)
    {
        this.m_showType = XHeroMsgType.System;
        ReverseBtnState();

        ButtonState bs = obj.GetComponent<ButtonState>();
        if (bs != null)
        {
            bs.SetButtonState(false);
        }
        ShowMessages();
    }

    void BtnOther_OnClick(GameObject obj)
    {
        this.m_showType = XHeroMsgType.Other;
        ReverseBtnState();

        ButtonState bs = obj.GetComponent<ButtonState>();
        if (bs != null)
        {
            bs.SetButtonState(false);
        }
        ShowMessages();
    }

    /// <summary>
    /// Sets every tab back to true; each tab handler then sets only the clicked tab to false.
    /// </summary>
    private void ReverseBtnState()
    {
        for (int i = 0; i < m_btnType.Count; i++)
        {
            ButtonState bs = m_btnType[i].GetComponent<ButtonState>();
            if (bs != null)
            {
                bs.SetButtonState(true);
            }
        }
    }

    public XHeroMsgType GetMessageShowType()
    {
        return this.m_showType;
    }
}
