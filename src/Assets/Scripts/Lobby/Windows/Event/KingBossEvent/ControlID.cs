// Widget ids of the daily quest, PvP and private territory map windows: numbers of their own, above every id the code writes as a number.
public enum ControlID
{
	DayQuest_MainPanel = 94000,
	DayQuest_UIScrollView = 94001,
	DayQuest_Grid = 94002,
	DayQuest_SlotPrefab = 94003,
	DayQuest_CloseBtn = 94004,
	PVP_MainPanel = 94005,
	PVP_CloseBtn = 94006,
	PVP_LeftAttackCoolTimeLabel = 94007,
	PVP_MyCharSlot = 94008,
	PVP_PvP0CharSlot = 94009,
	PVP_ResetAttackTimeBtn = 94029,
	PrivateAzit_Map_DomainIcon0 = 94030,
	PrivateAzit_Map_CloseBtn = 94050,
	PrivateAzit_Map_LeftBattleTimeLabel = 94051,
	PrivateAzit_Map_LobbyLeftTimeBtn = 94052,
	PrivateAzit_Map_TodayWinCnt = 94053,
}
