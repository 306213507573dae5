/*
 * Lists the pending friend entries held by Main.m_OtherFriendManager in a pooled, scrolling slot
 * list, with refresh and delete-all buttons. Opening the window starts a fetch through the manager
 * and immediately draws the list already held; UpdateWindow must run again for fetched data to
 * appear. InitGUI resolves every UI reference first. UpdateWindow arms a short timer that Update
 * uses once to reset the scroll view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class OtherFriendListWindow : MonoBehaviour {
    // UI Data............
    private NGUI_MyPanelManager m_MainPanel = null;
    public bool m_isVisible = false;
    // UI Data-----------
    public UILabel m_CurCntLabel = null;

    private UIPanel m_UIScrollViewPanel = null;
    private UIScrollView m_UIScrollView = null;
    private UIGrid m_Grid = null;
    private GameObject m_SlotPrefab = null;
    /// <summary>
    /// Pool of created slots, reused through m_isUse and never destroyed.
    /// </summary>
    private List<FriendListSlot> m_SlotList = new List<FriendListSlot>();

    private bool m_InitGUI = false;
    private float fLastReflashTime = 0.0f;
    // 목록 새로 갱신시 위쪽으로 스크롤되어 보여지는 문제 처리..
    private float m_UpdateInvenLefeTime = 1000000000.0f;
    bool m_CallOnce = true;

    /// <summary>
    /// Resolves the panel, scroll view, grid, slot template and count label by UI ID, and binds the
    /// close, delete-all and refresh buttons by method name. It runs only once.
    /// </summary>
    public void InitGUI() {
        if (m_InitGUI == true) {
            return;
        }

        m_InitGUI = true;
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(2300);
        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(2301);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(2301);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(2302);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(2399).gameObject;
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent(2303, this.gameObject, "CloseWindow");
        m_CurCntLabel = NGUI_IDManager.FindInID<UILabel>(2304);
        NGUI_IDManager.SetButtonEvent(2305, this.gameObject, "ClickDeleteAllBtn");
        NGUI_IDManager.SetButtonEvent(2306, this.gameObject, "ClickFriendListReflash");
    }
    private void ClickFriendListReflash() {
        // Allows one fetch every two seconds; the first click needs Time.time above 2.
        if (Time.time - fLastReflashTime > 2.0f) {
            fLastReflashTime = Time.time;

            StartCoroutine("Req_Info");
        }
    }
    /// <summary>
    /// With an empty list, a notice (text 187) is shown and no request is sent.
    /// </summary>
    public void ClickDeleteAllBtn() {
        if (Main.m_OtherFriendManager.m_OtherFriendList.Count <= 0) {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(187));
            return;
        }

        StartCoroutine(Main.m_OtherFriendManager.REQ_removeallfriendrequest());
    }

    IEnumerator Req_Info() {
        yield return StartCoroutine(Main.m_OtherFriendManager.GetOtherFriendServerInfo());
    }
    /// <summary>
    /// UpdateWindow draws the currently held list right away while the fetch runs.
    /// </summary>
    public void OpenWindow() {
        StartCoroutine("Req_Info");
        UpdateWindow();
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow() {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }
    private void ClearList() {
        for (int i = 0; i < m_SlotList.Count; i++) {
            if (m_SlotList[i].m_isUse == true) {
                m_SlotList[i].m_isUse = false;
                ((MonoBehaviour)m_SlotList[i]).gameObject.SetActive(false);
            }
        }
    }

    // 미리 셋팅한 슬롯 띄우기..
    private FriendListSlot GetEmptySlot() {
        // Reuses a free pooled slot or clones the template and removes any UIPanel from the clone.
        // If the clone lacks a FriendListSlot, it returns null without pooling it.
        for (int i = 0; i < m_SlotList.Count; i++) {
            if (m_SlotList[i].m_isUse == false) {
                m_SlotList[i].m_isUse = true;
                ((MonoBehaviour)m_SlotList[i]).gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject pSlot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel pPanel = pSlot.GetComponent<UIPanel>();
        if (pPanel) {
            GameObject.Destroy(pPanel);
        }

        FriendListSlot pSlotUI = pSlot.GetComponent<FriendListSlot>();
        if (pSlotUI != null) {
            pSlotUI.m_isUse = true;
            ((MonoBehaviour)pSlotUI).gameObject.SetActive(true);
            m_SlotList.Add(pSlotUI);
        }
        return pSlotUI;
    }
    /// <summary>
    /// Shows only entries that are non-null, carry m_strChar4Infos and are not already friends. For
    /// example, 10 entries that include 3 existing friends show 7 slots and "7 / 50".
    /// </summary>
    public void UpdateWindow() {
        ClearList();

        int iCurCnt = 0;
        List<FriendData> itementerList = Main.m_OtherFriendManager.m_OtherFriendList;
        for (int i = 0; i < itementerList.Count; i++) {
            FriendData data = itementerList[i];
            if (data == null) {
                continue;
            }
            if (data.m_strChar4Infos == null) {
                continue;
            }
            if (Main.m_FriendManager.isFriend(data.m_UserID)) {
                continue;
            }

            FriendListSlot pSlot = GetEmptySlot();
            if (pSlot != null) {
                ((MonoBehaviour)pSlot).gameObject.SetActive(true);
                pSlot.SetData(data);
                // --- 슬롯
                iCurCnt++;
            }
        }
        // --- 현재 슬롯
        m_CurCntLabel.text = string.Format("{0} / {1}", iCurCnt, 50);

        m_Grid.repositionNow = true;

        // 스크롤 갱신...
        m_UpdateInvenLefeTime = 0.1f;
    }

    /// <summary>
    /// Works like the ranking window's scroll reset, but fires about 0.1 s after UpdateWindow.
    /// </summary>
    void Update() {
        // 스크롤 갱신...
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0.0f) {
            m_UpdateInvenLefeTime = 1000000000.0f;

            // {{ --- 인벤 갱신비법 ---
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            if (this.m_UIScrollView.verticalScrollBar != null) {
                this.m_UIScrollView.verticalScrollBar.value = 0.01f;
            }
            if (this.m_UIScrollView.verticalScrollBar != null) {
                this.m_UIScrollView.verticalScrollBar.value = 0.0f;
            }

            this.m_UIScrollView.UpdateScrollbars(true);
            this.m_UIScrollView.UpdatePosition();
            if (this.m_UIScrollView.verticalScrollBar != null) {
                this.m_UIScrollView.verticalScrollBar.value = 0.0f;
            }
            // --- 인벤 갱신비법 --- }}

        }
    }
}
