/*
 * Drives the arena hub, a frame panel with fifteen tabs, each showing one content window held as a
 * static on Main. InitGUI binds the frame, the close button and the tab buttons by NGUI ID once,
 * and caches the toggle, button and Arena_Lock components for tabs 15310 to 15324. Each tab click
 * calls OpenWindow with its ArenaWindowOpenType. OpenWindow shows the frame, checks only the
 * matching tab toggle, opens that type's content window and closes the other fourteen. CloseWindow
 * hides only the frame.
 */
using UnityEngine;

public class ArenaWindow : MonoBehaviour
{
    private GameObject m_MainPanel;

    /// <summary>
    /// One slot per tab: index i holds the component found on NGUI ID 15310 + i.
    /// </summary>
    private UIToggle[] m_TabToggles = new UIToggle[15];

    // tab button
    private UIButton[] m_TabBtns = new UIButton[15];

    /// <summary>
    /// Filled in InitGUI from the same fifteen tab objects as the toggles and buttons.
    /// </summary>
    private Arena_Lock[] m_ArenaLock = new Arena_Lock[15];
   
    /// <summary>
    /// Public. OpenWindow sets it true and CloseWindow sets it false, in step with the frame
    /// panel's active state.
    /// </summary>
    public bool m_isVisible = false;

    private UIInput m_SearchFriendNameInput;

    private bool m_bFirstOpen = true;

    private bool m_InitGUI = false;

    private ArenaWindowOpenType m_LastOpenArenaWindowOpenType;
    
    public void InitGUI()
    {
        // This guard makes repeated calls do nothing, so the button events are not bound a second
        // time.
        if(m_InitGUI == true) return;
        m_InitGUI = true;
                
        // The frame panel that OpenWindow shows and CloseWindow hides.
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(15300).gameObject;
        
        // Handlers are named by string, so each Click method below must keep the exact name given
        // here. IDs 15310 to 15324 are the fifteen tabs in order.
        NGUI_IDManager.SetButtonEvent(15301, this.gameObject, "CloseWindow");
        NGUI_IDManager.SetButtonEvent(15310, this.gameObject, "ClickDayDungeonBtn");
        NGUI_IDManager.SetButtonEvent(15311, this.gameObject, "ClickRaidBtn");
        NGUI_IDManager.SetButtonEvent(15312, this.gameObject, "ClickLogbridge");
        NGUI_IDManager.SetButtonEvent(15313, this.gameObject, "ClickPvPBtn");
        NGUI_IDManager.SetButtonEvent(15314, this.gameObject, "ClickInfinityDungeonBtn");
        NGUI_IDManager.SetButtonEvent(15315, this.gameObject, "ClickTestTowerBtn");
        NGUI_IDManager.SetButtonEvent(15316, this.gameObject, "ClickPrivateAzitBtn");
        NGUI_IDManager.SetButtonEvent(15317, this.gameObject, "ClickAzitBtn");
        NGUI_IDManager.SetButtonEvent(15318, this.gameObject, "ClickGuildBossBtn");
        NGUI_IDManager.SetButtonEvent(15319, this.gameObject, "ClickRubyDungeonBtn");
		NGUI_IDManager.SetButtonEvent(15320, this.gameObject, "ClickServerBattleBtn");
        NGUI_IDManager.SetButtonEvent(15321, this.gameObject, "Click5WinServerBattleBtn");
        NGUI_IDManager.SetButtonEvent(15322, this.gameObject, "ClickMaxDPSBattleBtn");
        NGUI_IDManager.SetButtonEvent(15323, this.gameObject, "ClickAvgDPSBattleBtn");
        NGUI_IDManager.SetButtonEvent(15324, this.gameObject, "ClickWorldBossBtn");
        
        // The bound is the array length, 15, so this covers IDs 15310 to 15324, the same tab
        // objects given button events above. Each tab's toggle, button and lock are read from that
        // one object.
        for(int i = 0; i < m_TabToggles.Length; ++i)
        {
            m_TabToggles[i] = NGUI_IDManager.FindInID<UIToggle>(15310+i);
            m_TabBtns[i] = NGUI_IDManager.FindInID<UIButton>(15310+i);
            m_ArenaLock[i] = NGUI_IDManager.FindInID<Arena_Lock>(15310+i); 
        }
    }
    
    /// <summary>
    /// Click methods are private and reached only through the names passed to SetButtonEvent. This
    /// one is tab 15311, and its Raid type is shown with the DefenseTown window.
    /// </summary>
    private void ClickRaidBtn()
    {
        OpenWindow(ArenaWindowOpenType.Raid);
    }
    
