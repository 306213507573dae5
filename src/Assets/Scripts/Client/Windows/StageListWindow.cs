/*
 * Lists up to ten stages of one world-map area. An area holds the stages whose floor divided by 10
 * equals its index. OpenWindow sets or keeps the current area, rebuilds the slots and shows the
 * panel and gold bar. The left and right buttons move to the area with the index one lower or
 * higher, if that table row exists. Entering a stage or closing the window also restores world-map
 * state: the reset of the focus and the difficulty root.
 */
using UnityEngine;

public class StageListWindow : MonoBehaviour {
	#region member variable
	private NGUI_MyPanelManager m_MainPanel = null;
	public	bool			m_isVisible = false;
	
	private WorldMapTable m_pCurWMT = null;
	
	private bool			m_InitGUI = false;
	
	StageListSlot[] m_SlotList = new StageListSlot[10];

	StageListSlot_Boss m_BossSlot = new StageListSlot_Boss();

	private UILabel m_AreaNameLabel = null;
	private UILabel m_DifficultyLabel = null;
	
	private GameObject m_ElitDungeonRoot = null;

	float	m_UpdateInvenLefeTime = 999999999.9f;



	#endregion member variable
	#region member function
	public void	InitGUI()
	{
		if(m_InitGUI){
			return;
		}
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(9300);
		
		for(int i=0; i<10 ; i++){
			m_SlotList[i] = NGUI_IDManager.FindInID<StageListSlot>(9310+i);
		}
		
		NGUI_IDManager.SetButtonEvent(9303, gameObject, "CloseWindow");

		m_AreaNameLabel = NGUI_IDManager.FindInID<UILabel>(9304);
		m_DifficultyLabel = NGUI_IDManager.FindInID<UILabel>(9305);
		
		m_BossSlot = NGUI_IDManager.FindInID<StageListSlot_Boss>(9306);
		m_ElitDungeonRoot = NGUI_IDManager.FindInID<Transform>(9307).gameObject;

		NGUI_IDManager.SetButtonEvent(9308, gameObject, "ClickLeftBtn");
		NGUI_IDManager.SetButtonEvent(9309, gameObject, "ClickRightBtn");
	}
	
	//이전 스테이지
	private void  ClickLeftBtn(){
		int iBeforeIndex = m_pCurWMT.m_Index - 1;

		WorldMapTable pWMT = Main.m_GameTableManager.Find_WMT_Table(iBeforeIndex);

		if(pWMT != null){
			OpenWindow(pWMT);
		}
	}
	
	// 다음 스테이지
	private void ClickRightBtn(){
		int iBeforeIndex = m_pCurWMT.m_Index + 1;
		WorldMapTable pWMT = Main.m_GameTableManager.Find_WMT_Table(iBeforeIndex);
		if(pWMT != null){
			OpenWindow(pWMT);
		}
	}

	/// <summary>
	/// 월드맵에서 특정 맵을 눌렀을시 해당 월드맵 정보를 식별하여 보여줌
	/// </summary>
	/// <param name="_pWMT"> 보여줘야할 월드맵 정보 , param값이 null인경우는 월드맵 맨 앞으로 돌아갈때 호출</param>
	public void OpenWindow(WorldMapTable _pWMT = null){
		if(_pWMT != null){
			m_pCurWMT = _pWMT;
		}

		if(m_pCurWMT == null)
			return;

		UpdateList();
		m_MainPanel.BringIn();
		m_isVisible				= true;

		m_AreaNameLabel.text = string.Format("{0}", Main.m_Stage.GetNormalStageNameWMT(m_pCurWMT) );

		m_DifficultyLabel.text = string.Format("Lv. {0}~{1}", m_pCurWMT.m_EnterMinLevel, m_pCurWMT.m_EnterMaxLevel);

		Main.m_LobbyWindowManager.ShowGoldPanel(true);
		
		Main.m_WorldMapWindow.m_DiffRoot.SetActive(false);
	}
	
	// dungeon button
	public void ClickEnterStage(StageStateTable _pSST){
		if(!Main.m_Stage.CheckEnterStageEnable(_pSST))
			return;
		Main.m_Stage.m_StageType	= StageType.Normal;

		Main.m_Stage.OpenStage(_pSST);
		
		CloseWindow();

		Main.m_EquipWindow.CloseWindow();
	}
	
	public void CloseWindow(){
		Main.m_LobbyWindowManager.ShowGoldPanel(false);
		
		Main.m_WorldMapWindow.SetResetFocus();

		m_MainPanel.Dismiss();
		m_isVisible				= false;
		
		Main.m_WorldMapWindow.m_DiffRoot.SetActive(true);
	}
	
	#endregion member function

	/// <summary>
	/// Walks the stage table in order and puts each stage of the current area into the next slot.
	/// The tenth match, at slot index 9, also drives the boss slot and the elite root. For area 3,
	/// floors 30 to 39 fill slots 0 to 9. Floor 39 is then handled as the boss entry.
	/// </summary>
	public void UpdateList(){
		int iIndexCnt = 0;

		for(int i=0; i<Main.m_GameTableManager.m_SST.Length; i++){
			StageStateTable pSST = Main.m_GameTableManager.m_SST[i];
			if(pSST == null)
				continue;

			int iAreaIndex = pSST.m_Floor / 10; 
			if(iAreaIndex != m_pCurWMT.m_Index)
				continue;

			m_SlotList[iIndexCnt].SetData(pSST, m_pCurWMT);
			
			if(iIndexCnt == 9){
				
				// The boss entry counts as reachable up to one floor past the highest cleared
				// stage. With 38 cleared, floor 39 shows its boss slot, and with 37 cleared it
				// hides the elite root.
				if(pSST.m_Floor > Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1){
					m_ElitDungeonRoot.SetActive(false);
				}
				else{

					m_BossSlot.SetData(pSST, m_pCurWMT);

					if(Main.m_Stage.m_isEliteNormalDungeon){
						m_ElitDungeonRoot.SetActive(true);
					}
					else{
						m_ElitDungeonRoot.SetActive(false);
					}



				}

			}
			
			iIndexCnt++;

			// Stops after ten matches, because only ten slots exist.
			if(iIndexCnt == 10)
				break;
		}
	}	
}
