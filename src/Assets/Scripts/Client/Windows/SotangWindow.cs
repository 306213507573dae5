/*
 * Lets the player choose a sotang count with a slider, prices it at 20 jewels per count and, if
 * the balance covers it, sends a startsotang request for the chosen stage. OpenWindow rejects
 * stages past the highest cleared one and caps the count by the jewel balance, by a tenth of the
 * balance and by 100. It then sizes the slider to that cap. The reply sets gold, jewels and summon
 * stones, closes this window, opens the result window and turns the background music off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SotangWindow : MonoBehaviour {
	#region member variable

	[HideInInspector]
	public GameObject		m_MainPanel = null;
	[HideInInspector]
	public bool				m_isVisible			= false;
	[HideInInspector]
	public int				m_ServerSellBasePrice = 10;
	
	private int				m_iOldMITIndex = -1;
	
	UILabel					m_ItemExplainLabel;
	UILabel					m_UseItemCntLabel;
	UISlider				m_CntSlider;
	
	UILabel					m_PriceLabel;
	
	UIButton				m_Btn;
	
	/// <summary>
	/// Chosen count, kept in the anti-cheat obscured int type. It survives between openings and is
	/// clamped again in OpenWindow.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt	m_CurSellCnt = 0;
	
	long					m_iNeedJewel = 0;
	
	/// <summary>
	/// When false, the next slider change redraws without reading a count from the slider. This
	/// keeps m_CurSellCnt when OpenWindow sets the slider position itself.
	/// </summary>
	bool					m_EnableChangeSliderValue = false;

	StageStateTable		m_pSST = null;
	#endregion member variable
	#region member function
	public void InitGUI(){
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(14800).gameObject;
		
		m_ItemExplainLabel		= NGUI_IDManager.FindInID<UILabel>(14802);
		
		m_UseItemCntLabel		= NGUI_IDManager.FindInID<UILabel>(14804);
		m_CntSlider				= NGUI_IDManager.FindInID<UISlider>(14805);
		EventDelegate.Add(m_CntSlider.onChange, ChangeItemCntSlider);
		
		m_PriceLabel			= NGUI_IDManager.FindInID<UILabel>(14807);
		m_Btn					= NGUI_IDManager.FindInID<UIButton>(14808);
		
		NGUI_IDManager.SetButtonEvent(14808, gameObject, "ClickBtn");
		NGUI_IDManager.SetButtonEvent(14809, gameObject, "CloseWindow"); // 취소
	}
	
	// 판매버튼 클릭
	private void ClickBtn(){
		// Checks the balance against the price computed in UpdateWindow. Otherwise it shows error
		// 123 and sends nothing.
		if(Main.m_UserData.m_JewelController.m_iValue >= m_iNeedJewel){
			StartCoroutine("REQ_StartSotang");
		}
		else{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
		}
	}

	/// <summary>
	/// Maps slider position to a count by rounding up and never returns less than 1. For example,
	/// with 5 steps, a value of 0.5 gives 2.5 + 0.999, which truncates to 3, and a value of 0 gives
	/// 0, which becomes 1. The flag is set to true afterwards, so only one change is skipped.
	/// </summary>
	public void ChangeItemCntSlider(){
		if(m_EnableChangeSliderValue){
			m_CurSellCnt	= (int)(m_CntSlider.value * m_CntSlider.numberOfSteps + 0.999f);

			if(m_CurSellCnt == 0)
				m_CurSellCnt = 1;
		}
			
		UpdateWindow();
		
		m_EnableChangeSliderValue = true;
	}
	
	// update
	private void UpdateWindow(){

		m_UseItemCntLabel.text	= string.Format("{0}", m_CurSellCnt);
		// Price is 20 jewels per count; a count of 7 costs 140.
		m_iNeedJewel			= m_CurSellCnt * 20;
		m_PriceLabel.text		= string.Format("{0:N0}", m_iNeedJewel);
	}
	
	// 소탕창 열기
	public void OpenWindow(StageStateTable _pSST){
		m_pSST	= _pSST;

		if(m_pSST.m_Floor > Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex){
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(366));
			return;
		}

		m_EnableChangeSliderValue = false;

		int	iMyCnt0 = (int)Main.m_UserData.m_JewelController.m_iValue;
		int	iMaxSellCnt	= iMyCnt0;

		if(!m_isVisible){
			iMaxSellCnt = iMyCnt0;
			m_EnableChangeSliderValue = true;
		}
		
		if(iMyCnt0 < iMaxSellCnt)
			iMaxSellCnt = iMyCnt0;

		// Caps the count at a tenth of the jewel balance, then at 100. A balance of 350 allows 35,
		// and a balance of 2000 is limited to 100.
		int iCnt = (int)(Main.m_UserData.m_JewelController.GetValue()/10);
		if(iMaxSellCnt > iCnt){
			iMaxSellCnt	= iCnt;
		}

		if(iMaxSellCnt > 100)
			iMaxSellCnt = 100;
		
		if(m_CurSellCnt > iMaxSellCnt){
			m_CurSellCnt = iMaxSellCnt;
			m_EnableChangeSliderValue = true;
		}
			
		// With nothing affordable, the count is zeroed, the button is disabled and the slider is
		// hidden.
		if(iMaxSellCnt == 0){
			m_CurSellCnt			= 0;
			m_Btn.isEnabled			= false;
			m_PriceLabel.text		= string.Empty;
			m_UseItemCntLabel.text	= string.Format("0");
			
			m_CntSlider.gameObject.SetActive(false);
		}
		else{
			m_Btn.isEnabled			= true;
			// One step per count. A single allowed count needs no slider, so it is hidden.
			if(iMaxSellCnt >= 2){
				m_CntSlider.numberOfSteps		= iMaxSellCnt;
				m_CntSlider.gameObject.SetActive(true);
			}
			else{
				m_CntSlider.gameObject.SetActive(false);
			}
			// Places the handle at the current count's fraction of the maximum; a count of 10 out
			// of 35 puts it at about 0.286.
			m_CntSlider.value		= ((float)1/iMaxSellCnt) * m_CurSellCnt;
		}
		UpdateWindow();
		
		CommonFuctions.ActiveSubBtnState(m_Btn);
		
		m_isVisible				= true;
		m_MainPanel.SetActive(true);
	}
	
	public void CloseWindow(){
		m_isVisible				= false;
		m_MainPanel.SetActive(false);
	}
	#endregion member function
	#region @PACKET
	
	/// <summary>
	/// If a request is already being sent, the coroutine ends at once without queuing this one.
	/// </summary>
	private IEnumerator REQ_StartSotang(){	
		while(Main.m_PHPServerLayer.isSending()){
			yield break;
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "startsotang");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("SotangCnt", m_CurSellCnt.ToString());

		dic.Add("StageIndex", m_pSST.m_Floor.ToString());

		int	iMyLevel = Main.m_CharacterManager.GetCharMaxLevel();
		dic.Add("MyLevel", iMyLevel.ToString());
		
		dic.Add("MonsterLevel", m_pSST.m_iMonsterLevel.ToString());
		
		// The area index is the stage floor divided by 10, so floor 37 belongs to area 3.
		// StageListWindow groups stages the same way.
		int iAreaIndex = m_pSST.m_Floor / 10;
		dic.Add("WMTIndex", iAreaIndex.ToString());

		dic.Add("iSelectedPetIndex", Main.m_UserData.iSelectedPetIndex.ToString());

		if(Main.m_Stage.m_isEliteDungeon)
			dic.Add("isEliteDungeon", "1");
		else
			dic.Add("isEliteDungeon", "0");

		if(Main.m_Stage.m_isEliteNormalDungeon)
			dic.Add("isEliteNormalDungeon", "1");
		else
			dic.Add("isEliteNormalDungeon", "0");

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1"){
		}
	}
	
	/// <summary>
	/// Reply "2" does nothing. For "1", each record except the final piece reads eleven fields in a
	/// fixed order: result, count, exp, gold earned, gold balance, jewel balance, player data, two
	/// stone gains, the stone state string and the kill data. Every field after the first is
	/// required.
	/// </summary>
	public string RES_StartSotang(string _Result, string _text){
		switch(_Result){
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "2":
			break;
		case "1":
			string[] firstSplit = _text.Split('&');
			string[][] totalData = new string[firstSplit.Length][];
			
			// 두번째 파싱
			for(int i=0; i<firstSplit.Length; i++){
				totalData[i] = firstSplit[i].Split('`');
			}
			
			for(int i=0; i<totalData.Length-1; i++){
				
				// Runs inside the record loop, so the window closes as soon as a record is read.
				CloseWindow();
				int pos						= 0;

				string serverResult		= totalData[i][pos++];

				// 소탕 아이템 갯수
				int iCnt	= 	int.Parse(totalData[i][pos++]);
				
				// 발생 경험치
				int iExp	= 	int.Parse(totalData[i][pos++]);
				
				// 발생 골드
				int iGold	= 	int.Parse(totalData[i][pos++]);

				// 내 골드
				long iMyGold = long.Parse(totalData[i][pos++]);
				// 내 보석
				long iMyJewel = long.Parse(totalData[i][pos++]);

				
				// 플레이어 정보				
				string strPlayer	= totalData[i][pos++];

				// 증가한 소환석 갯수
				int iAddStone_G		= int.Parse(totalData[i][pos++]);
				int iAddStone_S		= int.Parse(totalData[i][pos++]);

				string strStone		= totalData[i][pos++];
				string strKillData	= totalData[i][pos++];

				Main.m_UserData.m_GoldController.SetValue(iMyGold);
				Main.m_UserData.m_JewelController.SetValue(iMyJewel);
				Main.m_UserData.m_SummonStoneManager.LoadStatString(strStone);

				Main.m_SotangResultWindow.OpenWindow(iCnt, iExp, iGold, iAddStone_G, iAddStone_S,
				                                     strPlayer, strKillData);
			}

			Main.m_SFXManager.ActiveBGM(false);
			break;
		}
		return _Result;
	}	
	#endregion
}