    /// <summary>
    /// Tab 15313, the fourth tab.
    /// </summary>
    private void ClickPvPBtn()
    {
        OpenWindow(ArenaWindowOpenType.PVP);
    }
    
    /// <summary>
    /// Tab 15317.
    /// </summary>
    private void ClickAzitBtn()
    {
        OpenWindow(ArenaWindowOpenType.Azit);
    }
    
    /// <summary>
    /// Tab 15318.
    /// </summary>
    private void ClickGuildBossBtn()
    {
        OpenWindow(ArenaWindowOpenType.GuildBoss);
    }
    
    /// <summary>
    /// Tab 15319.
    /// </summary>
    private void ClickRubyDungeonBtn()
    {
        OpenWindow(ArenaWindowOpenType.RubyDungeon);
    }    
    
    /// <summary>
    /// Tab 15320.
    /// </summary>
    private void ClickServerBattleBtn()
    {
        OpenWindow(ArenaWindowOpenType.ServerBattle);
    }
    
    /// <summary>
    /// Tab 15321. Its type is Server5WinBattle, which opens the five-win server battle map.
    /// </summary>
    private void Click5WinServerBattleBtn()
    {
        OpenWindow(ArenaWindowOpenType.Server5WinBattle);
    }

    /// <summary>
    /// Tab 15315.
    /// </summary>
    private void ClickTestTowerBtn()
    {
        OpenWindow(ArenaWindowOpenType.TestTower);
    }
    
    /// <summary>
    /// Tab 15316. Its type opens the private azit map, which is separate from the azit map opened
    /// by tab 15317.
    /// </summary>
    private void ClickPrivateAzitBtn()
    {
        OpenWindow(ArenaWindowOpenType.PrivateAzit);
    }
    
    /// <summary>
    /// Tab 15310, the first tab, so its toggle is checked only if DayDungeon converts to 0.
    /// </summary>
    private void ClickDayDungeonBtn()
    {
        OpenWindow(ArenaWindowOpenType.DayDungeon);
    }
    
    /// <summary>
    /// Tab 15314.
    /// </summary>
    private void ClickInfinityDungeonBtn()
    {
        OpenWindow(ArenaWindowOpenType.InfinityDungeon);
    }
    
    /// <summary>
    /// Tab 15312. The handler is spelled ClickLogbridge, and the enum member is LogBridge.
    /// </summary>
    private void ClickLogbridge()
    {
        OpenWindow(ArenaWindowOpenType.LogBridge);
    }
    
    /// <summary>
    /// Tab 15322.
    /// </summary>
    private void ClickMaxDPSBattleBtn()
    {
        OpenWindow(ArenaWindowOpenType.MaxDPSBattle);
    }
    
    /// <summary>
    /// Tab 15323.
    /// </summary>
    private void ClickAvgDPSBattleBtn()
    {
        OpenWindow(ArenaWindowOpenType.AvgDPSBattle);
    }
    
    /// <summary>
    /// Tab 15324, the last tab, so its toggle is checked only if WorldBoss converts to 14.
    /// </summary>
    private void ClickWorldBossBtn()
    {
        OpenWindow(ArenaWindowOpenType.WorldBoss);
    }
    
