/*
 * Shows a simple ranking list fetched from the server, with the same slot pooling and delayed
 * scroll refresh as the infinity dungeon window but without the player's own stats. The first
 * OpenWindow starts the request, and later opens show the cached list. After that, only the
 * refresh button fetches again, at most once per two seconds. The reply rebuilds m_RankingList and
 * calls UpdateWindow, which fills pooled SimpleRankingSlot objects and arms a 0.1 second timer
 * that Update uses to redraw the scroll view. InitGUI must run before the other methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a ranking list; InfinityDungeonWindow fills it too, with its own rank numbering.
/// </summary>
public class SimpleRankingData
{
	public int					m_Ranking;
	public string				m_UserID;
	public string				m_UserNickName;
	public long					m_Point;
}

public class LogbridgeSimpleRankingWindow : MonoBehaviour
{
	/// <summary>
	/// A plain GameObject shown and hidden with SetActive rather than a panel manager.
	/// </summary>
	GameObject					m_MainPanel;
	public bool					m_isVisible = false;

	UIPanel 					m_UIScrollViewPanel;
   	UIScrollView			 	m_UIScrollView;
	UIGrid						m_Grid;
	GameObject					m_SlotPrefab;
	
	bool						m_InitGUI = false;
   	List<SimpleRankingSlot>		m_SlotList = new List<SimpleRankingSlot>();
   	List<SimpleRankingData>		m_RankingList = new List<SimpleRankingData>();

	float						fLastReflashTime = 0;

	/// <summary>
	/// Stays idle at the huge value until UpdateWindow sets it to 0.1 seconds.
	/// </summary>
	float 						m_UpdateInvenLefeTime = 1000000000.0f;
	bool						m_CallOnce = true;

	public void InitGUI()
	{
		if(m_InitGUI)
			return;
		m_InitGUI = true;

		m_MainPanel 		= NGUI_IDManager.FindInID<Transform> (8300).gameObject;

		m_UIScrollView 		= NGUI_IDManager.FindInID<UIScrollView> (8305);//임시번호//RankingList
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel> (8305);
		m_Grid = NGUI_IDManager.FindInID<UIGrid> (8306);//임시번호//RankingListGrid
		m_SlotPrefab 		= NGUI_IDManager.FindInID<Transform> (8399).gameObject;//임시번호//RankingSlot_BaseIcon

		m_SlotPrefab.SetActive (false);

		NGUI_IDManager.SetButtonEvent(8304, this.gameObject, "ClickListReflash");
	}

	void ClickListReflash()
	{
		//갱신시간 2초, 무한스케일 방지
		if(Time.time - fLastReflashTime > 2.0f) 
		{
			fLastReflashTime = Time.time;
			StartCoroutine("Req_Ranking");
		}
	}

	System.Collections.IEnumerator Req_Ranking()
	{
		yield return StartCoroutine("REQ_logbridgeranking");
	}

	public void OpenWindow()
	{
		// Only the first open fetches; m_CallOnce is never set back, so later opens show the
		// cached list until the refresh button is used.
		if(m_CallOnce == true)
		{
			m_CallOnce = false;
			StartCoroutine("Req_Ranking");
		}
		
		UpdateWindow();
		m_MainPanel.SetActive (true);
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}

	void ClearList()
	{
		for(int i=0;i<m_SlotList.Count;i++)
		{
			if(m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	SimpleRankingSlot GetEmptySlot()
	{
		for(int i=0;i<m_SlotList.Count;i++)
		{
			if(!m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive (true);
				return m_SlotList[i];
			}
		}

		// Clones the inactive prefab under the grid when no pooled slot is free; a clone without
		// SimpleRankingSlot is not pooled, and null is returned.
		GameObject Obj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		
		UIPanel Slot = Obj.GetComponent<UIPanel>();
		if(Slot != null)
		{
			UnityEngine.Object.Destroy(Slot);
		}

		SimpleRankingSlot NewSlot = Obj.GetComponent<SimpleRankingSlot> ();
		if (NewSlot != null) 
		{
			NewSlot.m_isUse = true;
			NewSlot.gameObject.SetActive(true);
			m_SlotList.Add (NewSlot);
		}

		return NewSlot;
	}
		
	public void UpdateWindow()
	{
		ClearList();
		
		for(int i=0; i<m_RankingList.Count; i++)
		{
			SimpleRankingData pData = m_RankingList[i];
			if(pData == null)
				continue;

			SimpleRankingSlot Slot = GetEmptySlot();
			if(Slot != null)
			{
				Slot.gameObject.SetActive(true);
				Slot.SetData(pData);
			}	
		}	
		
		m_Grid.repositionNow = true;
		// A shorter delay than the infinity dungeon window's 1 second before Update refreshes the
		// scroll view.
		m_UpdateInvenLefeTime = 0.1f;

	}
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime <0.0f)
		{
			// Fires once: disarms the countdown, nudges the panel alpha, and moves the scrollbar
			// off 0 and back so the scroll view redraws after the grid changed.
			m_UpdateInvenLefeTime = 1000000000.0f;
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			    
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			
			m_UIScrollView.UpdateScrollbars(true);	
			m_UIScrollView.UpdatePosition();

			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}
	
	IEnumerator REQ_logbridgeranking()
	{
		// Waits in 0.1 second steps while another request is in flight on the shared server layer.
		while(Main.m_PHPServerLayer.isSending())//과도하게 보낼수 없게
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "logbridgeranking");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);//봉인없이 사용가능
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);//웹서버와 통신
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{	
		}
	}
	
	public string RES_logbridgeranking(string _Result, string _text)
	{
		switch (_Result) 
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
		case "2":
			break;
		case "1":
			string[] subtext = _text.Split(new char[] {'&'});
			string[][] subtext2 = new string[subtext.Length][];
			for(int nLoop=0; nLoop<subtext.Length; nLoop++)
			{
				subtext2[nLoop] = subtext[nLoop].Split(new char[] {'`'});
			}
			//===============================================================	

			m_RankingList.Clear();
			
			int arrayIndex = 0;
			// Every record is a ranking row numbered from 1, so record 0 is rank 1, unlike the
			// infinity dungeon reply, whose record 0 holds the player's stats; the piece after the
			// last '&' is not read.
			for(int i=0; i<subtext2.Length-1; i++)
			{
				SimpleRankingData pData = new SimpleRankingData();
				arrayIndex = 0;
				
				pData.m_Ranking = (int)(i+1);
				pData.m_UserID = subtext2[i][arrayIndex++];
				pData.m_UserNickName = subtext2[i][arrayIndex++];
				// The point field is parsed as a 32-bit integer and then stored in the long field.
				pData.m_Point = Int32.Parse(subtext2[i][arrayIndex++]);
				
				m_RankingList.Add (pData);
			}

			UpdateWindow();
			
			break;
		}
		return _Result;
	}
}
