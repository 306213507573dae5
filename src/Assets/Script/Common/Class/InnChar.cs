using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One notice record; RES_getcharnotice fills the ID, nickname, rating, creation time, message,
/// like count and server index from the server fields.
/// </summary>
public class CharNoticeData
{
	public int m_ID = 0;
	public string m_UserNickName = string.Empty;
	public int m_BattleRating = 0;
	public long m_CreateTime = 0;
	public long m_RemainTime = 0;
	public string m_Message = string.Empty;
	public int m_likeCnt = 0;
	public int m_CharIndex = 0;

	public bool m_isRecom = false;

	public int m_ServerIndex = 0;

	public CharNoticeData()
	{

	}
}

/// <summary>
/// Holds the notice list, the current subject and the sort order, and drives one request at a time
/// through the shared PHP server object.
/// </summary>
public class CharNoticeWindow : MonoBehaviour 
{
	private GameObject m_MainPanel;
	
	public bool m_isVisible = false;

	private UILabel m_Title;

	private UIPanel m_UIScrollViewPanel;
	private UIReuseScrollView m_UIScrollView;
	private UIReuseGrid m_Grid;	
	private GameObject m_SlotPrefab;

	private UIInput m_NoticeInput;
	
	private bool m_InitGUI = false;

	/// <summary>
	/// Its Count is sent as LineCnt, so a request asks only for records after the ones already
	/// held; emptying it makes the next request start from the first page.
	/// </summary>
	public List<CharNoticeData> m_CharNoticeDataList = new List<CharNoticeData>();
	private List<CharNoticeLine> m_CharNoticeSlotList = new List<CharNoticeLine>();

	private CharInvenData m_pCharInvenData;
	/// <summary>
	/// 0 is set by ClickSortTypeLike and 1 by ClickSortTypeLatest; the value is sent as SortType.
	/// </summary>
	private int m_SortType = 0;

	private InnCharListSlot m_InnCharListSlot;
	private UISprite m_ArmyTypeIcon;
	private UISprite m_StarSprite;
	
	private UILabel m_CharNameLabel;

	/// <summary>
	/// Countdown in seconds read by Update; 1e+09 keeps it from firing, and Clear sets 0.25 so the
	/// scrollbar is touched once, a quarter second later.
	/// </summary>
	private float m_UpdateInvenLefeTime = 1e+09f;

	private float m_ChatUpdateLeftTime = 10.0f;
	private float m_ChatUpdateTime = 10.0f;
	private float m_ChatUpdateTime2 = 0.5f;

	private CharNoticeLine m_RecomCharNoticeLine;

	/// <summary>
	/// 0 uses m_pCharInvenData, 1 uses m_pRNT and 2 uses m_pSWT, both for the CharIndex that is
	/// sent and for the header that UpdateWindow draws.
	/// </summary>
	private int m_NoticeType = 0;

	private SpecialWeaponSlot m_SpecialWeaponSlot;
	private RuneSlot m_RuneSlot;

	private RuneTable m_pRNT;
	private SpecialWeaponTable m_pSWT;

	public CharNoticeWindow()
	{

	}
	
	public void InitGUI()
	{
		// Lookups and button bindings run only once, so a second call neither rebinds events nor
		// adds another onSubmit delegate.
		if(m_InitGUI == true) return ;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(13600).gameObject;
		m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(13601);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(13601);
		m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>(13602);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(13699).gameObject;
		// The slot prefab is only a template, so it is hidden.
		m_SlotPrefab.SetActive(false);
		
		m_NoticeInput = NGUI_IDManager.FindInID<UIInput>(13603);
		NGUI_IDManager.SetButtonEvent(13604, gameObject,"CloseWindow");
		NGUI_IDManager.SetButtonEvent(13620, gameObject,"ClickSortTypeLike");
		NGUI_IDManager.SetButtonEvent(13621, gameObject,"ClickSortTypeLatest");

		EventDelegate.Add(m_NoticeInput.onSubmit, OnSummit);
		
		m_InnCharListSlot = NGUI_IDManager.FindInID<InnCharListSlot>(13611);
		m_ArmyTypeIcon = NGUI_IDManager.FindInID<UISprite>(13614);
		m_StarSprite = NGUI_IDManager.FindInID<UISprite>(13612);
		m_CharNameLabel = NGUI_IDManager.FindInID<UILabel>(13613);
		
		NGUI_IDManager.SetButtonEvent(13616, gameObject,"ClickLoadMoreBtn");

		m_Title = NGUI_IDManager.FindInID<UILabel>(13619);

		m_RuneSlot = NGUI_IDManager.FindInID<RuneSlot>(13617);

		m_SpecialWeaponSlot = NGUI_IDManager.FindInID<SpecialWeaponSlot>(13618);
	}

