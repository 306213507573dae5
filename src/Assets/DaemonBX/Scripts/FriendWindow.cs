/*
 * Shows a ranked score list in a two-tab NGUI panel. InitGUI runs once: it finds the widgets and
 * buttons by numeric ID and selects the first tab. OpenWindow starts a request coroutine and
 * brings the panel in. RES_Score takes a result code and reply text, parses the text into
 * m_ScoreData and calls UpdateWindow to fill up to 16 fixed slots. A separate pool of slots,
 * cloned from a prefab under a grid, lives in m_SlotList; GetEmptySlot hands slots out and
 * ClearList hides them again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScoreWindow : MonoBehaviour
{
	NGUI_MyPanelManager						m_MainPanel;
	bool m_InitGUI = false;
	/// <summary>
	/// m_InitGUI makes repeated calls return at once. UpdateWindow and the tab handlers depend on
	/// the references set here.
	/// </summary>
	public void InitGUI()
	{
		if(m_InitGUI == true)
		{
			return;
		}
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(4800);	
		NGUI_IDManager.SetButtonEvent(4801, this.gameObject, "CloseWindow");	
		
		// Slot IDs run in sequence from 4850, so the 16 slots use 4850 through 4865.
		for (int i = 0; i < m_ScoreSlots.Length; ++i)
		{
			m_ScoreSlots[i] = NGUI_IDManager.FindInID<ScoreSlot>( 4850+i);
		}

		m_TabRootObjs[0] = NGUI_IDManager.FindInID<Transform>(4830).gameObject;
		m_TabRootObjs[1] = NGUI_IDManager.FindInID<Transform>(4831).gameObject;
		m_TabBtnSprites[0] = NGUI_IDManager.FindInID<UISprite>(4821);
		m_TabBtnSprites[1] = NGUI_IDManager.FindInID<UISprite>(4823);

		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(4833);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(4833);
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(4834);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(4839).gameObject;

		NGUI_IDManager.SetButtonEvent(4820, this.gameObject, "ClickAll");
		NGUI_IDManager.SetButtonEvent(4822, this.gameObject, "ClickFaceBook");

		// Starts on the first tab.
		ClickAll();
	}

	ScoreSlot[] 							m_ScoreSlots = new ScoreSlot[16];

	//--------------------------------------------------------
	List<ScoreData> m_ScoreData = new List<ScoreData>();
	/// <summary>
	/// For result "1", the text holds entries separated by '&amp;', and each entry holds user ID,
	/// floor and play time separated by '`'. Every piece except the last becomes an entry. For
	/// example, "a`3`120&amp;b`5`90&amp;" splits into three pieces, the last one empty, and gives
	/// two entries. int.Parse throws on a non-numeric field. The result code is returned unchanged.
	/// </summary>
	public string RES_Score(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "fail");
			break;
		case "2": // 데이터가 없음..
				break;
		case "1":
		{
				string [] parse1 = _text.Split('&');
				string [][]parse2 = new string[parse1.Length][];
				for(int i =  0 ; i < parse1.Length ; ++i)
				{
					parse2[i] = parse1[i].Split('`');
				}

			m_ScoreData.Clear();
				for(int i = 0 ; i < parse2.Length-1 ; ++i)
				{
					ScoreData sd = new ScoreData();
					sd.m_UserID = parse2[i][0];
					sd.m_FloorNum = int.Parse(parse2[i][1]);
					sd.m_PlayTime = int.Parse(parse2[i][2]);
					m_ScoreData.Add(sd);
				}
			UpdateWindow();
			break;
		}
		}
		return _Result;
	}

	List<ScoreSlot>	m_SlotList = new List<ScoreSlot>();
	/// <summary>
	/// Hides each pooled slot and marks it free. The slots stay in m_SlotList for reuse.
	/// </summary>
	void ClearList()
	{
		for(int i = 0 ; i < m_SlotList.Count ; ++i)
		{
			if(m_SlotList[i].m_isUse == true)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	

	/// <summary>
	/// Reuses the first free pooled slot. When none is free, it clones m_SlotPrefab under the grid,
	/// removes the clone's UIPanel component and pools the clone. If the clone has no ScoreSlot, it
	/// returns null and pools nothing.
	/// </summary>
	ScoreSlot GetEmptySlot()
	{
		for(int i = 0 ; i < m_SlotList.Count ; ++i)
		{
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}

		GameObject newslot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		UIPanel temp = newslot.GetComponent<UIPanel>();
		if(temp)
		{
			GameObject.Destroy(temp);
		}
		ScoreSlot sc = newslot.GetComponent<ScoreSlot>();

		if(sc != null)
		{
			sc.m_isUse = true;
			sc.gameObject.SetActive(true);

			m_SlotList.Add(sc);
		}

		return sc;
	}
	UIPanel m_UIScrollViewPanel;
	UIScrollView m_UIScrollView;
	UIGrid m_Grid;
	GameObject  m_SlotPrefab = null;
	GameObject [] m_TabRootObjs = new GameObject[2];
	UISprite[] m_TabBtnSprites = new UISprite[2];
	/// <summary>
	/// The higher depth draws the chosen tab button above the other one, and only the matching tab
	/// root stays active.
	/// </summary>
	void ClickAll()
	{
		m_TabBtnSprites[0].depth = 2;
		m_TabBtnSprites[1].depth = -1;
		m_TabRootObjs[0].SetActive(true);
		m_TabRootObjs[1].SetActive(false);
	}
	
	void ClickFaceBook()
	{
		
		m_TabBtnSprites[0].depth = -1;
		m_TabBtnSprites[1].depth = 2;
		m_TabRootObjs[0].SetActive(false);
		m_TabRootObjs[1].SetActive(true);
	}
	
	bool m_SentScorePacket = false;
	/// <summary>
	/// The flag stays true while both requests run, one after the other, so OpenWindow starts no
	/// second coroutine until they finish.
	/// </summary>
	IEnumerator SendAndReceive_ScorePacket()
	{
		m_SentScorePacket = true;
		
		yield return StartCoroutine(Main.m_PHPServerLayer.REQ_Score());
		yield return StartCoroutine(Main.m_FriendManager.GetFriendServerInfo());
	
		m_SentScorePacket = false;
	}
	public void OpenWindow()
	{
		if(m_SentScorePacket == false)
		{
			StartCoroutine(SendAndReceive_ScorePacket());
		}
		
		// The panel is brought in whether or not a request was started.
		m_MainPanel.BringIn();
	}  

	void Start()
	{
		UpdateWindow();
	}

	/// <summary>
	/// Hides every fixed slot, then shows one slot per entry with a 1-based rank. It stops after 16
	/// entries even if more were parsed.
	/// </summary>
	public void UpdateWindow()
	{
		for(int i = 0 ; i < m_ScoreSlots.Length ; ++i)
		{
			m_ScoreSlots[i].gameObject.SetActive(false);
		}

		for(int i = 0 ; i < m_ScoreData.Count ; ++i)
		{
			if(i >= m_ScoreSlots.Length)
			{
				break;
			}

			ScoreData curdata = m_ScoreData[i];

			m_ScoreSlots[i].m_RankNumLabel.text = string.Format("{0}", (i+1));
			m_ScoreSlots[i].m_UserIDLabel.text = string.Format("{0}", curdata.m_UserID);

			m_ScoreSlots[i].gameObject.SetActive(true);
		}
	}
    public void CloseWindow()
    {
		m_MainPanel.Dismiss();
    }
}
