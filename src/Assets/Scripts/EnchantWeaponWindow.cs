/*
 * Runs the popup for enchanting a character's special weapon. InitGUI binds NGUI widgets by
 * numeric ID, and OpenWindow stores the inventory entry and fills the labels from the game tables
 * through UpdateWindow. The enchant button checks the level cap and the player's balances, then
 * starts a coroutine that waits half a second while Update fills a gauge, and then posts an
 * encrypted request through the shared PHP server layer. RES_EnchantWeapon applies a reply: it
 * sets new balances and the weapon index, then reopens both windows to refresh them.
 */
using UnityEngine;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;


public class EnchantWeaponWindow : MonoBehaviour
{
	[HideInInspector]
	public UnityEngine.GameObject m_MainPanel = null;
	[HideInInspector]
	public bool m_isVisible = false;

	SpecialWeaponSlot m_SpecialWeaponSlot = null;

	UISlider m_EnchantGauge = null;

	UILabel m_ValueTypeTextLabel = null;
	UILabel m_Value0Label = null;
	UILabel m_Value1Label = null;

	UILabel m_NeedGoldLabel = null;
	UILabel m_NeedEnchantStoneLabel = null;

	/// <summary>
	/// Costs for the next enchant, cached by UpdateWindow and read by ClickEnchantBtn; they are
	/// only reassigned when a higher enchant exists.
	/// </summary>
	long m_iNeedJewel = 0;
	long m_iNeedEnchantStone = 0;

	CharInvenData m_pCharInvenData = null;

	UILabel m_EnchantPercentLabel = null;

	/// <summary>
	/// Read by Update to drive the gauge; set when a request coroutine starts.
	/// </summary>
	float m_fEnchantStartTime = 0;

	/// <summary>
	/// True from a successful button press until the coroutine has parsed the reply, so repeated
	/// clicks send no second request.
	/// </summary>
	bool m_isReq = false;




	/// <summary>
	/// Must run before OpenWindow, since every widget field stays null until it is bound here.
	/// </summary>
	public void InitGUI()
	{
		this.m_MainPanel = NGUI_IDManager.FindInID<Transform> (12900).gameObject;

		this.m_SpecialWeaponSlot = NGUI_IDManager.FindInID<SpecialWeaponSlot> (12901);

		this.m_EnchantGauge = NGUI_IDManager.FindInID<UISlider> (12902);

		this.m_ValueTypeTextLabel = NGUI_IDManager.FindInID<UILabel> (12910);
		this.m_Value0Label = NGUI_IDManager.FindInID<UILabel> (12911);
		this.m_Value1Label = NGUI_IDManager.FindInID<UILabel> (12912);

		this.m_NeedGoldLabel = NGUI_IDManager.FindInID<UILabel> (12913);
		this.m_NeedEnchantStoneLabel = NGUI_IDManager.FindInID<UILabel> (12914);

		NGUI_IDManager.SetButtonEvent (12915, this.gameObject, "ClickEnchantBtn");


		this.m_EnchantPercentLabel = NGUI_IDManager.FindInID<UILabel> (12916);
	}


