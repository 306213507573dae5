/*
 * Shows a potion-use dialog for one material item, sends an encrypted use request through the
 * shared PHP server layer, and tracks five potion buffs by elapsed time. InitGUI must run first:
 * it finds the panels and slots by NGUI id and fills m_BuffList with five entries in a fixed
 * order. SetServerBuffTimeData, RES_UsePotion and Update all reach buffs by their position in that
 * list. Once per second, Update adds the wall-clock time since m_LastCheckTime to each buff and
 * shows the buffs still running in the leading StageBuffSlots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UsePotionWindow : MonoBehaviour
{
	[HideInInspector] public GameObject m_MainPanel;
	[HideInInspector] public bool m_isVisible = false;

	[HideInInspector] public bool m_isVisibleBuffWindow = false;
	[HideInInspector] public GameObject m_BuffWindowPanel;

	MaterialInvenSlot m_MaterialInvenSlot;
	MaterialItemTable m_pMIT;

	List<PotionBuffState> m_BuffList = new List<PotionBuffState>();

    public DateTime m_LastCheckTime;
	StageBuffSlot[] m_StageBuffSlot = new StageBuffSlot[5];
	float m_fUpdateInterval = 1.0f;
	public float m_fUpdateTime = 0;

	public void OpenBuffWindow()
	{
		m_BuffWindowPanel.SetActive(true);
		m_isVisibleBuffWindow = true;
	}
	public void CloseBuffWindow()
	{
		m_BuffWindowPanel.SetActive(false);
		m_isVisibleBuffWindow = false;
	}
	/// <summary>
	/// Assigns the comma-separated values to buffs by position, so the string needs at least as
	/// many fields as m_BuffList or indexing throws. Invariant culture makes "12.5" parse the same
	/// in every locale.
	/// </summary>
	public void SetServerBuffTimeData(string _ServerBuffState)
	{
		string[] strVal = _ServerBuffState.Split(',');

		for (int i = 0; i < m_BuffList.Count; i++)
		{		
			m_BuffList[i].m_BuffTime = double.Parse(strVal[i], System.Globalization.CultureInfo.InvariantCulture);
		}
	}


	public void InitGUI()
	{
		m_MainPanel = (NGUI_IDManager.FindInID<Transform>(10200)).gameObject;
		m_MaterialInvenSlot = NGUI_IDManager.FindInID<MaterialInvenSlot>(10210);

		NGUI_IDManager.SetButtonEvent(10208, this.gameObject, "ClicBtn");
		NGUI_IDManager.SetButtonEvent(10209, this.gameObject, "CloseWindow");

		m_BuffWindowPanel = (NGUI_IDManager.FindInID<Transform>(10230)).gameObject;

		for (int i = 0; i < 5; i++)
		{
			m_StageBuffSlot[i] = NGUI_IDManager.FindInID<StageBuffSlot>(10220 + i);
		}

		// This order fixes each buff's list index, and server replies and SetServerBuffTimeData
		// refer to buffs by that index.
		int[] ItemIndexList = { 105, 106, 107, 122, 123 };

		for (int i = 0; i < 5; i++)
		{
			PotionBuffState state = new PotionBuffState();
			state.m_MITIndex    = ItemIndexList[i];
			state.m_BuffTime    = 0;
			m_BuffList.Add(state);
		}

		
		
	}
	void ClicBtn()
	{
		// Started by name from the button event wired in InitGUI; OpenWindow must already have set
		// m_pMIT.
		StartCoroutine("REQ_UsePotion");
	}
	public void OpenWindow(MaterialItemTable _pMIT)
	{
		m_pMIT = _pMIT;

		Int32 iTotalCnt = (Int32)m_pMIT.m_CurCnt;

		Int32 iSellCnt = iTotalCnt;

		m_MaterialInvenSlot.SetData(m_pMIT, MaterialInvenSlotOpenType.Sell);
		m_isVisible = true;
		m_MainPanel.SetActive(true);


	}
	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.SetActive(false);
	}
	IEnumerator REQ_UsePotion()
	{
		// Polls every 0.1 s until the shared server layer is idle, because it holds a single www
		// request.
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "usepotion");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("MITIndex", m_pMIT.m_iIndex.ToString());

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{

		}
		else
		{
		}
	}
	public string RES_UsePotion(string _Result, string _text)
	{
		switch (_Result)
		{
			case "0":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				}
				break;
			case "1":
				{
					// Records are split on '&' and fields on '`'. The loop below skips the last
					// piece, so "x`3`1&" yields Cnt 3 and BuffIdx 1, and the empty trailing piece
					// is ignored.
					string[] returnValue = _text.Split('&');
					string[][] text2 = new string[returnValue.Length][];
					for (int i = 0; i < returnValue.Length; i++)
					{
						text2[i] = returnValue[i].Split('`');
					}

					for (int i = 0; i < text2.Length - 1; i++)
					{
						int Cnt     = int.Parse(text2[i][1]);
						int BuffIdx = int.Parse(text2[i][2]);

						m_pMIT.m_CurCnt = Cnt;
						// Zeroes the buff's elapsed time; Update adds the time passed on its next
						// tick, so the buff then counts as running from about now.
						m_BuffList[BuffIdx].m_BuffTime = 0;

						//보유수량갱신
						Main.m_MaterialItemManager.UpdateTotalMITCnt();
						Main.m_MaterialInvenWindow.UpdateWindow();
						CloseWindow();
					}
				}

				break;

			case "2":
				{

				}
				break;
		}

		return _Result;
	}

	/// <summary>
	/// True only if a buff with this item index was flagged active by the latest Update pass.
	/// </summary>
	public bool GetPotionState(int _MITIndex)
	{
		for (int i = 0; i < m_BuffList.Count; i++)
		{
			if (m_BuffList[i].m_MITIndex == _MITIndex)
			{
				if (m_BuffList[i].m_isActive)
				{
					return true;
				}
			}
		}

		return false;
	}

	// Update is called once per frame
	void Update()
	{
		// Limits the work to one pass per m_fUpdateInterval (1 s); because m_fUpdateTime starts at
		// 0, the first frame runs at once.
		m_fUpdateTime -= Time.deltaTime;
		if (m_fUpdateTime > 0.0f)
		{
			return;
		}
		m_fUpdateTime = m_fUpdateInterval;
		for (int i = 0; i < 5; i++)
		{			
			m_StageBuffSlot[i].m_Root.SetActive(false);
		}

		//현재시간 - 체크시간이 경과한 시간.
		TimeSpan tempTime = System.DateTime.Now - m_LastCheckTime;
		double fTotalSeconds = tempTime.TotalSeconds;

		
		for (int i = 0; i < m_BuffList.Count; i++)
		{		
			// Uses real clock time, so time during which this component does not update still
			// counts toward the buffs.
			m_BuffList[i].m_BuffTime += tempTime.TotalSeconds;
			m_StageBuffSlot[i].m_Root.SetActive(false);
		}

		// Packs the running buffs into the front slots: if buffs 1 and 3 are running, they show in
		// slots 0 and 1.
		int SlotIndex = 0;
		for (int i = 0; i < 5; i++)
		{
			if (m_BuffList[i].m_BuffTime >= 1800 || (m_BuffList[i].m_BuffTime == 0)) //30분이 지났는지
			{				
				m_BuffList[i].m_isActive = false;
				continue;
			}
			
			MaterialItemTable pMaterial = Main.m_GameTableManager.Find_MIT_Table(m_BuffList[i].m_MITIndex);
			if( pMaterial != null )
			{
				m_StageBuffSlot[SlotIndex].m_Root.SetActive(true);
				m_StageBuffSlot[SlotIndex].SetData( pMaterial, (int)m_BuffList[i].m_BuffTime );
				m_BuffList[i].m_isActive = true;
				++SlotIndex;
			}		
			
		}
		// Saved after the pass, so the next tick adds only the time from this point on.
		m_LastCheckTime = System.DateTime.Now;


	}
}
