/*
 * Shows the day reward list: InitGUI, which must run before OpenWindow, looks up the panel and ten
 * slot widgets by numeric ID and wires the close button; OpenWindow fills each slot from the day
 * reward table, then shows the panel.
 */
using UnityEngine;

public class DayRawardWindow : MonoBehaviour  {
	
	private NGUI_MyPanelManager m_MainPanel;
	public bool m_isVisible = false;
	private bool m_InitGUI = false;
	
	private DayRewardSlot[] m_SlotList = new DayRewardSlot[10];
	
	
	public void InitGUI(){
		// Repeated calls return here, so lookups and button wiring happen once.
		if (m_InitGUI) {
			return;
		}
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(4100);
		
		
		for(int i=0;i<10;i++)
		{
			m_SlotList[i] = NGUI_IDManager.FindInID<DayRewardSlot>(4110+i);
		}
		   
        NGUI_IDManager.SetButtonEvent(4101,gameObject,"CloseWindow");
        
        
	}
	
	public void OpenWindow(int _iGetDayRewardArrayIndex){
		
		UpdateList(_iGetDayRewardArrayIndex);
		m_MainPanel.BringIn ();
		m_isVisible = true;
		
	}
	
	public void CloseWindow()
	{
		
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
    
    	public void UpdateList(int _iGetDayRewardArrayIndex)
	{
		// Loops over table rows, so the table must hold at most ten rows to fit m_SlotList.
		for(int i=0;i<Main.m_GameTableManager.m_DRT.Length;i++)
		{
			DayRewardTable drt = Main.m_GameTableManager.m_DRT[i];
			
			m_SlotList[i].SetData(drt , _iGetDayRewardArrayIndex);

		}
	}
	


	

}
