/*
 * Drives the window where a character equips or removes a special weapon, using the shared game
 * tables and the server layer held on Main. InitGUI binds the widgets once, and OpenWindow then
 * rebuilds the weapon list and the character's current slot. The click handlers store the chosen
 * table and start a coroutine that posts an encrypted request. The RES_ methods take the server's
 * result code and body, update counts, jewels, gold and the character's weapon index, then reopen
 * the window to redraw it. Update runs a delayed refresh of the scroll view whenever the list is
 * rebuilt while the window is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpecialWeaponSettingWindow : MonoBehaviour
{
	/// <summary>
	/// Guards InitGUI so widget lookups and prefab setup happen only on the first call.
	/// </summary>
	private bool									m_InitGUI					= false;

	private	NGUI_MyPanelManager		m_MainPanel					= null;
	[HideInInspector]
	public  bool									m_isVisible					= false;

	private UIPanel									m_UIScrollViewPanel			= null;
	private	UIReuseScrollView					m_UIScrollView				= null;
	private	UIReuseGrid							m_Grid						= null;
	private	GameObject							m_SlotPrefab				= null;

	private WeaponExplainSlot					m_CurSettingSpecialWeaponSlot = null;
	private BeforeChar							m_TargetCharSlot				= null;

	public	CharInvenData						m_TargetCharInvenData			= null;

	/// <summary>
	/// Remembered between the click and the server reply, because RES_SettingSpecialWeapon
	/// decrements this table's count and shows its name.
	/// </summary>
	private SpecialWeaponTable					m_LastSettingSpecialWeaponTable = null;
	private SpecialWeaponTable					m_LastRemoveSpecialWeaponTable	= null;

	/// <summary>
	/// Pool of instantiated list slots; GetEmptySlot reuses entries whose m_isUse is false before
	/// it creates new ones.
	/// </summary>
	private	List<WeaponExplainSlot>			m_SlotList					= new List<WeaponExplainSlot>();

	public	Sprite[]							WeaponSprites				= null;

	/// <summary>
	/// Tables shown in the list, rebuilt on each UpdateSpecialWeaponList call.
	/// </summary>
	private List<SpecialWeaponTable>			m_SortingSource				= new List<SpecialWeaponTable>();

	/// <summary>
	/// Countdown in seconds for Update's scroll view refresh; the huge value keeps it idle until
	/// UpdateSpecialWeaponList sets it to 0.1.
	/// </summary>
	private float								m_UpdateInvenLefeTime		= 1000000000.0f;

	void Start()
	{

	}

	/// <summary>
	/// Must run before OpenWindow or any RES_ handler, since they use the widgets found here by
	/// numeric ID.
	/// </summary>
	public void InitGUI()
	{
		if (m_InitGUI == true)
			return;

		m_InitGUI = true;

		m_MainPanel					= NGUI_IDManager.FindInID<NGUI_MyPanelManager>(11200);
		NGUI_IDManager.SetButtonEvent(11202, gameObject, "CloseWindow");
		m_UIScrollView				= NGUI_IDManager.FindInID<UIReuseScrollView>(11205);
		m_UIScrollViewPanel			= NGUI_IDManager.FindInID<UIPanel>(11205);
		m_Grid						= NGUI_IDManager.FindInID<UIReuseGrid>(11206);
		m_SlotPrefab				= NGUI_IDManager.FindInID<Transform>(11299).gameObject;
		// Hides the template so only its copies appear in the grid.
		m_SlotPrefab.SetActive(false);
		m_TargetCharSlot			= NGUI_IDManager.FindInID<BeforeChar>(11230);
		m_CurSettingSpecialWeaponSlot	= NGUI_IDManager.FindInID<WeaponExplainSlot>(11231);
		m_CurSettingSpecialWeaponSlot.m_WeaponExplainSlotType = WeaponExplainSlotType.Setting;
	}

	public void ShowChar(bool _isShow)
	{
		m_TargetCharSlot.gameObject.SetActive(_isShow);
	}

	public void ClickSpecialWeaponSettingBtn(SpecialWeaponTable _pSWT)
	{
		// Equipping is only requested when the character has no weapon, which -1 marks.
		if (m_TargetCharInvenData.m_SpecialWeaponIndex == -1)
		{
			m_LastSettingSpecialWeaponTable = _pSWT;
			StartCoroutine("REQ_SettingSpecialWeapon");
		}
	}

	public void ClickSpecialWeaponRemoveBtn(SpecialWeaponTable _pSWT)
	{
		m_LastRemoveSpecialWeaponTable = _pSWT;
		StartCoroutine("REQ_RemoveSpecialWeapon");
	}

	public void OpenWindow(CharInvenData _pTargetCharInvenData)
	{
		m_TargetCharInvenData				= _pTargetCharInvenData;

		// Called while m_isVisible is still false on a first open, so the list rebuild also arms
		// the delayed refresh in Update.
		UpdateSpecialWeaponList();

		UpdateCurSpecialWeaponSettingWindow();

		m_MainPanel.BringIn();
		m_isVisible = true;

		Main.m_EnchantWeaponWindow.CloseWindow();
		Main.m_OptionWindow.ShowTutorialTalk(TutorialType.SPECIALWEAPON, false);
	}

	void UpdateCurSpecialWeaponSettingWindow()
	{
		m_TargetCharSlot.SetData(m_TargetCharInvenData);
		m_CurSettingSpecialWeaponSlot.SetData((int)m_TargetCharInvenData.m_SpecialWeaponIndex);		// 특전무기 현재 장착 상태
	}

	public void CloseWindow()
	{
		Main.m_EnchantWeaponWindow.CloseWindow();
		m_MainPanel.Dismiss();
		m_isVisible							= false;
	}

	IEnumerator REQ_SettingSpecialWeapon()
	{
		// Skips the request entirely if another packet is in flight; the stored table stays set
		// but nothing is sent.
		if (Main.m_PHPServerLayer.isSending() == true)
			yield break;

		//1. 폼생성
		WWWForm form = new WWWForm();

		//2. 폼데이타 입력부분
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "settingspecialweapon");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
		dic.Add("SelectedWeaponIndex", m_LastSettingSpecialWeaponTable.m_iIndex.ToString());
		// All parameters travel as one encrypted string in the single "data" form field.
		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;
		// ParseDownloadData receives the finished download; the RES_ methods take its result code
		// and body.
		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}
	public string RES_SettingSpecialWeapon(string _Result, string _text)
	{
		// "0" shows an empty message, "1" applies the reply, and "2" changes nothing; the code is
		// returned unchanged in every case.
		switch (_Result)
		{
			case "0":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				}
				break;

			case "1":
				{
					string[] lineExam;
					string[][] contentExam;
					lineExam = _text.Split('&');
					contentExam = new string[lineExam.Length][];
					for (int i = 0; i < lineExam.Length; i++)
					{
						contentExam[i] = lineExam[i].Split('`');
					}

					// The last '&' segment is skipped, so a reply like "a`b`5&" splits into two
					// segments and runs once, reading field 2 as weapon index 5.
					for (int i = 0; i < contentExam.Length - 1; i++)
					{
						m_TargetCharInvenData.m_SpecialWeaponIndex = int.Parse(contentExam[i][2]);

						// One copy of the equipped weapon leaves the owned stock.
						m_LastSettingSpecialWeaponTable.m_CurCnt--;

						string strMessageBoxMessage = string.Empty;
						strMessageBoxMessage = string.Format(ErrorList.GetErrorText(256), m_LastSettingSpecialWeaponTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
						Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessageBoxMessage);

						Main.m_INNWindowManager.UpdateCharInfo();

						// Reopening rebuilds the list, so the weapon disappears once its count
						// reaches zero.
						OpenWindow(m_TargetCharInvenData);
					}
				}
				break;
			case "2":
				break;
		}
		return _Result;
	}

	IEnumerator REQ_RemoveSpecialWeapon()
	{
		if (Main.m_PHPServerLayer.isSending() == true)
			yield break;

		//1. 폼생성
		WWWForm form = new WWWForm();

		//2. 폼데이타 입력부분
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "removespecialweapon");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}
	public string RES_RemoveSpecialWeapon(string _Result, string _text)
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
					string[] lineExam;
					string[][] contentExam;
					lineExam = _text.Split('&');
					contentExam = new string[lineExam.Length][];
					for (int i = 0; i < lineExam.Length; i++)
					{
						contentExam[i] = lineExam[i].Split('`');
					}

					for (int i = 0; i < contentExam.Length - 1; i++)
					{
						// Field 1 picks the character by unique index and field 3 picks the table
						// whose count goes back up; neither depends on the stored table.
						int iUniqueIndex = int.Parse(contentExam[i][1]);
						CharInvenData pChar = Main.m_CharacterManager.FindInvenChar(iUniqueIndex);
						pChar.m_SpecialWeaponIndex = -1;

						int remainJewel = int.Parse(contentExam[i][2]);
						int swTableIndex = int.Parse(contentExam[i][3]);

						SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table(swTableIndex);
						if (pSWT != null)
						{
							++pSWT.m_CurCnt;
						}

						// Field 2 is the jewel total after removal, assigned outright rather than
						// subtracted.
						Main.m_UserData.m_JewelController.SetValue(remainJewel);

						string strMessageBoxMessage = string.Empty;
						// The message names m_LastRemoveSpecialWeaponTable, while the count
						// restored above follows the table index sent by the server.
						strMessageBoxMessage = string.Format(ErrorList.GetErrorText(257), m_LastRemoveSpecialWeaponTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
						Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessageBoxMessage);

						Main.m_INNWindowManager.UpdateCharInfo();

						OpenWindow(m_TargetCharInvenData);
					}
				}
				break;
			case "2":
				break;
		}
		return _Result;
	}

	public string RES_SpecialWeaponSlotUnLock(string _Result, string _text)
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
					string[] lineExam;
					string[][] contentExam;
					lineExam = _text.Split('&');
					contentExam = new string[lineExam.Length][];
					for (int i = 0; i < lineExam.Length; i++)
					{
						contentExam[i] = lineExam[i].Split('`');
					}

					for (int i = 0; i < contentExam.Length - 1; i++)
					{
						// Field 3 is the remaining gold total, parsed as long and assigned
						// directly.
						long remainGold = long.Parse(contentExam[i][3]);
						Main.m_UserData.m_GoldController.SetValue(remainGold);

						m_TargetCharInvenData.m_SpecialWeaponIndex = int.Parse(contentExam[i][2]);

						string strMessageBoxMessage = string.Empty;
						strMessageBoxMessage = string.Format(ErrorList.GetErrorText(258));
						Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessageBoxMessage);

						OpenWindow(m_TargetCharInvenData);
					}
				}
				break;
			case "2":
				break;
		}
		return _Result;
	}

	void ClearList()
	{
		// Deactivates every cell left in the grid after clearing its items, so no stale cells stay
		// visible.
		m_Grid.ClearItem(false);

		if (m_Grid.m_cellList != null)
		{
			int count = m_Grid.m_cellList.Length;
			for (int i = 0; i < count; ++i)
			{
				if (m_Grid.m_cellList[i].gameObject != null)
				{
					m_Grid.m_cellList[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Returns a pooled slot marked in use, or a new copy of the prefab added under the grid;
	/// returns null if that copy has no WeaponExplainSlot.
	/// </summary>
	WeaponExplainSlot GetEmptySlot()
	{
		for (int i = 0; i < m_SlotList.Count; ++i)
		{
			if (m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}

		GameObject slot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

		UIPanel uipanel = slot.GetComponent<UIPanel>();
		if (uipanel != null)
		{
			// Removes the UIPanel the prefab copy carries, so the new slot draws as part of the
			// grid's panel.
			Destroy(uipanel);
		}

		WeaponExplainSlot item = slot.GetComponent<WeaponExplainSlot>();
		if (item != null)
		{
			item.m_isUse = true;
			item.gameObject.SetActive(true);
			item.m_WeaponExplainSlotType = WeaponExplainSlotType.SettingList;
			m_SlotList.Add(item);
		}

		return item;
	}

	public void UpdateSpecialWeaponList()
	{
		ClearList();

		m_SortingSource.Clear();
		// Two passes put weapons of the character's army type first; with A(type 1, count 2),
		// B(type 2, count 1) and C(type 1, count 0) for a type 2 character, the order is B, A and
		// C is left out.
		for (int i = 0; i < Main.m_GameTableManager.m_SWT.Length; i++)
		{
			SpecialWeaponTable pSWT	= Main.m_GameTableManager.m_SWT[i];
			if (pSWT.m_ArmyType != m_TargetCharInvenData.pCHT.m_ArmyType)
				continue;

			if (pSWT.m_CurCnt > 0)
				m_SortingSource.Add(pSWT);
		}

		for (int i = 0; i < Main.m_GameTableManager.m_SWT.Length; i++)
		{
			SpecialWeaponTable pSWT = Main.m_GameTableManager.m_SWT[i];
			if (pSWT.m_ArmyType == m_TargetCharInvenData.pCHT.m_ArmyType)
				continue;

			if (pSWT.m_CurCnt > 0)
				m_SortingSource.Add(pSWT);
		}

		for (int i = 0; i < m_SortingSource.Count; ++i)
		{
			SpecialWeaponTable pSWT = m_SortingSource[i];
			ItemCellData pCell = new ItemCellData();
			// Each cell takes the grid's MaxCellData at the moment it is added.
			pCell.m_Index	= m_Grid.MaxCellData;
			pCell.m_WeaponExplainSlotType = WeaponExplainSlotType.SettingList;
			pCell.m_SpecialWeaponTable = pSWT;
			m_Grid.AddItem(pCell, false);
		}

		m_Grid.UpdateAllCellData();

		// A hidden window cannot refresh its layout at once, so the refresh is deferred to Update
		// in 0.1 seconds.
		if (m_isVisible == false)
			m_UpdateInvenLefeTime	= 0.1f;
	}

	void Update()
	{
		// After the refresh fires, the timer goes back to its idle value so it runs once per
		// arming.
		m_UpdateInvenLefeTime	-= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0.0f)
		{
			m_UpdateInvenLefeTime	= 1000000000.0f;
			// Alpha is changed and then restored, so the panel sees a value change.
			m_UIScrollViewPanel.alpha	= 0.999f;
			m_UIScrollViewPanel.alpha	= 1.0f;

			// Moving the scrollbar off zero and back, then updating the scrollbars, leaves the
			// list scrolled to the top.
			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;

			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;

			m_UIScrollView.UpdateScrollbars(true);

			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}

	public void LoadWeaponValueServerData(string _strData)
	{
		if(_strData == string.Empty)
			return;

		// Entry i of the '|'-separated string sets the effect value of table i, parsed with
		// invariant culture so "1.5" reads the same in every locale.
		string[] temp = _strData.Split('|');

		for (int i = 0; i < Main.m_GameTableManager.m_SWT.Length; i++)
		{
			SpecialWeaponTable pSWT = Main.m_GameTableManager.m_SWT[i];
			if(pSWT != null)
			{
				pSWT.m_WeaponEffectValue	= float.Parse(temp[i], System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	public void LoadSpecialWeaponStateString(string _ServerStatString)
	{
		if (_ServerStatString == string.Empty)
			return;

		// Entry i sets the owned count of table i; with four tables, "3,,1" sets table 0 to 3 and
		// table 2 to 1, and leaves tables 1 and 3 unchanged because their entries are empty or
		// missing.
		string[] temp = _ServerStatString.Split(',');

		for (int i = 0; i < Main.m_GameTableManager.m_SWT.Length; i++)
		{
			SpecialWeaponTable pSWT = Main.m_GameTableManager.m_SWT[i];
			if (pSWT != null)
			{
				if (i < temp.Length && temp[i] != string.Empty)
					pSWT.m_CurCnt = int.Parse(temp[i]);
			}
		}
	}
}
