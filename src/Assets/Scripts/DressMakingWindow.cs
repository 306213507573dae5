/*
 * Shows one dress or transformation body at a time from the mix tables for the army type the
 * window was opened with, and lets the player browse, craft or equip it. OpenWindow stores the
 * army type and a default array index, and the Pre/Next buttons move m_CurDisplayArrayIndex.
 * UpdateWindow then re-reads m_pTopItemMIX from that index and chooses between the equip panel and
 * the materials panel, and ShowDress rebuilds the 3D preview. Both click handlers and the server
 * reply read the shared m_pTopItemMIX, so it must be set by OpenWindow before any button is used.
 */
using UnityEngine;
using System.Collections;

using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;


public class DressMakingWindow : MonoBehaviour 
{
	public UnityEngine.GameObject		m_MainPanel = null;	
	public bool m_isVisible = false;

	ArmyType m_OpenArmyType;

	InGUICharSortingController m_InGUICharSortingController = null;

	/// <summary>
	/// Four skill icons, filled in order from the dress's skill list by ShowDress.
	/// </summary>
	private PrincessSkillIconInDressRoom[] m_DressSkillSlot = new PrincessSkillIconInDressRoom[4];

	UILabel m_DressNameLabel = null;

	UIButton m_MakingBtn = null;

	/// <summary>
	/// Eight material slots; UpdateWindow fills slot i from the i-th needed material.
	/// </summary>
	private ItemSlot[] m_ResourcesSlot = new ItemSlot[8];

	MaterialMixTable m_pTopItemMIX = null;

	int m_CurDisplayArrayIndex = 1;
	
	UnityEngine.GameObject m_ResouceRoot;
	UnityEngine.GameObject m_SetDressRoot;

	UILabel m_SetDressExplain = null;

	int m_DefaultArrayIndex = 0;

	UILabel m_SetDressBtnLabel = null;
	UIButton m_SetDressBtn = null;

	public UISprite m_StarSprite = null;

	UnityEngine.GameObject m_AddMPLabelRoot;
	UILabel m_AddMPLabel = null;
	UILabel m_NeedPriceLabel = null;

	UnityEngine.GameObject m_HPLabelRoot;
	UILabel m_HPLabel = null;

	/// <summary>
	/// Caches widgets by their NGUI ID and binds the four buttons to handlers by method name, so
	/// the handler names must not change; this must run before OpenWindow.
	/// </summary>
	public void InitGUI()
	{
		this.m_MainPanel = NGUI_IDManager.FindInID<Transform> (6740).gameObject;

		this.m_DressNameLabel = NGUI_IDManager.FindInID<UILabel> (6741);

		for( int i = 0; i < m_DressSkillSlot.Length; i ++)
			m_DressSkillSlot[i] = NGUI_IDManager.FindInID<PrincessSkillIconInDressRoom> (6742 + i);

		for( int i = 0; i < m_ResourcesSlot.Length; i ++)
			m_ResourcesSlot[i] = NGUI_IDManager.FindInID<ItemSlot> (6750 + i);


		m_AddMPLabel = NGUI_IDManager.FindInID<UILabel> (6746);
		m_AddMPLabelRoot = NGUI_IDManager.FindInID<Transform> (6747).gameObject;

		m_MakingBtn = NGUI_IDManager.FindInID<UIButton> (6759);

		m_NeedPriceLabel = NGUI_IDManager.FindInID<UILabel> (6769);

		m_ResouceRoot = NGUI_IDManager.FindInID<Transform> (6758).gameObject;
		m_SetDressRoot = NGUI_IDManager.FindInID<Transform> (6765).gameObject;
		
		m_SetDressExplain = NGUI_IDManager.FindInID<UILabel> (6764);

		m_InGUICharSortingController = NGUI_IDManager.FindInID<InGUICharSortingController> (6760);
	
		NGUI_IDManager.SetButtonEvent(6761, this.gameObject, "ClickPreDress");
		NGUI_IDManager.SetButtonEvent(6762, this.gameObject, "ClickNextDress");
		NGUI_IDManager.SetButtonEvent(6759, this.gameObject, "ClickMakeDress");

		NGUI_IDManager.SetButtonEvent(6763, this.gameObject, "ClickSetDress");

		m_SetDressBtnLabel = NGUI_IDManager.FindInID<UILabel> (6766);
		m_SetDressBtn = NGUI_IDManager.FindInID<UIButton> (6763);


		m_StarSprite = NGUI_IDManager.FindInID<UISprite> (6768);

		m_HPLabelRoot = NGUI_IDManager.FindInID<Transform> (6777).gameObject;
		m_HPLabel = NGUI_IDManager.FindInID<UILabel> (6778);
	}