	public void ClickRecom(CharNoticeLine _CharNoticeLine)
	{
		// Stored so that RES_charnoticerecom can update this line's like count once the reply
		// arrives.
		m_RecomCharNoticeLine = _CharNoticeLine;

		StartCoroutine(REQ_charnoticerecom());
	}

	public void ClickLoadMoreBtn()
	{
		// Nothing is cleared here, so LineCnt carries the current count and the server returns the
		// next page.
		StartCoroutine("REQ_getcharnotice");
	}

	private void ClickSortTypeLike()
	{
		Clear();

		m_SortType = 0;

		StartCoroutine("REQ_getcharnotice");
	}

	void Clear()
	{
		// Emptying the data list makes the next request send LineCnt 0.
		m_CharNoticeDataList.Clear();

		m_Grid.ClearItem(true);
		
		if(m_Grid.m_cellList != null)
		{
			for(int i = 0; i < m_Grid.m_cellList.Length; i++)
			{
				m_Grid.m_cellList[i].gameObject.SetActive(false);
			}
		}
		
		m_UpdateInvenLefeTime = 0.25f;
	}

	private void ClickSortTypeLatest()
	{
		Clear();
		
		m_SortType = 1;
		
		StartCoroutine("REQ_getcharnotice");
	}

	public void OnSummit()
	{
		ClickSendMessageBtn();
	}

	private void ClickSendMessageBtn()
	{
		// Empty input does nothing.
		if(m_NoticeInput.value != string.Empty)
		{
			if(CommonFuctions.isContainBadMent(m_NoticeInput.value))
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(129));
				return ;
			}
			
