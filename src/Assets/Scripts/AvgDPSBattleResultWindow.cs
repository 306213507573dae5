/*
 * Shows the result of an average-DPS battle. OpenWindow brings in the panel and fills the ranking
 * and point labels from a DPSBattleBossData. The lobby button closes the panel, then calls the
 * pause window's ClickGoBack. InitGUI must run first to bind the panel, the labels and the button.
 */
using UnityEngine;
using System;


public class AvgDPSBattleResultWindow : MonoBehaviour
{
    private bool m_InitGUI = false;
    
    public bool m_isVisible = false;
    
    private NGUI_MyPanelManager m_MainPanel;
    private GameObject m_SuccessRoot;
    private GameObject m_FailRoot;
    
    // result
    private UILabel m_RankingLabel;
    private UILabel m_PointLabel;    
    
    public void InitGUI()
    {
        if(m_InitGUI == true) return;
        m_InitGUI = true;
        
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(15850);
        NGUI_IDManager.SetButtonEvent(15851, this.gameObject, "ClickLobbyBtn");
        
        m_RankingLabel  = NGUI_IDManager.FindInID<UILabel>(15852);
        m_PointLabel    = NGUI_IDManager.FindInID<UILabel>(15853);
    }
    
    private void ClickLobbyBtn()
    {
        CloseWindow();
        
        Main.m_PauseWindow.ClickGoBack();
    }
    
    public void OpenWindow(DPSBattleBossData _pDPSBattleBossData)
    {
        m_isVisible = true;
                
        m_MainPanel.BringIn();
        
        m_RankingLabel.text  = String.Format("{0}", _pDPSBattleBossData.m_iCurRanking);
        // N0 adds group separators and drops decimals. For example, 1234567.8 shows as "1,234,568"
        // in an en-US culture.
        m_PointLabel.text    = String.Format("{0:N0}", _pDPSBattleBossData.m_DPS);
    }
 
    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.Dismiss();
          
    } 
}
