/*
 * Shows the outcome of an azit attack. OpenWindow fills a conquest gauge and labels from an
 * AzitResultInfo. The back button closes the panel, sets the lobby to LOBBY and reopens the azit
 * map along with the info window for the azit that window last showed.
 */
using UnityEngine;
using System;

public class AzitResultWindow : MonoBehaviour
{
    private bool m_InitGUI = false;
    public bool m_isVisible = false;
    private NGUI_MyPanelManager m_MainPanel;
    
    private UISlider m_ConquerProgressGauge;
    private UILabel  m_ConquerPercentLabel;
    private UILabel  m_MyConquerPercentageLabel;
    private UILabel  m_MyAttackDamageLabel;
    private UILabel  m_HPLabel;
    
    public void InitGUI()
    {
          if(m_InitGUI == true) return;
        m_InitGUI = true;
        
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(6500);
       
        m_MyConquerPercentageLabel = NGUI_IDManager.FindInID<UILabel>(6502);
        m_MyAttackDamageLabel = NGUI_IDManager.FindInID<UILabel>(6503);
        m_ConquerProgressGauge = NGUI_IDManager.FindInID<UISlider>(6520);
        m_ConquerPercentLabel  = NGUI_IDManager.FindInID<UILabel>(6521);
        m_HPLabel              = NGUI_IDManager.FindInID<UILabel>(6522);
       
        NGUI_IDManager.SetButtonEvent(6511, this.gameObject, "GoBack");
    }
    
    private void GoBack()
    {
        CloseWindow();
        Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);
        
        Main.m_AzitMapWindow.OpenWindow();
        Main.m_AzitInfoWindow.OpenWindow(Main.m_AzitInfoWindow.m_pCurAZT);
    }
    
    public void OpenWindow(AzitResultInfo _pAzitResultInfo)
    {
       m_isVisible = true;
               
       m_MainPanel.BringIn();

       // The conquest share is the HP removed divided by max HP, and the float casts stop integer
       // division from giving 0. For example, iMaxHP 1000 and iLeftHP 250 give 0.75, so the gauge
       // sits at three quarters and the label reads "75%".
       float MostAzitPercentage = 1.0f - (float)_pAzitResultInfo.iLeftHP / (float)_pAzitResultInfo.iMaxHP;
       
       m_ConquerProgressGauge.value = MostAzitPercentage;
       m_ConquerPercentLabel.text   = String.Format("{0:N0}%",MostAzitPercentage * 100.0f);
       
       // This player's share is iAttackPoint divided by iMaxHP, shown without a % sign. For
       // example, 120 of 1000 shows "12". With iMaxHP 0, both float divisions give infinity or NaN
       // instead of throwing.
       var MyAzitPercentage = (float)_pAzitResultInfo.iAttackPoint / (float)_pAzitResultInfo.iMaxHP;
       m_MyConquerPercentageLabel.text = String.Format("{0:N0}",MyAzitPercentage * 100.0f);       
       m_MyAttackDamageLabel.text = String.Format("{0:N0}",_pAzitResultInfo.iAttackPoint);
       m_HPLabel.text             = String.Format("{0:N0} / {1:N0}", _pAzitResultInfo.iLeftHP,_pAzitResultInfo.iMaxHP);    
    }
 
    public void CloseWindow()
    {
        m_isVisible = false;
        
        
        m_MainPanel.Dismiss();
  
    } 
}
