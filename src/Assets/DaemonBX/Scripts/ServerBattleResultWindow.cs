/*
 * Shows a battle result in an NGUI panel. InitGUI runs once: it finds the panel, labels and gauge
 * by ID and wires the back button to GoBack. OpenWindow fills the widgets from an AzitResultInfo.
 * GoBack closes this window, sets the lobby state and reopens the battle map and info windows.
 */
using UnityEngine;

public class ServerBattleResultWindow : MonoBehaviour 
{
	private bool m_InitGUI = false;
	public bool m_isVisible = false;

	private NGUI_MyPanelManager	m_MainPanel = null;

	private UISlider m_ConquerProgressGauge = null;
	private UILabel m_ConquerPercentLabel = null;
	private UILabel m_MyConquerPercentageLabel = null;
	private UILabel m_MyAttackDamageLabel = null;
	private UILabel m_HPLabel = null;


	#region ...InitGUI
	public void InitGUI()
	{
		if(m_InitGUI == true)
		{
			return;
		}
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(11600);
		
		m_MyConquerPercentageLabel = NGUI_IDManager.FindInID<UILabel>(11602); 
		m_MyAttackDamageLabel = NGUI_IDManager.FindInID<UILabel>(11603);
		
		m_ConquerProgressGauge = NGUI_IDManager.FindInID<UISlider>(11620);
		m_ConquerPercentLabel = NGUI_IDManager.FindInID<UILabel>(11621);
		m_HPLabel = NGUI_IDManager.FindInID<UILabel>(11622);
		
		NGUI_IDManager.SetButtonEvent(11611, this.gameObject, "GoBack");
	}
	#endregion // ...InitGUI


	#region ...GoBack
	void GoBack()
	{
		CloseWindow();
		
		Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);		
		Main.m_ServerBattleMapWindow.OpenWindow();
		// The info window is reopened on its own current m_pCurAZT.
		Main.m_ServerBattleInfoWindow.OpenWindow(Main.m_ServerBattleInfoWindow.m_pCurAZT);
	}
	#endregion // ...GoBack


	#region ...OpenWindow
	/// <summary>
	/// Progress is the share of HP removed: with iMaxHP 1000 and iLeftHP 250, the gauge shows 0.75
	/// and the label "75%". The player's share is iAttackPoint over iMaxHP, so 100 shows as "10".
	/// N0 rounds to a whole number with group separators.
	/// </summary>
	public void OpenWindow(AzitResultInfo _pAzitResultInfo)
	{
		m_isVisible = true;
		m_MainPanel.BringIn();
		
		float fProgress = 1.0f - (float)_pAzitResultInfo.iLeftHP / (float)_pAzitResultInfo.iMaxHP;
		m_ConquerProgressGauge.value = fProgress;
		m_ConquerPercentLabel.text = string.Format("{0:N0}%", fProgress * 100.0f);

		float fMyDamageRatio = (float)_pAzitResultInfo.iAttackPoint / (float)_pAzitResultInfo.iMaxHP;
		m_MyConquerPercentageLabel.text = string.Format("{0:N0}", fMyDamageRatio*100.0f);
		m_MyAttackDamageLabel.text = string.Format("{0:N0}", _pAzitResultInfo.iAttackPoint);	
		
		m_HPLabel.text = string.Format("{0:N0} / {1:N0}", _pAzitResultInfo.iLeftHP, _pAzitResultInfo.iMaxHP);
	}
	#endregion // OpenWindow


	#region ...CloseWindow
	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.Dismiss();
	}
	#endregion // ...CloseWindow
}