	void ClickEnchantBtn()
	{
		if( m_isReq)
			return;
		SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table( (int)m_pCharInvenData.m_SpecialWeaponIndex);
		// The cap of 10 is read from the table row of the weapon currently equipped, not from the
		// displayed labels.
		if( pSWT.m_iEnchant >= 10)
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(20556));
			return;
		}
		// Compares against the costs cached by the last UpdateWindow call.
		if( Main.m_UserData.m_EnchantStoneController.m_iValue < m_iNeedEnchantStone)
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(20557));
			return;
		}
		if( Main.m_UserData.m_JewelController.m_iValue < m_iNeedJewel)		
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(123));
			return;
		}
		m_isReq = true;
		StartCoroutine( "REQ_EnchantWeapon");
	}

	void UpdateWindow()
	{
		SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table((int)m_pCharInvenData.m_SpecialWeaponIndex);		
		// Both lookups target the next level, current enchant + 1; pWEPT is only dereferenced when
		// pNextSWT exists.
		WeaponEnchantPercentTable pWEPT = Main.m_GameTableManager.Find_WEP_Table( 0, pSWT.m_iEnchant+1);
		SpecialWeaponTable pNextSWT = Main.m_GameTableManager.Find_NextEnchat_SWT_Table( pSWT.m_iCategory, pSWT.m_iEnchant+1);

		m_ValueTypeTextLabel.text = string.Format("{0}", pSWT.m_Effect_Exp);

        m_SpecialWeaponSlot.SetData(pSWT);

        m_Value0Label.text = string.Format( "{0:F2}", pSWT.m_WeaponEffectValue);

		// A null next-level row means this category has no higher enchant, so costs and chance
		// show as dashes.
		if( pNextSWT != null)
		{
			m_iNeedEnchantStone = pWEPT.m_iNeedEnchantStone;
			m_iNeedJewel = pWEPT.m_iNeedJewelCnt;
			int iPercent = pWEPT.m_iSuccesspercent;

			m_Value1Label.text = string.Format( "{0:F2}", pNextSWT.m_WeaponEffectValue);
			
			m_EnchantPercentLabel.text = string.Format( ErrorList.GetErrorText(20421), iPercent);
			
			m_NeedGoldLabel.text = string.Format( "{0:N0}", m_iNeedJewel);
			m_NeedEnchantStoneLabel.text = string.Format( "{0:N0}", m_iNeedEnchantStone);
		}
		else
		{
            // Last Weapon			
            m_SpecialWeaponSlot.SetData(pSWT);

            m_Value0Label.text = string.Format( "{0:F2}", pSWT.m_WeaponEffectValue);
			m_Value1Label.text = string.Format( ErrorList.GetErrorText(20422));

			m_EnchantPercentLabel.text = string.Format( "-");
			
			m_NeedGoldLabel.text = string.Format( "-");
			m_NeedEnchantStoneLabel.text = string.Format( "-");
		}		
	}

	public void OpenWindow(CharInvenData _pCharInvenData)
	{
		m_pCharInvenData = _pCharInvenData;
		Main.m_SpecialWeaponSettingWindow.ShowChar(false);

		UpdateWindow();

		this.m_isVisible = true;
		this.m_MainPanel.SetActive(true);
	}

	public void CloseWindow()
	{
		Main.m_SpecialWeaponSettingWindow.ShowChar(true);

		this.m_isVisible = false;
		this.m_MainPanel.SetActive(false);
	}

	void Update()
	{
		if( !m_isVisible)
			return;

		// The gauge reaches 1 after 0.5 s, matching the coroutine's wait; for example, 0.25 s
		// after the start it is 0.5.
		m_EnchantGauge.value = (Time.time - m_fEnchantStartTime) / 0.5f;
	}


	public IEnumerator REQ_EnchantWeapon()
	{
		m_fEnchantStartTime = Time.time;
		yield return new WaitForSeconds( 0.5f);

		// The server layer holds a single shared www field, so this polls every 0.1 s until any
		// earlier request finishes.
		while (Main.m_PHPServerLayer.isSending())
			yield return new WaitForSeconds( 0.1f);

		WWWForm form = new WWWForm();

		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "enchantweapon");
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add( "TargetCharUniqueIndex" ,m_pCharInvenData.m_UniqueIndex.ToString());
		
		// All request parameters travel encrypted inside the one "data" field.
		form.AddField("data", AES256.GetEncryptString( dic));

		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
		// Cleared only after parsing, so the button stays blocked through the whole round trip.
		m_isReq = false;
	}

	public string RES_EnchantWeapon(string _Result, string _text)
	{
		// "1" carries result rows, "0" shows an empty message, and "2" and any other code do
		// nothing.
		switch( _Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "");
			break;

		case "2":
			break;
		case "1":
			// IndexNo`CharUniqueIndex`WeaponIndex`Jewel`EnchantStone`IsSuccess

			string[] rows = _text.Split(new char[] {'&'}); 
			string[][] split = new string[rows.Length][];			
			for (int t = 0; t < rows.Length; t++)
			{
				split[t] = rows[t].Split(new char[] { '`' }); 
			}

			// The last '&' segment is skipped; for example, "a&b&" splits into "a", "b", "", and
			// only "a" and "b" are parsed. Field 0 of each row is not read.
			for (int k = 0; k < split.Length-1; k++)
			{
				int inputCharUniqueIndex = int.Parse( split[k][1]);
				int iNewWeaponIndex = int.Parse( split[k][2]);
				long iJewel = long.Parse( split[k][3]);
				int iEnchantStone = int.Parse( split[k][4]);
				int iIsSuccess = int.Parse( split[k][5]);
				if( iIsSuccess == 1)
				{
					Main.m_CommonRewardWindow.OpenWeaponRewardWindow( "강화성공!!.", iNewWeaponIndex);
					CharInvenData pCharInvenData = Main.m_CharacterManager.FindInvenChar( inputCharUniqueIndex);
					if( pCharInvenData != null)
					{
						pCharInvenData.m_SpecialWeaponIndex = iNewWeaponIndex;
					}
				}
				else
				{
					Main.m_RewardTextManager.AddRewardText("강화실패...");
				}

				// Balances are replaced with the server's totals, not decremented locally.
				Main.m_UserData.m_JewelController.SetValue(iJewel);
				Main.m_UserData.m_EnchantStoneController.SetValue(iEnchantStone);


				// The settings window is reopened first. The enchant window then re-reads the
				// tables for the new weapon index and hides the character again.
				Main.m_SpecialWeaponSettingWindow.OpenWindow( Main.m_SpecialWeaponSettingWindow.m_TargetCharInvenData);

				Main.m_EnchantWeaponWindow.OpenWindow(Main.m_SpecialWeaponSettingWindow.m_TargetCharInvenData);
			}
			break;
		}
		// The result code is returned unchanged.
		return _Result;
	}
}
