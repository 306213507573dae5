/*
 * Runs the special weapon disassembly window. The player picks how many copies of one weapon to
 * break down, sees a flat gold cost and the possible enchant-stone range, and sends the request to
 * the server. InitGUI must run first, because it finds every widget and wires the slider and
 * buttons. OpenWindow picks the starting count from the copies owned and configures the slider.
 * ChangeItemCntSlider and UpdateWindow keep the count and labels in step. ClickBtn checks gold
 * before REQ_ExtractWeapon posts. RES_ExtractWeapon writes the server's counts back and reopens
 * the weapon setting window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ExtractWeaponWindow : MonoBehaviour {

	[HideInInspector]
	public GameObject m_MainPanel;
	[HideInInspector]
	public bool m_isVisible = false;

	WeaponExplainSlot m_SpecialWeaponSlot = null;

	UILabel m_ItemExplainLabel = null;

	UILabel m_UseItemCntLabel = null;
	UISlider m_CntSlider = null;
	
	UILabel m_PriceLabel = null;
	UILabel m_ExtractCntLabel = null;

	UILabel m_EnchantBonusCntLabel = null;

	UIButton m_Btn	= null;
	
	[HideInInspector]
	public int m_ServerSellBasePrice = 10;
	
	ObscuredInt m_CurSellCnt = 0;
	
	SpecialWeaponTable m_pSWT = null;
	long m_iNeedGold = 0;
	
	
	int m_iOldMITIndex = -1;
	
	bool m_EnableChangeSliderValue = false;
	
	
	public void InitGUI()
	{
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(13100).gameObject;
		
		m_SpecialWeaponSlot = NGUI_IDManager.FindInID<WeaponExplainSlot>(13101);
		
		m_ItemExplainLabel = NGUI_IDManager.FindInID<UILabel>(13102);
		
		m_UseItemCntLabel = NGUI_IDManager.FindInID<UILabel>(13104);
		m_CntSlider = NGUI_IDManager.FindInID<UISlider>(13105);
		// Because onChange is wired here, changing the slider value in OpenWindow also triggers
		// ChangeItemCntSlider.
		EventDelegate.Add(m_CntSlider.onChange, ChangeItemCntSlider);
		
		m_PriceLabel = NGUI_IDManager.FindInID<UILabel>(13107);
		m_ExtractCntLabel = NGUI_IDManager.FindInID<UILabel>(13110);

		m_Btn = NGUI_IDManager.FindInID<UIButton>(13108);
		
		NGUI_IDManager.SetButtonEvent(13108,gameObject,"ClickBtn");
		NGUI_IDManager.SetButtonEvent(13109,gameObject,"CloseWindow");
		
		// The enchant bonus label is looked up last, but UpdateWindow writes to it on every call,
		// so InitGUI must finish first.
		m_EnchantBonusCntLabel = NGUI_IDManager.FindInID<UILabel>(13111);
	}
	
	void ClickBtn()
	{
		// Compares against the cost from the last UpdateWindow. Error text 125 is shown when the
		// gold is too low.
		if(Main.m_UserData.m_GoldController.m_iValue >= m_iNeedGold)
		{
			StartCoroutine("REQ_ExtractWeapon");
		}
		else
		{
			//경고
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
		}
	}
	
	public void ChangeItemCntSlider()
	{
		// The flag lets the count set in OpenWindow survive the first slider callback. After that,
		// each slider change recomputes the count.
		if(m_EnableChangeSliderValue)
		{
			// Rounds the slider position up to a whole count, with a minimum of 1. For example,
			// with value 0.5 and 4 steps, 2 + 0.999 truncates to 2.
			m_CurSellCnt = (ObscuredInt)(int)(m_CntSlider.value * m_CntSlider.numberOfSteps + 0.999f);
			
			if((int)m_CurSellCnt == 0)
			{
				m_CurSellCnt = (ObscuredInt)1;
			}
		}
		
		UpdateWindow();
		
		m_EnableChangeSliderValue = true;
	}
	
	void UpdateWindow()
	{
		m_UseItemCntLabel.text = string.Format("{0}",m_CurSellCnt);

		// The cost is a flat 10,000 gold per copy. For example, 3 copies cost 30,000.
		m_iNeedGold = 10000 * m_CurSellCnt;
		
		m_PriceLabel.text = string.Format("{0:N0}",m_iNeedGold);
		// The yield shows a range from 1 to 100 stones per copy. For example, 3 copies display
		// "3~300".
		m_ExtractCntLabel.text = string.Format("{0:N0}~{1:N0}", 1* m_CurSellCnt, 100 * m_CurSellCnt);
		// The bonus is the weapon's enchant level squared, independent of the count. For example,
		// enchant 4 shows 16.
		m_EnchantBonusCntLabel.text = string.Format("{0:N0}", m_pSWT.m_iEnchant * m_pSWT.m_iEnchant);
	}
	
	
	public void OpenWindow(SpecialWeaponTable _SWT)
	{
		
		m_pSWT = _SWT;
		m_EnableChangeSliderValue = false;
		
		int iMyInvenItemCnt = m_pSWT.m_CurCnt;
		int iSliderMaxCnt = iMyInvenItemCnt;
		
		m_SpecialWeaponSlot.SetData(m_pSWT.m_iIndex);
		
		
		// The count resets to all owned copies when the window was closed or a different weapon is
		// chosen. Otherwise the earlier count is kept, clamped to what is now owned.
		if(m_isVisible == false || m_pSWT.m_iIndex != m_iOldMITIndex)
		{
			iSliderMaxCnt = iMyInvenItemCnt;
			m_CurSellCnt = iSliderMaxCnt;
			
			m_EnableChangeSliderValue = true;
		}
		
		m_iOldMITIndex = m_pSWT.m_iIndex;
		
		if(iMyInvenItemCnt < iSliderMaxCnt)
		{
			iSliderMaxCnt = iMyInvenItemCnt;
		}
		
		if(m_CurSellCnt > iSliderMaxCnt)
		{
			m_CurSellCnt = iSliderMaxCnt;
			
			m_EnableChangeSliderValue = true;
		}
		
		
		// With zero copies the button is disabled and the slider hidden. The count is set to 0, so
		// the cost and yield show 0.
		if(iSliderMaxCnt == 0)
		{
			m_CurSellCnt = 0;
			
			m_Btn.isEnabled = false;
			
			m_PriceLabel.text = string.Empty;
			
			m_UseItemCntLabel.text = string.Format("0");
			
			m_CntSlider.gameObject.SetActive(false);
		}
		else
		{
			m_Btn.isEnabled = true;
			
			if(iSliderMaxCnt >= 2)
			{
				m_CntSlider.numberOfSteps = iSliderMaxCnt;
				m_CntSlider.gameObject.SetActive(true);
			}
			else
			{
				m_CntSlider.gameObject.SetActive(false);
			}
			
			// Positions the handle at count / max, so a full selection sits at 1.0.
			m_CntSlider.value = 1f/iSliderMaxCnt * m_CurSellCnt;
		}
		
		UpdateWindow();
		CommonFuctions.ActiveSubBtnState(m_Btn);
		
		
		m_isVisible = true;
		m_MainPanel.SetActive(true);
	}
	
	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.SetActive(false);
	}
	
	IEnumerator REQ_ExtractWeapon()
	{
		// Leaves immediately if the server layer is already sending, so at most one request is
		// started here.
		while (Main.m_PHPServerLayer.isSending()) {
			yield break;
		}
		
		WWWForm form = new WWWForm ();
		
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("select","extractweapon");
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("SpecialWeaponIndex",m_pSWT.m_iIndex.ToString());
		// Unlike the rune request, no grade field is sent.
		dic.Add("extractcnt",m_CurSellCnt.ToString());
		
		form.AddField ("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket ();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket ();
		
		Main.m_PHPServerLayer.ParseDownloadData();
	}
	
	//<패킷 분석 함수>
	public string RES_ExtractWeapon(string _Result,string _text)
	{
		switch(_Result)
		{
		case "1":
			
			string[] BuyValues = _text.Split('&');
			
			string[][] SplitUserInfo = new string[BuyValues.Length][];
			for(int i=0;i<BuyValues.Length;i++)
			{
				SplitUserInfo[i] = BuyValues[i].Split('`');
				
			}
			
			// The trailing element produced by a final '&' is excluded from processing.
			for(int i=0;i<SplitUserInfo.Length-1;i++)
			{
				
				int iIndex = int.Parse(SplitUserInfo[i][1]); 
				int iCnt = int.Parse(SplitUserInfo[i][2]);
				long iGold = long.Parse(SplitUserInfo[i][3]);
				
				int iAddMaterialCnt = int.Parse(SplitUserInfo[i][4]);
				int iMaterialCnt = int.Parse(SplitUserInfo[i][5]);
				
				SpecialWeaponTable SWT = Main.m_GameTableManager.Find_SWT_Table(iIndex);
				
				if(SWT != null)
				{
					SWT.m_CurCnt = iCnt;
				}
				
				Main.m_UserData.m_GoldController.SetValue(iGold);

				// Field 5 replaces the enchant stone total outright, rather than adding to it.
				Main.m_UserData.m_EnchantStoneController.SetValue(iMaterialCnt);
				
				string strMessage = string.Format("장비 분해로 [39CAFF]강화석 {0}개[-] 을 얻었습니다.", iAddMaterialCnt);
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessage);
				
				CloseWindow();
				// The setting window is reopened with its own current target data, so it shows the
				// updated counts.
				Main.m_SpecialWeaponSettingWindow.OpenWindow(Main.m_SpecialWeaponSettingWindow.m_TargetCharInvenData);
				
			}
			
			break;
			
		case "2":
			
			break;
			
		case "0":
			//오류
			
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			
			break;
		}
		
		return _Result;
	}
	
}
