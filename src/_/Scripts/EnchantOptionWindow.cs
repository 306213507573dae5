/*
 * Manages a window that rerolls the enchant options of one target character, either by using up
 * other characters or by paying rubies. OpenWindow stores the target and rebuilds three views: the
 * fixed resource slots, a pooled scroll list of eligible characters, and the option text for the
 * target's army type. Adding or removing a resource character refreshes both lists and the button
 * states. The enchant buttons start coroutines that post an encrypted request through the shared
 * server layer. The RES_ handlers apply the returned buffs and currency, refresh other windows,
 * then reopen and close this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class EnchantOptionWindow : MonoBehaviour
{
	/// <summary>
	/// Guards InitGUI so the lookups and button bindings run only once.
	/// </summary>
	bool m_InitGUI = false;
	NGUI_MyPanelManager m_MainPanel;

	[HideInInspector]
	public bool m_isVisible = false;
	
	List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();
	UIPanel m_UIScrollViewPanel;
	UIScrollView m_UIScrollView;
	UIGrid m_Grid;
	GameObject m_SlotPrefab;
	
	/// <summary>
	/// Fixed slots for the chosen resource characters; slot i shows m_ResourceCharList[i], and the
	/// cap in AddResourceChar keeps the list no longer than this array.
	/// </summary>
	InnCharListSlot[] m_ResourceCharsSlot = new InnCharListSlot[(int)CONST.ENCHANT_CHAR_MAX];
	
	BeforeChar m_BeforeCharSlot;
	
	/// <summary>
	/// Characters picked as material, in pick order, which is also the order of the ids sent to the
	/// server.
	/// </summary>
	List<CharInvenData> m_ResourceCharList = new List<CharInvenData>();
	
	UILabel m_EnchantPriceLabel;
	UIButton m_EnchantButton;
	UIButton m_RubyEnchantButton;
	CharInvenData m_TargetCharInvenData;
	float m_fAddExp = 0.0f;
	
	UILabel m_EnchantOptionLabel;
	
	/// <summary>
	/// Countdown in seconds for the deferred scroll-view refresh; the huge value means idle, and
	/// UpdateCharList arms it to 0.1 only while the window is hidden.
	/// </summary>
	float m_UpdateInvenLefeTime = 999999999f;


//-------------------------------------------------------------

	void Start()
	{
	}

//-------------------------------------------------------------

	public void InitGUI()
	{	
		if(m_InitGUI)
			return;

		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_MAIN_PANEL);
		
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.ENCHANT_OPTION_WINDOW_CLOSE_BTN, gameObject, "CloseWindow");
		

		// Resource slots use consecutive ids from the base id, so slot i is base + i and records
		// its own index.
		for(int i = 0; i < m_ResourceCharsSlot.Length; ++i)
		{
			m_ResourceCharsSlot[i] = NGUI_IDManager.FindInID<InnCharListSlot>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_RESOURCE_CHAR_SLOTS + i);
			m_ResourceCharsSlot[i].m_CharSlotIndex = i;
			m_ResourceCharsSlot[i].SetOpenType(InnCharListSlotOpenType.EnchantOptionResources);
		}
		
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_UISCROLLVIEW);
		
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_UISCROLLVIEW);
		
		m_Grid = NGUI_IDManager.FindInID<UIGrid>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_UIGRID);
		
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_CHAR_SLOT_PREFAB).gameObject;
		
		// The prefab is only a template for the clones made in GetEmptySlot, so it is hidden here.
		m_SlotPrefab.SetActive(false);
		
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.ENCHANT_OPTION_WINDOW_SORT_LEVEL_BTN, gameObject, "ClickSortLevel");
		
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.ENCHANT_OPTION_WINDOW_SORT_GRADE_BTN, gameObject, "ClickSortGrade");
		
		m_BeforeCharSlot = NGUI_IDManager.FindInID<BeforeChar>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_BEFORE_CHAR_SLOT);
		
		m_EnchantPriceLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_PRICE_LABEL);
		
		m_EnchantButton = NGUI_IDManager.FindInID<UIButton>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_ENCHANT_BTN);
		
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.ENCHANT_OPTION_WINDOW_ENCHANT_BTN, gameObject, "ClickEnchantBtn");
		
		m_EnchantOptionLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_OPTION_TEXT_LABEL);
		
		
		m_RubyEnchantButton = NGUI_IDManager.FindInID<UIButton>((int)NGUI_ID.ENCHANT_OPTION_WINDOW_RUBY_ENCHANT_BTN);
		
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.ENCHANT_OPTION_WINDOW_RUBY_ENCHANT_BTN, gameObject, "ClickRubyEnchantBtn");
	}

	/// <summary>
	/// Builds one line per in-use BUF row whose army type matches the target's, formatting the
	/// selected-language text with the row's min and max as {0} and {1}. Needs
	/// m_TargetCharInvenData, so it can run only after OpenWindow sets it.
	/// </summary>
	public void UpdateEnchantOptionList()
	{
		string tStr = string.Empty;
		for(int i = 0; i < Main.m_GameTableManager.m_BUF.Length; ++i)
		{
			var pBUF = Main.m_GameTableManager.m_BUF[i];
			
			if(pBUF.m_isUse == 0)
				continue;
	
			if(pBUF.m_ArmyType == m_TargetCharInvenData.pCHT.m_ArmyType)
			{
				tStr += string.Format(pBUF.m_OptionDisplayText[Main.m_UserData.m_SelectedLanguageIndex], pBUF.m_RangeMin, pBUF.m_RangeMax);
				tStr += "\n";
			}
		}		
		m_EnchantOptionLabel.text = tStr;
	}
	
	/// <summary>
	/// Picks beyond ENCHANT_CHAR_MAX are ignored without a message; otherwise the eligible list is
	/// rebuilt so the picked character drops out of it.
	/// </summary>
	public void AddResourceChar(CharInvenData _pCharInvenData)
	{
		if(m_ResourceCharList.Count >= (int)CONST.ENCHANT_CHAR_MAX)
			return;
		
		m_ResourceCharList.Add(_pCharInvenData);
		
		UpdateCharList();

		UpdateResourceCharList();
	}


	/// <summary>
	/// Removing a character that is not in the list changes nothing but still refreshes both views.
	/// </summary>
	public void RemoveResourceChar(CharInvenData _pCharInvenData)
	{
		m_ResourceCharList.Remove(_pCharInvenData);
		
		UpdateCharList();
		
		UpdateResourceCharList();
	}
	
	/// <summary>
	/// Matches by unique index, so a different object for the same character still counts as
	/// picked.
	/// </summary>
	bool isExistResourceList(CharInvenData _pCharInvenData)
	{
		CharInvenData tCharInvenData = m_ResourceCharList.Find(delegate(CharInvenData rdm) {
			return rdm.m_UniqueIndex == _pCharInvenData.m_UniqueIndex;
		});
		
		if(tCharInvenData != null)
			return true;
		
		return false;
	}
	

	
	/// <summary>
	/// Clears every slot first so slots left over from a longer earlier list end up empty, then
	/// fills slot i from entry i.
	/// </summary>
	public void UpdateResourceCharList()
	{
		int askPrice = (int)CONST.INN.ENCHANT_OPTION_RESOURCE_PRICE;
		
		for(int i = 0; i < m_ResourceCharsSlot.Length; ++i)
		{
			m_ResourceCharsSlot[i].SetData(null);
		}
		
		for(int i = 0; i < m_ResourceCharList.Count; ++i)
		{
			CharInvenData tCharInvenData = m_ResourceCharList[i];
			
			m_ResourceCharsSlot[i].SetData(tCharInvenData);
		}		
		
		
		m_EnchantPriceLabel.text = string.Format("{0:N0}", askPrice);
		
		// The gold enchant needs at least one resource and enough gold for the fixed price; for
		// example, zero resources disables it even with plenty of gold. The ruby button depends
		// only on the jewel balance.
		if(m_ResourceCharList.Count <= 0)
			m_EnchantButton.isEnabled = false;
		else if(Main.m_UserData.m_GoldController.isEnoughValue(askPrice))
			m_EnchantButton.isEnabled = true;
		else
			m_EnchantButton.isEnabled = false;
		
		CommonFuctions.ActiveSubBtnState(m_EnchantButton);
		
		if(Main.m_UserData.m_JewelController.isEnoughValue((int)CONST.INN.ENCHANT_OPTION_RUBY_RESOURCE_PRICE))
			m_RubyEnchantButton.isEnabled = true;
		else
			m_RubyEnchantButton.isEnabled = false;
		
		CommonFuctions.ActiveSubBtnState(m_RubyEnchantButton);
	}
	
	void ClickEnchantBtn()
	{
		// Started by method name, so renaming REQ_EnchantOptionChar breaks this call without a
		// compile error.
		StartCoroutine("REQ_EnchantOptionChar");
	}
	
	void ClickRubyEnchantBtn()
	{
		// Rechecks the balance at click time; with enough rubies it only queues a confirmation
		// message and sends nothing itself.
		if(Main.m_UserData.m_JewelController.isEnoughValue((int)CONST.INN.ENCHANT_OPTION_RUBY_RESOURCE_PRICE) == false)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)RESPONSECODE.NO_RUBY));
			return;
		}
		Main.m_MessageBoxManager.Add_Message(GameMessageType.EnchantOptionChar, ErrorList.GetErrorText((int)RESPONSECODE.ENCHANT_OPTION_CHAR_MSG));
	}
	
	public void ClickRubyEnchantBtn2()
	{
		// Sends the ruby request directly, with no balance check or confirmation.
		StartCoroutine("REQ_RubyEnchantOptionChar");
	}
	
	
	void ClickSortLevel()
	{
		
	}
		
	void ClickSortGrade()
	{
		
	}
	
	/// <summary>
	/// The target must be set before the list refresh, since UpdateCharList excludes it by unique
	/// index. When opening from hidden, m_isVisible is still false during that refresh, so the
	/// deferred scroll refresh gets armed.
	/// </summary>
	public void OpenWindow(CharInvenData _pTargetCharInvenData)
	{
		Main.m_INNWindowManager.isChangeCharExistChange();
		m_TargetCharInvenData = _pTargetCharInvenData;
		m_BeforeCharSlot.SetData(m_TargetCharInvenData);
		m_fAddExp = 0.0f;
		m_ResourceCharList.Clear();
		
		UpdateResourceCharList();
		
		UpdateCharList();
		
		UpdateEnchantOptionList();
		m_MainPanel.BringIn();
		m_isVisible = true;
	}
	
	public void CloseWindow()
	{
		// Closes the target slot's own window together with the main panel.
		m_BeforeCharSlot.CloseWindow();
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	/// <summary>
	/// Joins resource ids with commas and no trailing comma: 12, 34 and 56 give "12,34,56", and an
	/// empty list gives an empty string.
	/// </summary>
	public string GetResourceCharUniqueIndexString()
	{
		string retStr = string.Empty;
		
		for(int i = 0; i < m_ResourceCharList.Count; ++i)
		{
			retStr += m_ResourceCharList[i].m_UniqueIndex.ToString();
			
			if(i != m_ResourceCharList.Count - 1)
			{
				retStr += ",";
			}
		}
		return retStr;
	}
	
	IEnumerator REQ_EnchantOptionChar()
	{
		// If another request is in flight, this one is dropped rather than queued, so the click
		// does nothing.
		if(Main.m_PHPServerLayer.isSending() == true)
			yield break;

		WWWForm form = new WWWForm();

		Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "enchantoptionchar");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
		dic.Add("ResourceCharUniqueIndex", GetResourceCharUniqueIndexString());
		dic.Add("ArmyType", m_TargetCharInvenData.pCHT.m_ArmyType.ToString());
		
		// Counted before the request is sent, whatever the server answers.
		Main.m_AchievementListWindow.AddAchievementCnt(25, 1);
		
		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		// Waits for the download to finish before the server layer reads the reply.
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();
		
		var tData = Main.m_PHPServerLayer.ParseDownloadData();
		
		if(tData == "1")
		{
		}	
	}
	
	/// <summary>
	/// "0" shows a message with empty text, "2" does nothing, and other codes fall through; the
	/// code is returned unchanged.
	/// </summary>
	public string RES_EnchantOptionChar(string _Result, string _text)
	{
		switch(_Result)
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "2":
				break;
			case "1":
				// Records are split on '&' and fields on '`'. The loop stops before the last
				// record: "x`7`a`b`900&" splits into two records, and only the first is applied.
				// Field 1 is the character id, fields 2 and 3 fill the index and value arrays, and
				// field 4 goes to gold.
				string[] split = _text.Split('&');
				string[][] Datas = new string[split.Length][];
				for(int i=0; i<split.Length; i++)
				{
					Datas[i] = split[i].Split('`');
				}
				

				for(int i=0; i<Datas.Length -1  ; i++)
				{
					// Drops the used-up characters from the inventory, using the same comma list
					// that was sent.
					Main.m_CharacterManager.RemoveResourceChar(GetResourceCharUniqueIndexString());
					int UniqueIndex = (int)int.Parse(Datas[i][1]);
					
					// Slots the reply does not fill keep -1 indices and 0 values.
					ObscuredInt[] buffindex = {-1,-1,-1,-1};
					ObscuredInt[] buffval = {0,0,0,0};
					Main.m_GameTableManager.DotSplit2(ref buffindex, Datas[i][2]);
					Main.m_GameTableManager.DotSplit2(ref buffval, Datas[i][3]);
					Main.m_CharacterManager.UpdateBuffInvenChar(UniqueIndex, buffindex, buffval);
					long gold = (long)long.Parse(Datas[i][4]);
					Main.m_UserData.m_GoldController.SetValue(gold);
					
	
					
					CharInvenData tCharInvenData = Main.m_CharacterManager.FindInvenChar(UniqueIndex);
					
					if(tCharInvenData != null)
					{
						Main.m_CharCardWindow.OpenWindow(tCharInvenData, true, false);
					}
					
					if(Main.m_INNWindowManager.m_isVisible)
					{
						Main.m_INNWindowManager.UpdateCharList();
						Main.m_INNWindowManager.UpdateCharSlot();
						Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
					}
					
					Main.m_LobbyWindowManager.UpdateCharStateWindow();
					
					// Reopening with the updated character clears the resource list and rebuilds
					// every view before the window is dismissed.
					OpenWindow(tCharInvenData);
					CloseWindow();
				}

				break;
		}
		return _Result;
	}
	
	IEnumerator REQ_RubyEnchantOptionChar()
	{
		// Uses the same drop-if-busy guard as the gold request; this request sends no resource
		// ids.
		if(Main.m_PHPServerLayer.isSending() == true)
			yield break;

		WWWForm form = new WWWForm();

		Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "rubyenchantoptionchar");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
		dic.Add("ArmyType", m_TargetCharInvenData.pCHT.m_ArmyType.ToString());
		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();
		
		var tData = Main.m_PHPServerLayer.ParseDownloadData();
		
		if(tData == "1")
		{
		}
	}
	
	/// <summary>
	/// Uses the same reply format as RES_EnchantOptionChar, except nothing is removed from the
	/// inventory and field 4 goes to the jewel balance.
	/// </summary>
	public string RES_RubyEnchantOptionChar(string _Result, string _text)
	{
		switch(_Result)
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "2":
				break;
			case "1":
				string[] split = _text.Split('&');
				string[][] Datas = new string[split.Length][];
				for(int i=0; i<split.Length; i++)
				{
					Datas[i] = split[i].Split('`');
				}
				

				for(int i=0; i<Datas.Length -1  ; i++)
				{
					int UniqueIndex = (int)int.Parse(Datas[i][1]);
					
					ObscuredInt[] buffindex = {-1,-1,-1,-1};
					ObscuredInt[] buffval = {0,0,0,0};
					Main.m_GameTableManager.DotSplit2(ref buffindex, Datas[i][2]);
					Main.m_GameTableManager.DotSplit2(ref buffval, Datas[i][3]);
					Main.m_CharacterManager.UpdateBuffInvenChar(UniqueIndex, buffindex, buffval);
					long ruby = (long)long.Parse(Datas[i][4]);
					Main.m_UserData.m_JewelController.SetValue(ruby);
	
					
					CharInvenData tCharInvenData = Main.m_CharacterManager.FindInvenChar(UniqueIndex);
					
					if(tCharInvenData != null)
					{
						Main.m_CharCardWindow.OpenWindow(tCharInvenData, true, false);
					}
					
					if(Main.m_INNWindowManager.m_isVisible)
					{
						Main.m_INNWindowManager.UpdateCharList();
						Main.m_INNWindowManager.UpdateCharSlot();
						Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
					}
					
					Main.m_LobbyWindowManager.UpdateCharStateWindow();
					
					OpenWindow(tCharInvenData);
					CloseWindow();
				}

				break;
		}
		return _Result;
	}
	
	

	/// <summary>
	/// Hides used slots without destroying them so GetEmptySlot can reuse them.
	/// </summary>
	void ClearList()
	{
		for(int i = 0 ; 	i < m_SlotList.Count;	++i)
		{
			if(m_SlotList[i].m_isUse == true)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reuses the first unused pooled slot, or else clones the prefab under the grid. The clone's
	/// own UIPanel is destroyed so its widgets fall under the scroll view's panel. If the clone has
	/// no InnCharListSlot, null is returned and the caller skips it.
	/// </summary>
	InnCharListSlot GetEmptySlot()
	{
		for(int i = 0 ; 	i < m_SlotList.Count;	++i)
		{
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				
				return m_SlotList[i];
			}
		}
		
		GameObject acronObject = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		
		UIPanel tUIPanel = acronObject.GetComponent<UIPanel>();
		if(tUIPanel)
			Destroy(tUIPanel);
		
		InnCharListSlot slotScript = acronObject.GetComponent<InnCharListSlot>();
		
		if(slotScript != null)
		{
			slotScript.m_isUse = true;
			slotScript.gameObject.SetActive(true);
			slotScript.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0);
			slotScript.SetOpenType(InnCharListSlotOpenType.EnchantOptionResourcesList);
			m_SlotList.Add(slotScript);
		}
		return slotScript;
		
	}
	
	/// <summary>
	/// Only grade 10 characters are offered as material.
	/// </summary>
	bool isMatchingChar(CharInvenData _pCharInvenData)
	{
		if(_pCharInvenData.m_CurGrade == 10)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds the eligible list from the whole inventory, skipping picked characters, locked ones
	/// (m_isLock of 1 or more), the target, and any that fail isMatchingChar.
	/// </summary>
	public void UpdateCharList()
	{
		ClearList();

		for(int i = 0 ;			i < Main.m_CharacterManager.m_CharInven.Count;			++i)
		{
			var pCharInven = Main.m_CharacterManager.m_CharInven[i];
			
			if(isExistResourceList(pCharInven) == true)
				continue;


			if(pCharInven.m_isLock >= 1)
				continue;
			
			/// if 타겟임이 밝혀지면 스킵
			if(m_TargetCharInvenData.m_UniqueIndex == pCharInven.m_UniqueIndex)
				continue;



			/// if 부대 편성에서 사용중인 캐릭은 스킵
			if(Main.m_CharacterManager.isExistSelectedChar((int)pCharInven.m_UniqueIndex) == true)
				continue;
			
			if(isMatchingChar(pCharInven) == false)
				continue;


			InnCharListSlot slotScript = GetEmptySlot();
			
			if(slotScript != null)
			{
				slotScript.gameObject.SetActive(true);
				slotScript.SetData(pCharInven);
			}
			
		}
		
		// Asks the grid to lay out the rebuilt slots again.
		m_Grid.repositionNow = true;
		
		if(m_isVisible == false)
		{
			m_UpdateInvenLefeTime = 0.1f;
		}
	}
	
	void Update()
	{
		// Runs every frame but acts only once the armed countdown passes zero, then disarms
		// itself.
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0)
		{
			m_UpdateInvenLefeTime = 999999999f;
			
			// Changing the alpha away and back marks the panel as changed so it redraws.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			

			// Setting 0.01 and then 0 makes the value really change; the scrollbar and position
			// updates follow, and the final 0 keeps the list at the top.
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
	
	
}
