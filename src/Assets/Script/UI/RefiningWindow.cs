/*
 * Lets the player choose how many of one material to refine, priced at m_ServerRefinePrice times
 * the material's grade per unit. The count is capped by stock and by gold. InitGUI binds the
 * labels, slider and buttons, and OpenWindow works out the limits and the slider state for the
 * given material. The refine button starts REQ_Refining, which waits for any earlier send and then
 * posts an encrypted form. RES_Refining applies a successful reply: it lowers stock, adds the
 * returned material counts, sets ruby and gold, shows the result window and reopens this window so
 * the limits are recomputed. m_CurRefineCnt and m_pMIT are the state these steps share.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class RefiningWindow : MonoBehaviour
{
	// 메인 패널
	[HideInInspector] public GameObject m_MainPanel;
	[HideInInspector] public bool 		m_isVisible = false;

	UILabel 	m_KryptonItemCntLabel;
	UILabel 	m_KryptonItemExplainLabel;
	UILabel 	m_UseKryptonItemCntLabel;
	UISlider 	m_KryptonCntSlider;
	UILabel 	m_RefinePriceLabel;

	UIButton	m_RefineBtn;

	// 현재 사용 중인 크립토 나이트 개수
	long 				m_CurRefineCnt;
	MaterialItemTable 	m_pMIT;

	/// <summary>
	/// Per-unit price before it is multiplied by grade. Both the price label and the gold cap use
	/// it.
	/// </summary>
	[HideInInspector] public int m_ServerRefinePrice = 1000;

	//값이 변경 되었는지 체크 (ChangeSliderValue 여부)
	bool m_EnableChangeSliderValue = false;

	MaterialInvenSlot m_MITSlot;
	UILabel 	m_ItemExplainLabel;
	
	// NGUI 초기화
	// ---------------------------------------------------------------------------
	public void InitGUI()
	{
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(3500).gameObject;

		m_KryptonItemCntLabel = NGUI_IDManager.FindInID<UILabel>(3501);
		m_KryptonItemExplainLabel = NGUI_IDManager.FindInID<UILabel>(3502);
		m_UseKryptonItemCntLabel = NGUI_IDManager.FindInID<UILabel>(3504);
		m_KryptonCntSlider = NGUI_IDManager.FindInID<UISlider>(3505);
		m_RefinePriceLabel = NGUI_IDManager.FindInID<UILabel>(3507);

		m_RefineBtn = NGUI_IDManager.FindInID<UIButton>(3508);

		EventDelegate.Add(m_KryptonCntSlider.onChange, ChangeRefineItemCntSlider);

		NGUI_IDManager.SetButtonEvent(3508, this.gameObject, "ClickRefineBtn");
		NGUI_IDManager.SetButtonEvent(3509, this.gameObject, "CloseWindow");

		m_MITSlot = NGUI_IDManager.FindInID<MaterialInvenSlot>(3510);
		m_ItemExplainLabel = NGUI_IDManager.FindInID<UILabel>(3511);
	}
	
	// -------------------------------------------------------------------------------	
	void ClickRefineBtn()
	{
		Main.m_SellMaterialWindow.CloseWindow();
		StartCoroutine("REQ_Refining");
	}
	
	// -------------------------------------------------------------------------------	
	public void ChangeRefineItemCntSlider()
	{
		if(m_EnableChangeSliderValue == true)
		{
			// Maps the slider to a count by multiplying by the steps and rounding up, with a
			// minimum of 1. With 5 steps, a value of 0.25 gives 1.25 + 0.999, which is 2, and 0
			// gives 1. Price example: count 3, price 1000, grade 2 shows "6,000".
			m_CurRefineCnt = (int)((m_KryptonCntSlider.value * m_KryptonCntSlider.numberOfSteps) + 0.999f);
			if(m_CurRefineCnt == 0)
				m_CurRefineCnt = 1;
		}
		m_UseKryptonItemCntLabel.text = String.Format("{0}", m_CurRefineCnt);
		m_RefinePriceLabel.text = String.Format("{0:N0}", (m_CurRefineCnt * (m_ServerRefinePrice * m_pMIT.m_Grade)));

		m_EnableChangeSliderValue = true;
	}

	// --------------------------------------------------------------------	
	void UpdateWindow()
	{

	}
	
	// -------------------------------------------------------------------------------		
	public void OpenWindow(MaterialItemTable _pMIT)
	{
		m_pMIT = _pMIT;
		
		// 슬롯 업데이트 ---------------------------------
		m_MITSlot.SetData(_pMIT, MaterialInvenSlotOpenType.Inven);

		// 창이 닫혀 있다가 열릴 때만 최대 개수로 초기화
		m_EnableChangeSliderValue = false;
		int _My_NightmareCnt = (int)_pMIT.m_CurCnt;

		long _RealMaxCount = _My_NightmareCnt;
		
		// Only an open from the hidden state resets the count to full stock. A reopen while
		// visible, as after a refine, keeps the previous count, which is then clamped.
		if(m_isVisible == false)
		{
			_RealMaxCount = _My_NightmareCnt;
			
			m_CurRefineCnt = _RealMaxCount;
			
			m_EnableChangeSliderValue = true;
		}

		m_KryptonItemCntLabel.text = String.Format("{0}", _My_NightmareCnt);

		// 정제에 사용할 수 있는 최대치로 보유 개수를 제한
		
		// 내가 현재 보유 하고 있는 나이트메어 개수만큼 최대 정제 가능
		if(_My_NightmareCnt < _RealMaxCount)
			_RealMaxCount = _My_NightmareCnt;
		
		// 내가 가지고 있는 골드로 최대 정제 가능
		long _MaxRefine = (Main.m_UserData.m_GoldController.GetValue() / (m_ServerRefinePrice * m_pMIT.m_Grade));
		if(_RealMaxCount > _MaxRefine)
			_RealMaxCount = _MaxRefine;
		
		if(m_CurRefineCnt > _RealMaxCount)
		{
			m_CurRefineCnt = _RealMaxCount;
			m_EnableChangeSliderValue = true;
		}
		
		m_UseKryptonItemCntLabel.text = String.Format("{0}", m_CurRefineCnt);
		m_RefinePriceLabel.text = String.Format("{0:N0}", (m_CurRefineCnt * (m_ServerRefinePrice * m_pMIT.m_Grade)));

		// Nothing can be refined: the count is zeroed, the button disabled and the slider hidden.
		if(_RealMaxCount == 0)
		{
			m_CurRefineCnt = 0;
			m_RefineBtn.isEnabled = false;
			m_RefinePriceLabel.text = string.Empty;
			m_UseKryptonItemCntLabel.text = System.String.Format("0");
			m_KryptonCntSlider.gameObject.SetActive(false);
		}
		else
		{
			m_RefineBtn.isEnabled = true;
			
			// The slider appears only for two or more units, with one step per unit. Its position
			// is count/max, so count 4 of max 4 gives 1.
			if(_RealMaxCount >= 2)
			{
				m_KryptonCntSlider.numberOfSteps = (int)_RealMaxCount;
				m_KryptonCntSlider.gameObject.SetActive(true);
			}
			else
			{
				m_KryptonCntSlider.gameObject.SetActive(false);
			}
			m_KryptonCntSlider.value = ((1f / _RealMaxCount) * m_CurRefineCnt);
		}

		// The explanation text is picked by the user's language index.
		m_ItemExplainLabel.text = m_pMIT.m_Explain[Main.m_UserData.m_SelectedLanguageIndex];

		CommonFuctions.ActiveSubBtnState(m_RefineBtn);
		
		m_isVisible = true;
		m_MainPanel.SetActive(true);
	}
	
	// -------------------------------------------------------------------------------		
	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.SetActive(false);
	}
	
	// --------------------------------------------------------------------------------------------
	IEnumerator REQ_Refining()
	{
		// 이전 전송이 끝날 때까지 대기.
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string> ();
		dic.Add("select", "refining");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("UseKryptoniteCnt", m_CurRefineCnt.ToString());
		dic.Add("MITIndex", m_pMIT.m_iIndex.ToString());
		// All fields travel encrypted inside the single "data" form field.
		form.AddField ("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// "0" shows an empty message and "2" does nothing. For "1", records are split by '&amp;' and
	/// fields by '`', and the last piece is skipped, such as the empty one after a trailing
	/// '&amp;'. Fields 1 to 5 are the refined count, the comma list of material counts, rubies
	/// gained, the server ruby total and the server gold total. _Result is returned unchanged.
	/// </summary>
	public string RES_Refining(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, String.Empty);
			break;
		case "2":
			break;
		case "1":
			{
				string[] tddd = _text.Split('&');
				
				string[][] vgbb = new string[tddd.Length][];
				for(int h = 0; h < tddd.Length; ++ h)
				{
					vgbb [h] = tddd[h].Split('`');
				}
				
				for(int h = 0; h < vgbb.Length - 1; ++ h)
				{
					int _RefineCnt = int.Parse (vgbb[h][1]);
					string _KryptonRefineResult = vgbb[h][2];
					int _iGetRubyCnt = int.Parse (vgbb[h][3]);
					long _ServerRuby = long.Parse (vgbb[h][4]);
					long _ServerGold = long.Parse (vgbb[h][5]);

					// Stock is reduced locally before the returned counts are added, so a refined
					// material that also appears in the results gets those units back.
					m_pMIT.m_CurCnt -= _RefineCnt;
					UpdateMaterialItemCnts(_KryptonRefineResult);

					Main.m_RefiningResultWindow.OpenWindow(_KryptonRefineResult, _RefineCnt, _iGetRubyCnt);

					Main.m_UserData.m_JewelController.SetValue(_ServerRuby);
					Main.m_UserData.m_GoldController.SetValue(_ServerGold);

					Main.m_MaterialItemManager.UpdateTotalMITCnt ();

					//재료 인벤 갱신.
					Main.m_MaterialInvenWindow.UpdateWindow();

					// Reopens while m_isVisible is true, so the current count is kept but clamped
					// to the new stock and gold.
					OpenWindow(m_pMIT);
				}
			}
			break;
		}
		return _Result;
	}

	/// <summary>
	/// Adds the count at position i to m_MIT[i].m_CurCnt and reports every count, zeros included,
	/// to the reward text manager. An empty string changes nothing.
	/// </summary>
	void UpdateMaterialItemCnts(string _strRefiningResultString)
	{
		if (_strRefiningResultString == string.Empty)
			return;

		string[] _strMITCnt = _strRefiningResultString.Split (',');

		for(int i = 0; i < Main.m_GameTableManager.m_MIT.Length; ++ i)
		{
			MaterialItemTable _pMIT = Main.m_GameTableManager.m_MIT[i];
			_pMIT.m_CurCnt += int.Parse (_strMITCnt[i]);

			Main.m_RewardTextManager.AddMITItem(i, int.Parse (_strMITCnt[i]));
		}

		Main.m_MaterialItemManager.UpdateTotalMITCnt ();
	}
}