			// Posting needs at least 500000 exp; below that, error text 20555 is shown and nothing
			// is sent.
			if(Main.m_UserData.m_UserInfo.m_Exp < 500000)
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(20555));
				return ;
			}

			CharNoticeData pCharNoticeData = new CharNoticeData();
			
			pCharNoticeData.m_Message = m_NoticeInput.value;

			// The list is emptied before the post; RES_addcharnotice refills it by calling
			// ClickSortTypeLatest.
			Clear();
			StartCoroutine(REQ_addcharnotice(pCharNoticeData));

			// The input is cleared as soon as the request starts, without waiting for the reply.
			m_NoticeInput.value = string.Empty;
		}
	}

	IEnumerator REQ_addcharnotice(CharNoticeData pCharNoticeData)
	{
		// The server object holds a single www, so each request polls every 0.1 s until the
		// previous one is finished.
		while(Main.m_PHPServer5WinBattle.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("select","addcharnotice");
		
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);

		dic.Add("NoticeType",m_NoticeType.ToString());

		// Picks the CharIndex by subject: the character's table index, or the index returned by
		// the next-enchant lookup for a rune or weapon; any other type sends no CharIndex.
		switch(m_NoticeType)
		{
			case 0:
				dic.Add("CharIndex",m_pCharInvenData.pCHT.m_Index.ToString());
			break;
			case 1:
				dic.Add("CharIndex",Main.m_GameTableManager.Find_NextEnchat_RNT_Table(m_pRNT.RuneEffects, m_pRNT.RuneGrade,0).m_iIndex.ToString());
			break;
			case 2:
				dic.Add("CharIndex",Main.m_GameTableManager.Find_NextEnchat_SWT_Table(m_pSWT.m_iCategory,0).m_iIndex.ToString());
			break;
		}

		dic.Add("UserNickName",Main.m_UserData.m_UserInfo.m_NickName);
		dic.Add("BattleRating",Main.m_UserData.m_UserInfo.m_BattleRating.ToString());
		dic.Add("Message",pCharNoticeData.m_Message);
		dic.Add("ServerIndex",Main.m_UserData.m_SelectedServerIndex.ToString());
		
		// The whole dictionary travels encrypted in the single "data" field.
		form.AddField("data",AES256.GetEncryptString(dic));
		Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url,form);
		// SentPacket and ReceivePacket bracket the yield on the response.
		Main.m_PHPServer5WinBattle.SentPacket();
		yield return Main.m_PHPServer5WinBattle.www;
		Main.m_PHPServer5WinBattle.ReceivePacket();

		if(Main.m_PHPServer5WinBattle.ParseDownloadData() == "1")
		{
		}
	}
	
	public string RES_addcharnotice(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,string.Empty);
		}
			break;
		case "1":
		{
			string[] token = _text.Split('&');
			string[][] tokens = new string[token.Length][];
			for(int j = 0; j < token.Length; j++)
			{
				tokens[j] = token[j].Split('`');
			}
			
			for(int i = 0; i < tokens.Length-1; i++)
			{
			}
			
			// Reloads from the first page in latest order, which also sets m_SortType to 1.
			ClickSortTypeLatest();
		}
			break;
		}

		return _Result;
	}

	IEnumerator REQ_getcharnotice()
	{
		while(Main.m_PHPServer5WinBattle.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("select","getcharnotice");
		
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);

		// For example, with 20 notices loaded this sends "20", and the server continues after
		// them.
		dic.Add("LineCnt",m_CharNoticeDataList.Count.ToString());

		dic.Add("NoticeType",m_NoticeType.ToString());		

		switch(m_NoticeType)
		{
		case 0:
			dic.Add("CharIndex",m_pCharInvenData.pCHT.m_Index.ToString());
			break;
		case 1:
			dic.Add("CharIndex",Main.m_GameTableManager.Find_NextEnchat_RNT_Table(m_pRNT.RuneEffects, m_pRNT.RuneGrade,0).m_iIndex.ToString());
			break;
		case 2:
			dic.Add("CharIndex",Main.m_GameTableManager.Find_NextEnchat_SWT_Table(m_pSWT.m_iCategory,0).m_iIndex.ToString());
			break;
		}

		dic.Add("SortType",m_SortType.ToString());
		
		dic.Add("ServerIndex",Main.m_UserData.m_SelectedServerIndex.ToString());
		
		form.AddField("data",AES256.GetEncryptString(dic));
		Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url,form);
		Main.m_PHPServer5WinBattle.SentPacket();
		yield return Main.m_PHPServer5WinBattle.www;
		Main.m_PHPServer5WinBattle.ReceivePacket();
		
		if(Main.m_PHPServer5WinBattle.ParseDownloadData() == "1")
		{
		}
	}
	
	public string RES_getcharnotice(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,string.Empty);
		}
			break;
		case "1":
		{
			string[] token = _text.Split('&');
			string[][] tokens = new string[token.Length][];
			for(int j = 0; j < token.Length; j++)
			{
				tokens[j] = token[j].Split('`');
			}
			
			// The last split piece is skipped; for "a`b&c`d&" the pieces are "a`b", "c`d" and "",
			// so two records are read.
			for(int i = 0; i < tokens.Length-1; i++)
			{
				int iStrIndex = 0;
				
				CharNoticeData pCharNoticeData = new CharNoticeData();
				// Fields are read in a fixed order: ID, nickname, rating, creation time, message,
				// likes, server index; a non-numeric field makes Parse throw.
				pCharNoticeData.m_ID = int.Parse(tokens[i][iStrIndex++]);
				pCharNoticeData.m_UserNickName = tokens[i][iStrIndex++];
				pCharNoticeData.m_BattleRating = int.Parse(tokens[i][iStrIndex++]);
				pCharNoticeData.m_CreateTime = long.Parse(tokens[i][iStrIndex++]);
				pCharNoticeData.m_Message = tokens[i][iStrIndex++];
				pCharNoticeData.m_likeCnt = int.Parse(tokens[i][iStrIndex++]);
				pCharNoticeData.m_ServerIndex = int.Parse(tokens[i][iStrIndex++]);
				
				CharNoticeData temp = null;
				// A record whose m_ID is already held is dropped, so the older copy keeps its like
				// count.
				temp = m_CharNoticeDataList.Find(rdm=>rdm.m_ID == pCharNoticeData.m_ID);
				
				if(temp == null)
				{
					m_CharNoticeDataList.Add(pCharNoticeData);
				}
			}

			m_ChatUpdateLeftTime = m_ChatUpdateTime;

			// Redraws the header and the whole grid from the merged list.
			UpdateWindow();
		}
			break;
		}
		
		return _Result;
	}

	IEnumerator REQ_charnoticerecom()
	{
		while(Main.m_PHPServer5WinBattle.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("select","charnoticerecom");
		
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		// Uses the line stored by ClickRecom, so ClickRecom must come before this coroutine.
		dic.Add("NoticeID",m_RecomCharNoticeLine.m_pCharNoticeData.m_ID.ToString());

		dic.Add("ServerIndex",Main.m_UserData.m_SelectedServerIndex.ToString());
		// The UserIndex key carries m_RecomCode.
		dic.Add("UserIndex",Main.m_UserData.m_UserInfo.m_RecomCode.ToString());
		
		form.AddField("data",AES256.GetEncryptString(dic));
		Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url,form);
		Main.m_PHPServer5WinBattle.SentPacket();
		yield return Main.m_PHPServer5WinBattle.www;
		Main.m_PHPServer5WinBattle.ReceivePacket();
		
		if(Main.m_PHPServer5WinBattle.ParseDownloadData() == "1")
		{
		}
	}
	
	public string RES_charnoticerecom(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,string.Empty);
		}
			break;
		case "1":
		{
			string[] token = _text.Split('&');
			string[][] tokens = new string[token.Length][];
			for(int j = 0; j < token.Length; j++)
			{
				tokens[j] = token[j].Split('`');
			}
			
			for(int i = 0; i < tokens.Length-1; i++)
			{
				// Field 1 of each record is written as the like count, and the stored line is
				// redrawn for each record.
				m_RecomCharNoticeLine.m_pCharNoticeData.m_likeCnt = int.Parse(tokens[i][1]);
				m_RecomCharNoticeLine.UpdateWindow();
			}
		}
			break;
		}
		
		return _Result;
	}

	public void OpenWindow(CharInvenData pCharInvenData)
	{
		m_pCharInvenData = pCharInvenData;
		m_NoticeType = 0;

		// Clearing before the request makes it fetch from the first page for the new subject.
		Clear();
		StartCoroutine("REQ_getcharnotice");
		
		m_MainPanel.SetActive(true);

		m_isVisible = true;
	}

	public void OpenWindow(RuneTable _pRNT)
	{
		m_pRNT = _pRNT;
		m_NoticeType = 1;

		Clear();
		StartCoroutine("REQ_getcharnotice");

		m_MainPanel.SetActive(true);
		
		m_isVisible = true;
	}

	public void OpenWindow(SpecialWeaponTable _SWT)
	{
		m_pSWT = _SWT;
		m_NoticeType = 2;

		Clear();
		StartCoroutine("REQ_getcharnotice");

		m_MainPanel.SetActive(true);
		
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}

	/// <summary>
	/// Unlike Clear, this keeps m_CharNoticeDataList, passes false to ClearItem and skips cells
	/// whose GameObject is gone.
	/// </summary>
	void ClearList()
	{
		m_Grid.ClearItem(false);
		
		if(m_Grid.m_cellList != null)
		{
			for(int i = 0; i < m_Grid.m_cellList.Length; i++)
			{
				if(m_Grid.m_cellList[i].gameObject != null)
				{
					m_Grid.m_cellList[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void UpdateWindow()
	{
		switch(m_NoticeType)
		{
			case 0:
				UpdateCharInfo();
			break;
			case 1:
				UpdateRuneInfo();
			break;
			case 2:
				UpdateWeaponInfo();
			break;
		}

		ClearList();

		// Each non-null entry becomes a cell whose index is m_Grid.MaxCellData at the time it is
		// added; null entries are skipped.
		for(int i = 0; i < m_CharNoticeDataList.Count; i++)
		{
			CharNoticeData pCharNoticeData = m_CharNoticeDataList[i];
			if(pCharNoticeData == null) continue;

			ItemCellData pItemCellData = new ItemCellData();

			pItemCellData.m_Index = m_Grid.MaxCellData;
			pItemCellData.m_pCharNoticeData = pCharNoticeData;

			m_Grid.AddItem(pItemCellData, false);
		}
		
		// All cells are refreshed in one pass after every AddItem call, each of which passed
		// false.
		m_Grid.UpdateAllCellData();
	}

	void UpdateWeaponInfo()
	{
		m_Title.text = ErrorList.GetErrorText(20414);
		
		m_StarSprite.gameObject.SetActive(false);
		m_InnCharListSlot.gameObject.SetActive(false);

		m_RuneSlot.gameObject.SetActive(false);
		m_SpecialWeaponSlot.gameObject.SetActive(true);

		m_ArmyTypeIcon.gameObject.SetActive(false);

		m_SpecialWeaponSlot.SetData(m_pSWT);
		// The name is taken from m_Name at the selected language index.
		m_CharNameLabel.text = string.Format("{0}",m_pSWT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
	}

	void UpdateRuneInfo()
	{
		m_Title.text = ErrorList.GetErrorText(20415);

		m_StarSprite.gameObject.SetActive(false);
		m_InnCharListSlot.gameObject.SetActive(false);

		m_RuneSlot.gameObject.SetActive(true);
		m_SpecialWeaponSlot.gameObject.SetActive(false);

		m_ArmyTypeIcon.gameObject.SetActive(false);

		m_RuneSlot.SetData(m_pRNT);
		m_CharNameLabel.text = string.Format("{0}",CommonFuctions.GetRuneFullName(m_pRNT));
	}

	void UpdateCharInfo()
	{
		m_Title.text = ErrorList.GetErrorText(20416);
		
		m_StarSprite.gameObject.SetActive(true);
		m_InnCharListSlot.gameObject.SetActive(true);
		
		m_RuneSlot.gameObject.SetActive(false);
		m_SpecialWeaponSlot.gameObject.SetActive(false);
		
		m_ArmyTypeIcon.gameObject.SetActive(true);
		
		m_CharNameLabel.text = string.Format("{0}",m_pCharInvenData.pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex]);
		m_InnCharListSlot.SetData(m_pCharInvenData);

		// The grade is padded to two digits, so grade 3 gives "ui_star03".
		m_StarSprite.spriteName = string.Format("ui_star{0:00}",m_pCharInvenData.m_CurGrade);

		if(m_ArmyTypeIcon != null)
		{
			// Types 0 to 3 each map to a job icon; any other value leaves the previous sprite in
			// place.
			switch(m_pCharInvenData.pCHT.m_ArmyType)
			{
				case 0://knight
				{
					m_ArmyTypeIcon.spriteName = "card_job_knight";
				}
				break;
				case 1://archer
				{
					m_ArmyTypeIcon.spriteName = "card_job_archer";
				}
				break;
				case 2://wizzard
				{
					m_ArmyTypeIcon.spriteName = "card_job_wizard";
				}
				break;
				case 3://healer
				{
					m_ArmyTypeIcon.spriteName = "card_job_healer";
				}
				break;
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// The countdown runs only while the window is shown.
		if(m_isVisible == false) return ;

		m_UpdateInvenLefeTime -= Time.deltaTime;
		
		if(m_UpdateInvenLefeTime < 0)
		{
			// Parked again at 1e+09, so the scrollbar step runs once per Clear.
			m_UpdateInvenLefeTime = 1e+09f;
			
			if(m_UIScrollView.verticalScrollBar != null)
			{
				// Writes the scrollbar's current value back to it.
				m_UIScrollView.verticalScrollBar.value = m_UIScrollView.verticalScrollBar.value;
			}
			
			if(m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = m_UIScrollView.verticalScrollBar.value;
			}
		}
	}
}
