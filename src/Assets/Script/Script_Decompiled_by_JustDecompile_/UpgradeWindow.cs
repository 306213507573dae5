/*
 * Lists the player and their friends in a recycled scroll list. InitGUI binds widgets and buttons
 * once. OpenWindow starts the friend manager's info request and draws the list as it stands.
 * UpdateWindow puts the player's own entry first, then one row for each friend with character
 * info, and shows the friend count against the server maximum. Update refreshes the scroll view
 * once, 0.1 s after each redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UpgradeWindow : MonoBehaviour
{
	private NGUI_MyPanelManager m_MainPanel;

	/// <summary>
	/// Pool of rows reused through m_isUse and never destroyed here.
	/// </summary>
	private List<FriendListSlot> m_SlotList = new List<FriendListSlot>();

	public bool m_isVisible;

	private UIPanel m_UIScrollViewPanel;

	private UIReuseScrollView m_UIScrollView;

	private UIReuseGrid m_Grid;

	private GameObject m_SlotPrefab;

	private bool m_InitGUI;

	private UILabel m_MaxFriendCntLabel;

	/// <summary>
	/// Seconds until Update's scroll refresh. 1E+09 keeps it from firing, and UpdateWindow arms it
	/// with 0.1.
	/// </summary>
	private float m_UpdateInvenLefeTime = 1E+09f;

	private bool m_CallOnce = true;

	/// <summary>
	/// Time.time of the last accepted refresh press.
	/// </summary>
	private float fLastReflashTime;

	public UpgradeWindow()
	{
	}

	private void ClickFriendListReflash()
	{
		// Presses within two seconds of the last accepted one are ignored.
		if (Time.time - this.fLastReflashTime > 2f)
		{
			this.fLastReflashTime = Time.time;
			base.StartCoroutine("Req_Info");
		}
	}

	private void ClickOtherFriendBtn()
	{
		Main.m_OtherFriendListWindow.OpenWindow();
	}

	private void ClickSearchFriendBtn()
	{
		Main.m_SearchFriendListWindow.OpenWindow();
	}

	private void ClickSendInviteBtn()
	{
		// Passes a fixed invitation text to the platform share helper.
		ShareBunch.GetInstance().ShareText("용사모아던전 https://play.google.com/store/apps/details?id=com.example.dungeonapp&pcampaignid=GPG_shareGame");
	}

	public void CloseWindow()
	{
		this.m_MainPanel.Dismiss();
		this.m_isVisible = false;
	}

	/// <summary>
	/// Hides and frees in-use rows so GetEmptySlot can hand them out again in pool order.
	/// </summary>
	private void ClearList()
	{
		for (int i = 0; i < this.m_SlotList.Count; i++)
		{
			if (this.m_SlotList[i].m_isUse)
			{
				this.m_SlotList[i].m_isUse = false;
				this.m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reuses the first free row, or clones the prefab under the grid and removes its UIPanel.
	/// Returns null if the clone has no FriendListSlot, and callers check for that.
	/// </summary>
	private FriendListSlot GetEmptySlot()
	{
		for (int i = 0; i < this.m_SlotList.Count; i++)
		{
			if (!this.m_SlotList[i].m_isUse)
			{
				this.m_SlotList[i].m_isUse = true;
				this.m_SlotList[i].gameObject.SetActive(true);
				return this.m_SlotList[i];
			}
		}
		GameObject slotObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_SlotPrefab);
		UIPanel component = slotObject.GetComponent<UIPanel>();
		if (component)
		{
			UnityEngine.Object.Destroy(component);
		}
		FriendListSlot friendListSlot = slotObject.GetComponent<FriendListSlot>();
		if (friendListSlot != null)
		{
			friendListSlot.m_isUse = true;
			friendListSlot.gameObject.SetActive(true);
			this.m_SlotList.Add(friendListSlot);
		}
		return friendListSlot;
	}

	/// <summary>
	/// Runs the friend manager's request coroutine on this component.
	/// </summary>
	private IEnumerator Req_Info()
	{
		yield return base.StartCoroutine(Main.m_FriendManager.GetFriendServerInfo());
	}

	/// <summary>
	/// Guarded by m_InitGUI so the buttons are bound once. The scroll view and its panel share the
	/// same ID.
	/// </summary>
	public void InitGUI()
	{
		if (!this.m_InitGUI)
		{
			this.m_InitGUI = true;
			this.m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(2200);
			this.m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(2205);
			this.m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(2205);
			this.m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>(2206);
			this.m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(2299).gameObject;
			this.m_SlotPrefab.SetActive(false);
			NGUI_IDManager.SetButtonEvent(2202, base.gameObject, "ClickSearchFriendBtn");
			NGUI_IDManager.SetButtonEvent(2203, base.gameObject, "ClickOtherFriendBtn");
			NGUI_IDManager.SetButtonEvent(2204, base.gameObject, "CloseWindow");
			NGUI_IDManager.SetButtonEvent(2209, base.gameObject, "ClickSendInviteBtn");
			NGUI_IDManager.SetButtonEvent(2210, base.gameObject, "ClickFriendListReflash");
			this.m_MaxFriendCntLabel = NGUI_IDManager.FindInID<UILabel>(2211);
		}
	}

	public void OpenWindow()
	{
		// The list is drawn from the friend manager's current data at once; the info request
		// completes later.
		base.StartCoroutine("Req_Info");
		this.UpdateWindow();
		this.m_MainPanel.BringIn();
		this.m_isVisible = true;
	}

	public void UpdateWindow()
	{
		this.ClearList();
		// The player's own entry is built from user data so it always takes the first row.
		FriendData friendDatum = new FriendData()
		{
			m_UserID = Main.m_UserData.m_UserInfo.m_ID,
			m_UserName = Main.m_UserData.m_UserInfo.m_NickName,
			m_ClanName = Main.m_UserData.m_UserInfo.m_MyClanName,
			m_strChar4Infos = Main.m_CharacterManager.GetChar4Infos(),
			m_CurBattleRating = Main.m_UserData.m_UserInfo.m_BattleRating,
			m_MaxBattleRating = Main.m_UserData.m_UserInfo.m_MaxBattleRating,
			m_iLastConnectTime = (int)Main.m_ServerTime,
			m_CurSelectedChar = Main.m_UserData.m_CurSelectedCharServerData
		};
		friendDatum.m_FriendMessage = Main.m_UserData.m_UserInfo.m_FriendMessage;
		friendDatum.m_Exp = Main.m_UserData.m_UserInfo.m_Exp;
		friendDatum.m_ExpCharTableIndex = Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex;
		friendDatum.m_ExpCharCurGrade = Main.m_UserData.m_UserInfo.m_CurExpCharCurGrade;
		FriendListSlot emptySlot = this.GetEmptySlot();
		if (emptySlot != null)
		{
			emptySlot.gameObject.SetActive(true);
			emptySlot.SetData(friendDatum);
		}
		for (int i = 0; i < Main.m_FriendManager.m_FriendList.Count; i++)
		{
			FriendData item = Main.m_FriendManager.m_FriendList[i];
			// Friends without m_strChar4Infos get no row, so fewer rows can appear than the count
			// label shows.
			if (item != null && item.m_strChar4Infos != null)
			{
				FriendListSlot friendListSlot = this.GetEmptySlot();
				if (friendListSlot != null)
				{
					friendListSlot.gameObject.SetActive(true);
					friendListSlot.SetData(item);
				}
			}
		}
		this.m_UpdateInvenLefeTime = 0.1f;
		UILabel maxFriendCntLabel = this.m_MaxFriendCntLabel;
		// Shows the full friend list count against the server maximum, for example "12 / 30".
		object[] count = new object[] { Main.m_FriendManager.m_FriendList.Count, Main.m_FriendManager.m_ServerFriendMaxCnt };
		maxFriendCntLabel.text = string.Format("{0} / {1}", count);
	}

	/// <summary>
	/// Fires once per arming. It nudges the panel alpha and scrollbar values and back, updates the
	/// scrollbars, and leaves the vertical scrollbar at 0.
	/// </summary>
	private void Update()
	{
		this.m_UpdateInvenLefeTime -= Time.deltaTime;
		if (this.m_UpdateInvenLefeTime < 0f)
		{
			this.m_UpdateInvenLefeTime = 1E+09f;
			this.m_UIScrollViewPanel.alpha = 0.999f;
			this.m_UIScrollViewPanel.alpha = 1f;
			if (this.m_UIScrollView.verticalScrollBar != null)
			{
				this.m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			if (this.m_UIScrollView.verticalScrollBar != null)
			{
				this.m_UIScrollView.verticalScrollBar.value = 0f;
			}
			this.m_UIScrollView.UpdateScrollbars(true);
			if (this.m_UIScrollView.verticalScrollBar != null)
			{
				this.m_UIScrollView.verticalScrollBar.value = 0f;
			}
		}
	}
}
