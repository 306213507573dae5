/*
 * Shows the test tower revival prompt with the current floor's reward amounts and floor number,
 * read from Main.m_TestTowerWindow.m_CurTST. InitGUI must run once first, to find the labels and
 * bind the premium, normal and close buttons by NGUI ID. Both revival buttons store a premium flag
 * (1 or 0) on the tower window, end the battle stage, switch the stage to SHOWLEVELUP and close
 * this window.
 */
using UnityEngine;

public class TestTowerRevivalWindow : MonoBehaviour {

	GameObject m_MainPanel;
	public bool m_isVisible;

	UILabel m_EnchantStoneLabel;
	UILabel m_GoldLabel;
	UILabel m_RuneStoneLabel;
	UILabel m_CurFloorLabel;
	UILabel m_PremiumRevivalPriceLabel;

	bool m_InitGUI;

	public void InitGUI(){
		if(m_InitGUI){
			return;
		}
		m_InitGUI = true;
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(14200).gameObject;
		
		m_EnchantStoneLabel = NGUI_IDManager.FindInID<UILabel>(14201);
		m_GoldLabel = NGUI_IDManager.FindInID<UILabel>(14202);
		m_RuneStoneLabel = NGUI_IDManager.FindInID<UILabel>(14203);

		//프리미엄 부활
		m_PremiumRevivalPriceLabel = NGUI_IDManager.FindInID<UILabel>(14205);
		NGUI_IDManager.SetButtonEvent(14204,gameObject,"ClickPremiumRevival");
		NGUI_IDManager.SetButtonEvent(14206,gameObject,"ClickNormalRevival");

		//현재 층
		m_CurFloorLabel = NGUI_IDManager.FindInID<UILabel>(14207);
		NGUI_IDManager.SetButtonEvent(14208, gameObject, "CloseWindow");
	}

	void ClickPremiumRevival(){
		// The premium path first needs the jewel controller to report enough for 1000; if it
		// doesn't, the path shows error text 123 and returns with the flag unchanged and the
		// window still open.
		if(!(Main.m_UserData.m_JewelController.isEnoughValue(1000))){
			string tmpStr = string.Format(ErrorList.GetErrorText(123));
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tmpStr);
			return;
		}
		Main.m_TestTowerWindow.m_isPremiumRevival = 1;
		
		StopCoroutine("SpawnTestTowerEnemy");
		Main.m_BattleManager.StageEnd();
		Main.m_Stage.SetState(GAMEROOMSTATE.SHOWLEVELUP);
		CloseWindow();
	}

	public void ClickNormalRevival(){
		Main.m_TestTowerWindow.m_isPremiumRevival = 0;
		
		StopCoroutine("SpawnTestTowerEnemy");
		Main.m_BattleManager.StageEnd();
		Main.m_Stage.SetState(GAMEROOMSTATE.SHOWLEVELUP);
		CloseWindow();
	}

	public void OpenWindow(){
		UpdateWindow();
		
		m_MainPanel.SetActive(true);
		m_isVisible = true;
	}
	
	public void CloseWindow(){
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}

	public void UpdateWindow(){
		TestTowerTable tmpTab = Main.m_TestTowerWindow.m_CurTST;
		// With no current tower entry, the labels keep whatever text they last had.
		if(tmpTab != null){
			// N0 adds group separators and no decimals, e.g. 12345 becomes "12,345" in cultures
			// that use commas.
			m_EnchantStoneLabel.text = string.Format("{0:N0}",tmpTab.m_iRewardEnchantStone);
			m_GoldLabel.text = string.Format("{0:N0}",tmpTab.m_iRewardGold);
			m_RuneStoneLabel.text = string.Format("{0:N0}",tmpTab.m_iRewardRuneStone);
			// The floor text is the format string from error text 20431, filled with m_iIndex+1,
			// so index 0 shows as floor 1.
			m_CurFloorLabel.text = string.Format(ErrorList.GetErrorText(20431),tmpTab.m_iIndex+1);
		}
	}

	void Update(){
	}
}