	/// <summary>
	/// Only the gold cost is checked here; material counts were already checked when UpdateWindow
	/// enabled the button.
	/// </summary>
	void ClickMakeDress()
	{
		if( !Main.m_UserData.m_GoldController.isEnoughValue( m_pTopItemMIX.m_NeedGold))
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 125));
			return;
		}		

		StartCoroutine( Main.m_EquipWindow.REQ_MakingItem( m_pTopItemMIX, 1)); // 1 은 단일제작..		
	}

	void ClickSetDress()
	{
		StartCoroutine( REQ_changeprincesscostum( m_pTopItemMIX.m_iIndex));
	}

	/// <summary>
	/// Clears the previous preview model, fills the name, description and skill labels, then loads
	/// the model prefab named by the table and parents it under the sorting controller with
	/// identity local position, rotation and scale.
	/// </summary>
	void ShowDress( MaterialMixTable _pMixDress, bool _isShow)
	{
		NGUI_IDManager.ClearSubObj( m_InGUICharSortingController.gameObject);

		if( m_OpenArmyType == ArmyType.Princess)
		{
			m_DressNameLabel.text = string.Format("{0}", _pMixDress.m_ItemName[ Main.m_UserData.m_SelectedLanguageIndex]);			
		}
		if( m_OpenArmyType == ArmyType.Kimyongsa)
		{
			m_DressNameLabel.text = string.Format("Lv.{0} {1}", (int)_pMixDress.m_BuffInfo[0].m_EffectValue, _pMixDress.m_ItemName[ Main.m_UserData.m_SelectedLanguageIndex]);			
		}

		m_SetDressExplain.text = string.Format("{0}", _pMixDress.m_ItemExplain[ Main.m_UserData.m_SelectedLanguageIndex]);

		// A slot is hidden when the dress has fewer than four skills or the entry is -1; for
		// example the list {3, -1} shows slot 0 only.
		for( int i = 0; i < m_DressSkillSlot.Length; i ++)
		{
			if( i >= _pMixDress.m_PrincessSkillList.Length)
			{
				m_DressSkillSlot[i].gameObject.SetActive( false);
				continue;
			}
			if( _pMixDress.m_PrincessSkillList[i] == -1)
			{
				m_DressSkillSlot[i].gameObject.SetActive( false);
				continue;
			}
			PrincessSkillTable pPST = Main.m_GameTableManager.Find_PST_Table( _pMixDress.m_PrincessSkillList[i]);
			if( pPST != null)
			{
				m_DressSkillSlot[i].SetData( pPST);
			}
			m_DressSkillSlot[i].gameObject.SetActive( true);
		}

		if( _pMixDress.m_iResultType == 5) // 엑티브 변신체
		{
			m_AddMPLabelRoot.SetActive( true);
			m_HPLabelRoot.SetActive( false);
			m_InGUICharSortingController.transform.localPosition = new Vector3( -443, -209, 0);

			m_AddMPLabel.text = string.Format( "MP [22ff22]+{0}", _pMixDress.m_BuffInfo[0].m_EffectValue);
		}

		if( _pMixDress.m_iResultType == 6) // 터렛 변신체
		{
			
			m_AddMPLabelRoot.SetActive( false);
			m_HPLabelRoot.SetActive( true);
			m_InGUICharSortingController.transform.localPosition = new Vector3( -475, -95, 0);

			// The first buff value is used as a level; HP is that level's next-level exp times 60,
			// so 500 shows "HP 30,000".
			CharLevelTable pLVT = Main.m_GameTableManager.Find_LVT_Table( (int)_pMixDress.m_BuffInfo[0].m_EffectValue);
			if( pLVT != null)
			{
				long iBaseHP = (int)pLVT.m_iNextLevelNeedExp * 10 * 6;
				m_HPLabel.text = string.Format( "HP [22ff22]{0:N0}", iBaseHP);
			}
		}

		GameObject OriginalObj = null;
		OriginalObj = (GameObject)Instantiate(Resources.Load(_pMixDress.m_ItemImageFileName));

		Animator animator = OriginalObj.GetComponentInChildren<Animator>();
		if (animator != null)
			animator.applyRootMotion = false;

		// Moves the whole model hierarchy onto the NGUI layer so the UI camera renders it.
		NGUITools.SetChildLayer( OriginalObj.transform, LayerMask.NameToLayer("NGUI"));

		if ( OriginalObj != null)
		{
			Transform pObjTransform = OriginalObj.transform;
			pObjTransform.parent = m_InGUICharSortingController.gameObject.transform;
			pObjTransform.localPosition = Vector3.zero;
			pObjTransform.localRotation = Quaternion.identity;
			pObjTransform.localScale = Vector3.one;
			pObjTransform.gameObject.layer = m_InGUICharSortingController.gameObject.layer;
		}


		// Init runs after the model is parented so it sees the new child; the hide material is
		// used when _isShow is false.
		m_InGUICharSortingController.Init();
		
		if( _isShow)
		{
			m_InGUICharSortingController.ResetMaterial();
		}
		else
		{
			m_InGUICharSortingController.ChangeMaterial( Main.m_BattleManager.m_HideMaterial);
		}
	}

	void EmptyAllResourceSlot()
	{
		for( int i = 0; i < m_ResourcesSlot.Length; i ++)
		{
			m_ResourcesSlot[i].SetData( null, ItemSlotOpenType.MakingPopUp, -1);
		}
	}


	/// <summary>
	/// Returns how many copies the current materials allow: the minimum of owned count divided by
	/// needed count. For example, 7 owned of 3 needed gives 2 and 10 owned of 2 needed gives 5, so
	/// the result is 2. If no material is found in the table, 99999 is returned.
	/// </summary>
	public int CalculateMakingCnt()
	{
		int iMakeCnt = 99999;

		for( int i = 0; i < m_pTopItemMIX.m_NeedItemsIndex.Length; i ++)
		{
			MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table( m_pTopItemMIX.m_NeedItemsIndex[i]);

			if( pMIT != null)
			{
				int iMaxCnt = pMIT.m_CurCnt / m_pTopItemMIX.m_NeedItemsCnt[i];

				if( iMakeCnt > iMaxCnt)
					iMakeCnt = iMaxCnt;			
			}
		}

		if( m_pTopItemMIX.m_iResultType == 4 && iMakeCnt >= 1) // 터렛스킨
			return 1;

		return iMakeCnt;
	}

	/// <summary>
	/// The default array index comes from the part-max table lookup and is the boundary
	/// UpdateWindow uses between equippable entries and craftable ones; it stays 0 when no table
	/// entry is found.
	/// </summary>
	public void OpenWindow( ArmyType _OpenArmyType)
	{
		m_OpenArmyType = _OpenArmyType;

		m_DefaultArrayIndex = 0;
		m_CurDisplayArrayIndex = 0;

		if( m_OpenArmyType == ArmyType.Princess)
			m_pTopItemMIX = Main.m_GameTableManager.Find_PartMaxMIX_Table( true, 0, ArmyType.Princess, 40);

		if( m_OpenArmyType == ArmyType.Kimyongsa)
			m_pTopItemMIX = Main.m_GameTableManager.Find_PartMaxMIX_Table( true, 0, ArmyType.Kimyongsa, 50);

		if( m_pTopItemMIX != null)
		{
			m_DefaultArrayIndex = m_pTopItemMIX.m_ArrayIndex;
			m_CurDisplayArrayIndex = m_DefaultArrayIndex;
		}

		UpdateWindow();
		
		this.m_isVisible = true;
		this.m_MainPanel.SetActive(true);
	}

	/// <summary>
	/// Clamps to the highest array index for the current army type so repeated clicks stay on the
	/// last entry.
	/// </summary>
	void ClickNextDress()
	{
		m_CurDisplayArrayIndex ++;

		int iMostHightArrayIndex = 0;
		if( m_OpenArmyType == ArmyType.Princess)
		{
			iMostHightArrayIndex = Main.m_GameTableManager.Find_MIX_MaxDressArrayIndex();
		}
		if( m_OpenArmyType == ArmyType.Kimyongsa)
		{
			iMostHightArrayIndex = Main.m_GameTableManager.Find_MIX_MaxKimyongsaArrayIndex();
		}
		
		if( m_CurDisplayArrayIndex >= iMostHightArrayIndex)
			m_CurDisplayArrayIndex = iMostHightArrayIndex;

		UpdateWindow();
	}

	void ClickPreDress()
	{
		m_CurDisplayArrayIndex --;
		
		if( m_CurDisplayArrayIndex < 0)
			m_CurDisplayArrayIndex = 0;

		UpdateWindow();
	}

	/// <summary>
	/// Rebuilds the whole window for m_CurDisplayArrayIndex; the click handlers, OpenWindow and the
	/// server reply all end here.
	/// </summary>
	void UpdateWindow()
	{		
		int iForStarConstData = 80;
		if( m_OpenArmyType == ArmyType.Princess)
		{
			m_pTopItemMIX = Main.m_GameTableManager.Find_NextOrPreMIX_Table( ArmyType.Princess, 40, m_CurDisplayArrayIndex);
			iForStarConstData = 80; // 공주드레스 별1개를 표시하기 위해서는 80이란 수치가 필요
		}
		if( m_OpenArmyType == ArmyType.Kimyongsa)
		{
			m_pTopItemMIX = Main.m_GameTableManager.Find_NextOrPreMIX_Table( ArmyType.Kimyongsa, 50, m_CurDisplayArrayIndex);
			iForStarConstData = 188; // 용병변신체 별1개를 표시하기 위해서는 188이란 수치가 필요
		}

		// For a princess dress, index 84 gives (84-80)/2+1 = 3 and sprite "ui_star03".
		int iStarCnt = (m_pTopItemMIX.m_iIndex - iForStarConstData) / 2 + 1;
		m_StarSprite.spriteName = string.Format("ui_star{0:00}", iStarCnt);


		bool isPrincessDress = false;

		if( m_OpenArmyType == ArmyType.Princess)
		{
			if( m_pTopItemMIX.m_iIndex == Main.m_CharacterManager.m_CurPrincessCostumIndex)
			{
				m_SetDressBtn.isEnabled = false;
				m_SetDressBtnLabel.text =  ErrorList.GetErrorText(20423);
			}
			else
			{
				m_SetDressBtn.isEnabled = true;
				m_SetDressBtnLabel.text =  ErrorList.GetErrorText(20424);
			}
		}

		if( m_OpenArmyType == ArmyType.Kimyongsa)
			m_SetDressBtn.gameObject.SetActive( false);
		else
			m_SetDressBtn.gameObject.SetActive( true);

		// Entries at or below the default index show the equip panel and a normal preview, while
		// higher entries show materials and the hidden-material preview.
		if( m_pTopItemMIX.m_ArrayIndex <= m_DefaultArrayIndex)
		{
			m_SetDressRoot.SetActive( true);
			m_ResouceRoot.SetActive( false);
			isPrincessDress = true;

			CommonFuctions.ActiveSubBtnState( m_SetDressBtn);
		}
		else
		{
			EmptyAllResourceSlot();
			for( int i = 0; i < m_pTopItemMIX.m_NeedItemsIndex.Length; i ++)
			{
				MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table( m_pTopItemMIX.m_NeedItemsIndex[i]);
				if( pMIT != null)
				{					
					m_ResourcesSlot[i].SetData( pMIT, ItemSlotOpenType.MakingPopUp, m_pTopItemMIX.m_NeedItemsCnt[i]);
				}
			}

			m_NeedPriceLabel.text = string.Format("{0:N0}", m_pTopItemMIX.m_NeedGold);

			int iMakeCnt = CalculateMakingCnt();

			// Crafting is allowed only for the entry right after the default, and only with at
			// least one craftable copy. With default 3, entry 4 with materials is enabled, entry 5
			// is hidden, and entry 4 without materials is shown disabled.
			if( m_CurDisplayArrayIndex == (m_DefaultArrayIndex+1) && iMakeCnt >= 1)
			{
				m_MakingBtn.isEnabled = true;
				m_MakingBtn.gameObject.SetActive( true);
			}
			else
			{
				if( m_CurDisplayArrayIndex > (m_DefaultArrayIndex+1)) // 보기전용으로 띄어져 있을때는
					m_MakingBtn.gameObject.SetActive( false);
				else if( iMakeCnt == 0) // 재료가 안갯을때도 버튼은 보이도록 처리
					m_MakingBtn.gameObject.SetActive( true);

				m_MakingBtn.isEnabled = false;
			}
			CommonFuctions.ActiveSubBtnState( m_MakingBtn);

			m_SetDressRoot.SetActive( false);
			m_ResouceRoot.SetActive( true);
		}

		ShowDress( m_pTopItemMIX, isPrincessDress);
	}

	/// <summary>
	/// Removes the preview model and stops the controller before hiding the panel.
	/// </summary>
	public void CloseWindow()
	{
		NGUI_IDManager.ClearSubObj( m_InGUICharSortingController.gameObject);
		m_InGUICharSortingController.Stop();
		
		this.m_isVisible = false;
		this.m_MainPanel.SetActive(false);
	}

	/// <summary>
	/// Polls every 0.1 seconds until the shared server layer is idle, because it holds a single www
	/// request. Then it posts the encrypted request and hands the downloaded reply to
	/// ParseDownloadData.
	/// </summary>
	IEnumerator REQ_changeprincesscostum( int _PrincessCostumIndex)
	{
		while (Main.m_PHPServerLayer.isSending())
			yield return new WaitForSeconds( 0.1f);

		WWWForm form = new WWWForm();

		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "changeprincesscostum");
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add( "PrincessCostumIndex", _PrincessCostumIndex.ToString());
		
		form.AddField("data", AES256.GetEncryptString( dic));

		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Handles the reply codes: "0" shows an empty message, "2" does nothing, and "1" applies the
	/// new costume index.
	/// </summary>
	public string RES_changeprincesscostum(string _Result, string _text)
	{		
		switch( _Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "");
			break;
		case "2":
			break;
		case "1":
			//IndexNo`PrincessCostumIndex
			string[] rows = _text.Split(new char[] {'&'}); 
			string[][] split = new string[rows.Length][];			
			for (int t = 0; t < rows.Length; t++)
			{
				split[t] = rows[t].Split(new char[] { '`' }); 
			}

			for (int k = 0; k < split.Length-1; k++)
			{
				Main.m_CharacterManager.m_CurPrincessCostumIndex = int.Parse(split[k][1]);
			}

			// Refreshes this window so the equip button now shows as disabled for the dress just
			// equipped, and also refreshes the lobby's princess display.
			UpdateWindow();
			Main.m_LobbyWindowManager.UpdatePrincessDress();

			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(180));
			break;
		}
		return _Result;
	}
}
