/*
 * Shows a preview card for a character picked by table index. InitGUI has to run first, because it
 * finds the panel, the character slot and the effect root and binds the close button. OpenWindow
 * builds a fresh CharInvenData from the character table's defaults, gives it to the slot and
 * brings the panel in. CloseWindow dismisses the panel, and m_isVisible follows both calls.
 */
using UnityEngine;
using Soomla.Highway;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharCard : MonoBehaviour
{
    // 윈도우 초기화.
    bool                    m_InitGUI;
    NGUI_MyPanelManager     m_MainPanel;    
    // 창의 상태.
    public  bool            m_isVisible;
    CharInvenData           m_pCurCharInvenData;
	
	// 비트효과 루트.
    GameObject              m_BitEffectRoot;
    
	InnCharListSlot m_InnCharListSlot;

	void Start ()
    {
    }

    //-------------------------------------------------------------------------------
    // GUI 초기화.
    //-------------------------------------------------------------------------------
    public void InitGUI()
    {
        // Repeated calls return at once, so the close button is bound only once.
        if(m_InitGUI) return;   m_InitGUI = true;
        
        // 패널객체를 찾아온다.
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int) CustomUIDIndex.CharCard_BackPanel);

		// 캐릭터 아이콘.
        m_InnCharListSlot = NGUI_IDManager.FindInID<InnCharListSlot>( (int)CustomUIDIndex.CharCard_CharListSlot );

		// 비트 효과.
        m_BitEffectRoot = NGUI_IDManager.FindInID<Transform>((int)CustomUIDIndex.CharCard_EffectRoot ).gameObject;
        
        // 닫기버튼
        NGUI_IDManager.SetButtonEvent( (int)CustomUIDIndex.CharCard_CloseBtn, gameObject, "CloseWindow" );
    }
	
    public void OpenWindow( int _CharIndex )
    {
        // 캐릭터를 만든다.
        CharTable   pCHT = Main.m_GameTableManager.Find_CHT_Table( _CharIndex );
        CharInvenData pCharInvenData = new CharInvenData();
        pCharInvenData.m_CharIndex = pCHT.m_Index;
        // The preview uses zero experience and the table's default grade instead of any data the
        // player owns.
        pCharInvenData.m_CurExp = 0;
        pCharInvenData.m_CurGrade = pCHT.m_DefaultGrade;
        // A unique index of -1 is set here instead of a real inventory entry's unique index.
        pCharInvenData.m_UniqueIndex = -1;
        pCharInvenData.pCHT = pCHT;
        m_InnCharListSlot.SetData( pCharInvenData );
        
        // 등장시키기
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        // 꺼진다.
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }
}