    /// <summary>
    /// Public, so other windows can open the hub straight onto a tab. It needs InitGUI to have run,
    /// since the panel and toggles are null before that.
    /// </summary>
    public void OpenWindow(ArenaWindowOpenType _ArenaWindowOpenType)
    {
        m_MainPanel.SetActive(true);
        m_isVisible=true;
                
        // The loop is bounded by m_TabBtns and indexes m_TabToggles, which both hold 15. Toggle i
        // is set true only when the type's integer value equals i, so each enum value must equal
        // its tab ID minus 15310. A value outside 0 to 14 leaves every toggle off.
        for(int i=0;i<m_TabBtns.Length;++i)
        {
            if((int)_ArenaWindowOpenType == i)
                m_TabToggles[i].value = true;
            else
                m_TabToggles[i].value = false;
            
        }

        // Every case opens one content window and closes the other fourteen, so switching tabs
        // leaves a single content window open. A new content window needs its CloseWindow call
        // added to every case. A type with no case still shows the frame and sets the toggles, but
        // changes no content window.
        switch(_ArenaWindowOpenType)
        {
        // Reached from tab 15310. Here the open call comes first, before the fourteen closes.
        case ArenaWindowOpenType.DayDungeon:        
            Main.m_DayDungeonWindow.OpenWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
            
        // Reached from tab 15311. Raid opens the DefenseTown window, the second in the list.
        case ArenaWindowOpenType.Raid:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.OpenWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
          
        // Reached from tab 15312 through ClickLogbridge. The Logbridge window is the third in the
        // list.
        case ArenaWindowOpenType.LogBridge:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.OpenWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
          
        // Reached from tab 15313. The PvP window is the fourth in the list.
        case ArenaWindowOpenType.PVP:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.OpenWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
        
        // Reached from tab 15314. The infinity dungeon window is the fifth in the list.
        case ArenaWindowOpenType.InfinityDungeon:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.OpenWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
            
        // Reached from tab 15315. The test tower window is the sixth in the list.
        case ArenaWindowOpenType.TestTower:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.OpenWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
        
        // Reached from tab 15316. The private azit map is the seventh in the list.
        case ArenaWindowOpenType.PrivateAzit:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.OpenWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
        
        // Reached from tab 15317. The azit map is the eighth in the list.
        case ArenaWindowOpenType.Azit:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.OpenWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
        
        // Reached from tab 15318. The guild boss window is the ninth in the list.
        case ArenaWindowOpenType.GuildBoss:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.OpenWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
        
        // Reached from tab 15319. The ruby dungeon window is the tenth in the list.
        case ArenaWindowOpenType.RubyDungeon:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.OpenWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;
            
        // Reached from tab 15320. The server battle map is the eleventh in the list.
        case ArenaWindowOpenType.ServerBattle:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow();
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.OpenWindow();
            Main.m_Server5WinBattleMapWindow.CloseWindow();
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();
            break;         
        // Reached from tab 15321. The five-win server battle map is the twelfth in the list.
        case ArenaWindowOpenType.Server5WinBattle:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow(); 
            Main.m_GuildBossWindow.CloseWindow();            
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();           
            Main.m_Server5WinBattleMapWindow.OpenWindow();    
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.CloseWindow();            
            break;
            
        // Reached from tab 15322. The max-DPS battle window is the thirteenth in the list.
        case ArenaWindowOpenType.MaxDPSBattle:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow(); 
            Main.m_GuildBossWindow.CloseWindow();            
            Main.m_RubyDungeonWindow.CloseWindow();
            Main.m_ServerBattleMapWindow.CloseWindow();           
            Main.m_Server5WinBattleMapWindow.CloseWindow();    
            Main.m_MaxDPSBattleWindow.OpenWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();            
            Main.m_WorldBossWindow.CloseWindow();            
            break;
        
        // Reached from tab 15323. The average-DPS battle window is the fourteenth in the list.
        case ArenaWindowOpenType.AvgDPSBattle:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow(); 
            Main.m_GuildBossWindow.CloseWindow();            
            Main.m_RubyDungeonWindow.CloseWindow();            
            Main.m_ServerBattleMapWindow.CloseWindow();           
            Main.m_Server5WinBattleMapWindow.CloseWindow();    
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.OpenWindow();
            Main.m_WorldBossWindow.CloseWindow();            
            break;
            
        // Reached from tab 15324. Here the open call comes last, after the fourteen closes.
        case ArenaWindowOpenType.WorldBoss:
            Main.m_DayDungeonWindow.CloseWindow();
            Main.m_DefenseTownWindow.CloseWindow();
            Main.m_LogbridgeWindow.CloseWindow();
            Main.m_PvPWindow.CloseWindow();
            Main.m_InfinityDungeonWindow.CloseWindow();
            Main.m_TestTowerWindow.CloseWindow();
            Main.m_PrivateAzitMapWindow.CloseWindow();
            Main.m_AzitMapWindow.CloseWindow(); 
            Main.m_GuildBossWindow.CloseWindow();
            Main.m_RubyDungeonWindow.CloseWindow();            
            Main.m_ServerBattleMapWindow.CloseWindow();           
            Main.m_Server5WinBattleMapWindow.CloseWindow();    
            Main.m_MaxDPSBattleWindow.CloseWindow();
            Main.m_AvgDPSBattleWindow.CloseWindow();
            Main.m_WorldBossWindow.OpenWindow();
            break;
        }
     }

     
    /// <summary>
    /// Hides only the frame and makes none of the fifteen CloseWindow calls, so the last content
    /// window opened keeps its own state.
    /// </summary>
    public void CloseWindow()
    {  
        m_MainPanel.SetActive(false);
        m_isVisible=false;
    }
    
}
