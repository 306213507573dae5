/*
 * Shows NGUI slots for other players, filled either from a name search or from the server's
 * recommended list. InitGUI must run first, because it looks up every widget and binds both
 * buttons. OpenWindow and the search button start coroutines that post encrypted requests through
 * the shared Main.m_PHPServerLayer. The RES_ methods take a result code and reply text, parse the
 * reply into m_SearchedFriendList and call UpdateWindow. UpdateWindow fills pooled slots and arms
 * a short timer, and Update then refreshes the scroll view once that timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Globalization;

public class SearchFriendListWindow : MonoBehaviour
{
    /// <summary>
    /// Panel that BringIn and Dismiss show and hide; m_isVisible mirrors that state.
    /// </summary>
    NGUI_MyPanelManager m_MainPanel;
    public bool m_isVisible;

    UIPanel m_UIScrollViewPanel;
    UIScrollView m_UIScrollView;
    UIGrid m_Grid;
    GameObject m_SlotPrefab;
    /// <summary>
    /// Pool of slot instances cloned from m_SlotPrefab. Slots are hidden and flagged unused rather
    /// than destroyed, so later redraws reuse them.
    /// </summary>
    List<FriendListSlot> m_SlotList = new List<FriendListSlot>();

    /// <summary>
    /// Shared by both response handlers, so whichever reply arrives last decides what the window
    /// shows.
    /// </summary>
    public List<FriendData> m_SearchedFriendList = new List<FriendData>();

    UIInput m_SearchFriendNameInput;

    /// <summary>
    /// Countdown for the scroll-view refresh in Update. 1e9 means idle, and UpdateWindow sets it to
    /// 0.1 so the refresh runs about 0.1 s later.
    /// </summary>
    float m_UpdateInvenLefeTime = 1000000000.0f;
    /// <summary>
    /// Makes InitGUI run its lookups and button bindings only once.
    /// </summary>
    bool m_InitGUI = false;

    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;
        m_InitGUI = true;

        // The scroll view and its clipping panel are fetched with the same ID, so both are
        // components on one object.
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(2400);
        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(2405);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(2405);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(2406);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(2499).gameObject;
        // The prefab stays inactive and only serves as a template; clones are activated in
        // GetEmptySlot.
        m_SlotPrefab.SetActive(false);
        m_SearchFriendNameInput = NGUI_IDManager.FindInID<UIInput>(2402);

        // Handlers are named by string, so renaming CloseWindow or ClickSearchFriendBtn also needs
        // these strings changed.
        NGUI_IDManager.SetButtonEvent(2403, this.gameObject, "CloseWindow");
        NGUI_IDManager.SetButtonEvent(2404, this.gameObject, "ClickSearchFriendBtn");
    }

    void ClickSearchFriendBtn()
    {
        // An empty input sends no request; any other text, even spaces, is sent unchanged.
        if (m_SearchFriendNameInput.value != string.Empty)
            StartCoroutine(REQ_SearchFriend(m_SearchFriendNameInput.value));
    }

    IEnumerator REQ_SearchFriend(string _FriendName)
    {
        // Both requests use the single www field on the server layer, so this waits in 0.1 s steps
        // until any earlier send finishes.
        while (Main.m_PHPServerLayer.isSending())
            yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "searchfriend");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("FriendName", _FriendName);
        // All parameters go into one dictionary that is encrypted into the single "data" form
        // field.
        form.AddField("data", AES256.GetEncryptString(dic));
        
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        // Suspends until the download completes; ReceivePacket and parsing run only after that.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        { }
    }

    /// <summary>
    /// Removes the first entry with this user ID and does nothing if there is none. It does not
    /// call UpdateWindow, so any visible slot remains until the next redraw.
    /// </summary>
    public void RemoveList(string _FriendID)
    {
        FriendData tFriendData = m_SearchedFriendList.Find(item => item.m_UserID == _FriendID);
        if (tFriendData != null)
            m_SearchedFriendList.Remove(tFriendData);
    }

    /// <summary>
    /// Handles a search reply by its result code and returns the code unchanged. "0" shows a
    /// message with empty text, "-2" empties the list and redraws it, "1" parses rows, and any
    /// other code changes nothing.
    /// </summary>
    public string RES_SearchFriend(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0": Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty); break;
            case "-2":
                {
                    m_SearchedFriendList.Clear();
                    UpdateWindow();
                }
                break;
            case "1":
                {
                    string[] mText;
                    string[][] mString;
                    // Rows are separated by '&' and fields by '`'. For example, "r1&r2&" splits
                    // into three pieces, the last of them empty.
                    mText = _text.Split('&');
                    mString = new string[mText.Length][];
                    for (int i = 0; i < mText.Length; i++)
                        mString[i] = mText[i].Split('`');

                    m_SearchedFriendList.Clear();

                    // Stops one short of the end, so in the "r1&r2&" example only r1 and r2 are
                    // parsed and the trailing piece is skipped.
                    for (int i = 0; i < mString.Length - 1; i++)
                    {
                        // Drops the player's own ID and anyone who is already a friend before any
                        // field is parsed.
                        if (mString[i][0] == Main.m_UserData.m_UserInfo.m_ID)
                            continue;
                        if (Main.m_FriendManager.isFriend(mString[i][0]) == true)
                            continue;

                        // Reads 22 fields in a fixed order. A row with fewer fields throws
                        // IndexOutOfRangeException, and a bad number throws FormatException.
                        // Either one stops the parse with the list already cleared and
                        // UpdateWindow not called.
                        int n = 0;
                        FriendData tItem = new FriendData();
                        tItem.m_UserID = mString[i][n++];
						tItem.m_UserName = mString[i][n++];
						tItem.m_ClanLevel = int.Parse(mString[i][n++]);
						tItem.m_ClanName = mString[i][n++];
						// Invariant culture makes '.' the decimal point whatever the device
						// locale; the int and long parses use the current culture.
						tItem.m_Exp = float.Parse(mString[i][n++], CultureInfo.InvariantCulture);
						tItem.m_ExpCharTableIndex = int.Parse(mString[i][n++]);
						tItem.m_ExpCharCurGrade = int.Parse(mString[i][n++]);
						tItem.m_AzitBattleAttackPoint = long.Parse(mString[i][n++]);
						tItem.m_LastEnterAzitBattleUniqueIndex = int.Parse(mString[i][n++]);
						tItem.m_AzitBattleEnterCnt = int.Parse(mString[i][n++]);
						tItem.m_ClanJoinDay = mString[i][n++];
						tItem.m_iLastConnectTime = int.Parse(mString[i][n++]);
						// The parsed ints are cast to ObscuredInt before being stored.
						tItem.m_MaxBattleRating = (ObscuredInt)int.Parse(mString[i][n++]);
                        tItem.m_CurBattleRating = (ObscuredInt)int.Parse(mString[i][n++]);
						tItem.m_CurSelectedChar = mString[i][n++];
						tItem.m_strChar4Infos = mString[i][n++];
						tItem.m_CurPrincessCostumIndex = int.Parse(mString[i][n++]);
						tItem.m_CurKimyongsaCostumIndex = int.Parse(mString[i][n++]);
                        tItem.m_iPetIndex = int.Parse(mString[i][n++]);
                        tItem.m_fPetExp = float.Parse(mString[i][n++], CultureInfo.InvariantCulture);
						tItem.m_ArtifactState = mString[i][n++];
						tItem.m_FriendMessage = mString[i][n++];

                        m_SearchedFriendList.Add(tItem);
                    }

                    UpdateWindow();
                }
                break;
        }
        return _Result;
    }

    /// <summary>
    /// The recommended-list request starts before the panel is shown, so slots appear only when the
    /// reply is handled.
    /// </summary>
    public void OpenWindow()
    {
        StartCoroutine(this.REQ_getrecommandfriendlist());
        
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// Hides slots in use and marks them free, keeping them in the pool for GetEmptySlot.
    /// </summary>
    void ClearList()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (m_SlotList[i].m_isUse == true)
            {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first unused pooled slot. If none is free, it clones the prefab under the grid
    /// and adds the clone to the pool.
    /// </summary>
    FriendListSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject tObj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        // Removes any UIPanel copied from the prefab, so the clone is drawn by the enclosing
        // scroll-view panel and not by a panel of its own.
        UIPanel tp = tObj.GetComponent<UIPanel>();
        if (tp)
            GameObject.Destroy(tp);
        FriendListSlot tSlot = tObj.GetComponent<FriendListSlot>();
        // If the clone has no FriendListSlot, this returns null and UpdateWindow skips it.
        if (tSlot != null)
        {
            tSlot.m_isUse = true;
            tSlot.gameObject.SetActive(true);
            m_SlotList.Add(tSlot);
        }
        return tSlot;
    }

    /// <summary>
    /// Rebuilds the visible slots from m_SearchedFriendList. It skips null entries and entries
    /// without character info, and checks friendship again in case it changed after parsing.
    /// </summary>
    public void UpdateWindow()
    {
        ClearList();

        for (int i = 0; i < m_SearchedFriendList.Count; i++)
        {
            FriendData tData = m_SearchedFriendList[i];
            if (tData == null)
                continue;
            if (tData.m_strChar4Infos == null)
                continue;
            
            if (Main.m_FriendManager.isFriend(tData.m_UserID) == true)
                continue;

            FriendListSlot tSlot = GetEmptySlot();
            if (tSlot != null)
            {
                tSlot.gameObject.SetActive(true);
                tSlot.SetData(tData);
            }
        }

        // Asks the grid to re-lay its children and arms the refresh timer for Update.
        m_Grid.repositionNow = true;
        m_UpdateInvenLefeTime = 0.1f;
    }

    /// <summary>
    /// Counts the timer down by frame time. On expiry it runs the refresh once and goes back to
    /// idle.
    /// </summary>
    void Update()
    {
        m_UpdateInvenLefeTime -= Time.deltaTime;

        if (m_UpdateInvenLefeTime < 0.0f)
        {
            m_UpdateInvenLefeTime = 1000000000.0f;

            // The two writes leave alpha at 1 but pass through another value, so the panel
            // registers a change.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            // The vertical scrollbar is moved to 0.01 and back to 0. After the scrollbars and
            // position are recomputed, it is set to 0 again so the list ends at its top. Each step
            // is skipped when there is no vertical scrollbar.
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.0f;

            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.0f;
        }
    }

    /// <summary>
    /// Works like REQ_SearchFriend but sends no name, and waits for the shared server layer in the
    /// same way.
    /// </summary>
    IEnumerator REQ_getrecommandfriendlist()
    {
        while (Main.m_PHPServerLayer.isSending())
            yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "getrecommandfriendlist");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        form.AddField("data", AES256.GetEncryptString(dic));
        
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        { }
    }

    /// <summary>
    /// Parses the same row format into the same list as RES_SearchFriend, so any change to the
    /// field order must be made in both methods.
    /// </summary>
    public string RES_getrecommandfriendlist(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0": Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty); break;
            case "-2":
                {
                    m_SearchedFriendList.Clear();
                    UpdateWindow();
                }
                break;
            case "1":
                {
                    string[] mText;
                    string[][] mString;
                    mText = _text.Split('&');
                    mString = new string[mText.Length][];
                    for (int i = 0; i < mText.Length; i++)
                        mString[i] = mText[i].Split('`');

                    m_SearchedFriendList.Clear();

                    for (int i = 0; i < mString.Length - 1; i++)
                    {
                        if (mString[i][0] == Main.m_UserData.m_UserInfo.m_ID)
                            continue;
                        if (Main.m_FriendManager.isFriend(mString[i][0]) == true)
                            continue;

                        int n = 0;
                        FriendData tItem = new FriendData();
                        tItem.m_UserID = mString[i][n++];
                        tItem.m_UserName = mString[i][n++];
                        tItem.m_ClanLevel = int.Parse(mString[i][n++]);
                        tItem.m_ClanName = mString[i][n++];
                        tItem.m_Exp = float.Parse(mString[i][n++], CultureInfo.InvariantCulture);
                        tItem.m_ExpCharTableIndex = int.Parse(mString[i][n++]);
                        tItem.m_ExpCharCurGrade = int.Parse(mString[i][n++]);
                        tItem.m_AzitBattleAttackPoint = long.Parse(mString[i][n++]);
                        tItem.m_LastEnterAzitBattleUniqueIndex = int.Parse(mString[i][n++]);
                        tItem.m_AzitBattleEnterCnt = int.Parse(mString[i][n++]);
                        tItem.m_ClanJoinDay = mString[i][n++];
                        tItem.m_iLastConnectTime = int.Parse(mString[i][n++]);
                        tItem.m_MaxBattleRating = (ObscuredInt)int.Parse(mString[i][n++]);
                        tItem.m_CurBattleRating = (ObscuredInt)int.Parse(mString[i][n++]);
                        tItem.m_CurSelectedChar = mString[i][n++];
                        tItem.m_strChar4Infos = mString[i][n++];
                        tItem.m_CurPrincessCostumIndex = int.Parse(mString[i][n++]);
                        tItem.m_CurKimyongsaCostumIndex = int.Parse(mString[i][n++]);
                        tItem.m_iPetIndex = int.Parse(mString[i][n++]);
                        tItem.m_fPetExp = float.Parse(mString[i][n++], CultureInfo.InvariantCulture);
                        tItem.m_ArtifactState = mString[i][n++];
                        tItem.m_FriendMessage = mString[i][n++];

                        m_SearchedFriendList.Add(tItem);
                    }

                    UpdateWindow();
                }
                break;
        }
        return _Result;
    }
}
