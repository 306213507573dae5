/*
 * Shows a battle result in the NGUI panel with ID 12700. InitGUI finds the gauge and labels once
 * and binds the back button to GoBack. OpenWindow turns an AzitResultInfo into a progress gauge,
 * percentages and an HP line. GoBack closes the panel before setting the lobby state and reopening
 * the map and info windows.
 */
using UnityEngine;

public class Server5WinBattleResultWindow : MonoBehaviour 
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
	/// <summary>
	/// Repeated calls return at once. OpenWindow and CloseWindow depend on the references set here.
	/// </summary>
	public void InitGUI()
	{
		if(m_InitGUI == true)
		{
			return;
		}
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(12700);
		
		m_MyConquerPercentageLabel = NGUI_IDManager.FindInID<UILabel>(12702); 
		m_MyAttackDamageLabel = NGUI_IDManager.FindInID<UILabel>(12703);
		
		m_ConquerProgressGauge = NGUI_IDManager.FindInID<UISlider>(12720);
		m_ConquerPercentLabel = NGUI_IDManager.FindInID<UILabel>(12721);
		m_HPLabel = NGUI_IDManager.FindInID<UILabel>(12722);
		
		NGUI_IDManager.SetButtonEvent(12711, this.gameObject, "GoBack");
	}
	#endregion // ...InitGUI


	#region ...GoBack
	void GoBack()
	{
		CloseWindow();
		
		Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);		
		Main.m_Server5WinBattleMapWindow.OpenWindow();
		Main.m_Server5WinBattleInfoWindow.OpenWindow(Main.m_Server5WinBattleInfoWindow.m_pCurAZT);
	}
	#endregion // ...GoBack


	#region ...OpenWindow
	public void OpenWindow(AzitResultInfo _pAzitResultInfo)
	{
		m_isVisible = true;
		m_MainPanel.BringIn();
		
		// With iMaxHP 2000 and iLeftHP 500, progress is 1 - 0.25 = 0.75, shown as "75%". An
		// iAttackPoint of 300 gives 0.15, shown as "15". Both are rounded by N0.
		float fProgress = 1.0f - (float)_pAzitResultInfo.iLeftHP / (float)_pAzitResultInfo.iMaxHP;
		m_ConquerProgressGauge.value = fProgress;
		m_ConquerPercentLabel.text = string.Format("{0:N0}%", fProgress * 100.0f);

		float fMyDamageRatio = (float)_pAzitResultInfo.iAttackPoint / (float)_pAzitResultInfo.iMaxHP;
		m_MyConquerPercentageLabel.text = string.Format("{0:N0}", fMyDamageRatio*100.0f);
		m_MyAttackDamageLabel.text = string.Format("{0:N0}", _pAzitResultInfo.iAttackPoint);	
		
		// Shows remaining and maximum HP with group separators, for example "500 / 2,000".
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
