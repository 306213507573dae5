/*
 * Shows the rune extraction window: the player picks how many copies of one rune to extract, sees
 * the gold cost and the material yield, and sends the request to the server. InitGUI must run once
 * before OpenWindow, because it looks up every widget the other methods use. OpenWindow sets the
 * selected count and the slider, and UpdateWindow turns that count into the cost and yield labels.
 * ClickBtn checks the player's gold against that cost and starts REQ_ExtractRune. RES_ExtractRune
 * applies the server's reply to the rune, material and gold data, then switches to the rune make
 * window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ExtractRuneWindow : MonoBehaviour {

	[HideInInspector]
	public GameObject m_MainPanel;
	[HideInInspector]
	public bool m_isVisible = false;

	RuneExplainSlot m_RuneExplainSlot = null;

	UILabel m_ItemExplainLabel = null;

	UILabel m_UseItemCntLabel = null;
	UISlider m_CntSlider = null;

	UILabel m_PriceLabel = null;
	UILabel m_ExtractCntLabel = null;
	UIButton m_Btn	= null;
	
	[HideInInspector]
	public int m_ServerSellBasePrice = 10;

	ObscuredInt m_CurSellCnt = 0;

	RuneTable m_pRNT = null;
	long m_iNeedGold = 0;
	

	int m_iOldMITIndex = -1;

	bool m_EnableChangeSliderValue = false;
	
	public void InitGUI()
	{
		// Widgets are looked up by fixed numeric IDs. The slider's onChange is wired to
		// ChangeItemCntSlider, so setting the slider value in code also runs it.
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(10800).gameObject;

		m_RuneExplainSlot = NGUI_IDManager.FindInID<RuneExplainSlot>(10801);

		m_ItemExplainLabel = NGUI_IDManager.FindInID<UILabel>(10802);

		m_UseItemCntLabel = NGUI_IDManager.FindInID<UILabel>(10804);
		m_CntSlider = NGUI_IDManager.FindInID<UISlider>(10805);
		EventDelegate.Add(m_CntSlider.onChange, ChangeItemCntSlider);

		m_PriceLabel = NGUI_IDManager.FindInID<UILabel>(10807);
		m_ExtractCntLabel = NGUI_IDManager.FindInID<UILabel>(10810);

		m_Btn = NGUI_IDManager.FindInID<UIButton>(10808);

		NGUI_IDManager.SetButtonEvent(10808,gameObject,"ClickBtn");
		NGUI_IDManager.SetButtonEvent(10809,gameObject,"CloseWindow");

	}
	
	void ClickBtn()
	{
		// m_iNeedGold is the value from the most recent UpdateWindow, so it matches the count
		// currently shown.
		if(Main.m_UserData.m_GoldController.m_iValue >= m_iNeedGold)
		{
			StartCoroutine("REQ_ExtractRune");
		}
		else
		{
			//경고
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
		}
	}

	public void ChangeItemCntSlider()
	{
		// When the flag is false, the count chosen by OpenWindow is kept. The flag is set
		// afterwards, so later slider moves take effect.
		if(m_EnableChangeSliderValue)
		{
			// Maps the slider fraction to a count and rounds up. For example, with value 0.4 and 5
			// steps, 0.4 * 5 + 0.999 = 2.999, which truncates to 2. A result of 0 is raised to 1,
			// so the slider never selects zero copies.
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
		// Mathf.Pow returns a float, which is cast before multiplying. For example, grade 3 and
		// count 2 cost 9 * 1000 * 2 = 18,000 gold.
		m_iNeedGold = (long)Mathf.Pow(m_pRNT.RuneGrade, 2) * 1000 * m_CurSellCnt;

		// The yield grows with the fourth power of the grade: grade 3 and count 2 give 81 * 2 =
		// 162.
		int m_AddMaterialCnt = (int)Mathf.Pow(m_pRNT.RuneGrade, 4) * m_CurSellCnt;

		m_PriceLabel.text = string.Format("{0:N0}",m_iNeedGold);
		m_ExtractCntLabel.text = string.Format("{0:N0}", m_AddMaterialCnt);
	}


	public void OpenWindow(RuneTable _RNT)
	{

		m_pRNT = _RNT;
		m_EnableChangeSliderValue = false;

		int iMyInvenItemCnt = m_pRNT.m_CurCnt;
		int iSliderMaxCnt = iMyInvenItemCnt;

		m_RuneExplainSlot.SetData(m_pRNT.m_iIndex);


		// On a fresh open, or for a different rune, the selection resets to every copy owned.
		// Reopening the same visible rune keeps the previous count, clamped below.
		if(m_isVisible == false || m_pRNT.m_iIndex != m_iOldMITIndex)
		{
			iSliderMaxCnt = iMyInvenItemCnt;
			m_CurSellCnt = iSliderMaxCnt;
			
			m_EnableChangeSliderValue = true;
		}

		m_iOldMITIndex = m_pRNT.m_iIndex;

		if(iMyInvenItemCnt < iSliderMaxCnt)
		{
			iSliderMaxCnt = iMyInvenItemCnt;
		}

		if(m_CurSellCnt > iSliderMaxCnt)
		{
			m_CurSellCnt = iSliderMaxCnt;

			m_EnableChangeSliderValue = true;
		}


		// With no copies owned, the button is disabled and the slider hidden. The count is forced
		// to 0, so UpdateWindow shows a cost and yield of 0.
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

			// The slider is shown only for 2 or more copies. With exactly 1 copy the count stays
			// fixed at 1.
			if(iSliderMaxCnt >= 2)
			{
				m_CntSlider.numberOfSteps = iSliderMaxCnt;
				m_CntSlider.gameObject.SetActive(true);
			}
			else
			{
				m_CntSlider.gameObject.SetActive(false);
			}
			
			// Places the handle at count / max. For example, 3 of 5 gives 0.6.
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
	
	IEnumerator REQ_ExtractRune()
	{
		// This acts as a guard: if a request is already in flight, the coroutine exits without
		// sending.
		while (Main.m_PHPServerLayer.isSending()) {
			yield break;
		}
		
		WWWForm form = new WWWForm ();
		
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("select","extractrune");
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("RuneIndex",m_pRNT.m_iIndex.ToString());
		dic.Add("extractcnt",m_CurSellCnt.ToString());
		dic.Add("runegrade",m_pRNT.RuneGrade.ToString());
		
		// Every field goes into one encrypted "data" form field.
		form.AddField ("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket ();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket ();
		
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	//<패킷 분석 함수>
	public string RES_ExtractRune(string _Result,string _text)
	{
		switch(_Result)
		{
		case "1":

			// Records are separated by '&' and fields by '`'. Field 0 is not read. Fields 1–5 are
			// the rune index, the new rune count, the gold total, the materials gained and the new
			// material total.
			string[] BuyValues = _text.Split('&');
			
			string[][] SplitUserInfo = new string[BuyValues.Length][];
			for(int i=0;i<BuyValues.Length;i++)
			{
				SplitUserInfo[i] = BuyValues[i].Split('`');
				
			}

			// The final element after splitting is skipped, so a reply ending in '&' yields no
			// empty record.
			for(int i=0;i<SplitUserInfo.Length-1;i++)
			{
		
				int iIndex = int.Parse(SplitUserInfo[i][1]); 
				int iCnt = int.Parse(SplitUserInfo[i][2]);
				long iGold = long.Parse(SplitUserInfo[i][3]);
				
				int iAddMaterialCnt = int.Parse(SplitUserInfo[i][4]);
				int iMaterialCnt = int.Parse(SplitUserInfo[i][5]);
				
				RuneTable RNT = Main.m_GameTableManager.Find_RNT_Table(iIndex);
				
				if(RNT != null)
				{
					RNT.m_CurCnt = iCnt;
				}

				// The extracted material is always stored in material table 108, and its count is
				// replaced with the server's total.
				MaterialItemTable MIT = Main.m_GameTableManager.Find_MIT_Table(108);
				
				if(MIT != null)
				{
					MIT.m_CurCnt = iMaterialCnt;
				}

				Main.m_UserData.m_GoldController.SetValue(iGold);



				string strMessage = string.Format(ErrorList.GetErrorText(285), iAddMaterialCnt);
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessage);

				// This runs once per record, so the window closes and the rune make window reopens
				// after each one.
				CloseWindow();
				Main.m_RuneMakeWindow.OpenWindow();

			}
			
			break;
			
		case "2":
			
			break;
			
		// A failure shows a message with empty text. Reply "2" changes nothing. Every branch
		// returns the result code unchanged.
		case "0":
			//오류
			
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			
			break;
		}
		
		return _Result;
	}

}
