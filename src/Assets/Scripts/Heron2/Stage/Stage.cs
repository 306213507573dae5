/*
 * Runs one battle session as a coroutine state machine driven by GAMEROOMSTATE. SetState(READY)
 * clears the battle and starts FSM. Each frame, FSM reads m_RoomState and runs that state's entry
 * block once, guarded by m_StateLoop, followed by per-frame work. READY sets up the UI, sends the
 * start request and spawns the sides. INTRO may show a talk. PLAYING moves the ally front line,
 * spawns enemy lines through the spawn coroutine for the stage type, and watches for defeat or
 * clear. GAMEOVER, STAGECLEAR and SHOWLEVELUP close the battle and send the end request for that
 * type. Update runs the time-attack countdown and a once-per-second damage report for shared-boss
 * modes, all through the global Main managers.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

using System;

/// <summary>
/// A MonoBehaviour, so Unity calls Update each frame. FSM and the spawn routines are started by
/// string name, and Unity can only stop such coroutines with StopCoroutine by the same name, which
/// Clear relies on.
/// </summary>
public class Stage : MonoBehaviour 
{
    /// <summary>
    /// Counts STAGECLEAR entries. Once it passes 10 it is reset and unused assets are unloaded, so
    /// the unload runs on every 11th clear.
    /// </summary>
    private int m_iUnloadUnusedAssetsCnt = 0;
    /// <summary>
    /// Table of the stage now being played, stored by OpenStage. FSM and the spawn coroutines read
    /// it without a null check, so it must be set before SetState(READY).
    /// </summary>
    public StageStateTable m_CurSST = null;
	/// <summary>
	/// Read by FSM once per frame to pick the case to run. It changes only through SetState.
	/// </summary>
	public GAMEROOMSTATE m_RoomState = GAMEROOMSTATE.NONE;

	
	public Heron m_EndLineBossHeron = null;

	/// <summary>
	/// False means the next FSM tick runs the current state's one-time entry block. SetState clears
	/// it, and each entry block sets it back to true.
	/// </summary>
	private bool m_StateLoop = false;

    bool m_isPlayable = false;

    /// <summary>
    /// Set true only after SpawnAllyGroup finishes. The defeat check needs it, so an ally side that
    /// has not spawned yet is not read as wiped out.
    /// </summary>
    private bool m_SpawnedAlly = false;
    /// <summary>
    /// Becomes true once the final enemy line has spawned or the monster table runs out. Every
    /// enemy spawn routine exits at once while it is set, and the clear check in PLAYING requires
    /// it.
    /// </summary>
    private bool m_SpawnedEnemyEnd = false;
    int m_LastSpawnLine = -1;
	
	
	/// <summary>
	/// Makes InitGUI a one-shot. It is not cleared anywhere in this class.
	/// </summary>
	private bool m_InitGUI = false;
	
	/// <summary>
	/// Chooses the UI layout, the spawn routine, the time limit, the intro and end handling, and
	/// the server end request inside FSM.
	/// </summary>
	public StageType m_StageType = StageType.Normal;
	
	/// <summary>
	/// When true, the 180-second idle reset is skipped, the result window hides its auto checkbox,
	/// and the start request sends isEliteDungeon=1.
	/// </summary>
	public bool m_isEliteDungeon = false;
    /// <summary>
    /// When true, intro and end talks are skipped for Normal stages, and stage names get the elite
    /// suffix.
    /// </summary>
    public bool m_isEliteNormalDungeon = false;

    /// <summary>
    /// Seconds left in the time attack. READY sets it to 60, or to 180 for InfinityDungeon, and
    /// UpdateTimeAttack counts it down.
    /// </summary>
    public ObscuredFloat m_fLeftTimeAttack = 30f;

	/// <summary>
	/// Set by SetState(READY) so that FSM waits 0.1 seconds once before its first tick. FSM clears
	/// it right after.
	/// </summary>
	private bool m_FSMStartDelay = false;
	
	/// <summary>
	/// Makes sure the boss warning shows at most once per battle. READY entry resets it.
	/// </summary>
	private bool m_isShowWarning = false;

	/// <summary>
	/// Time collected while in PLAYING and SHOWLEVELUP. For non-elite Normal and DayDungeon stages,
	/// going past 180 restarts the stage through READY.
	/// </summary>
	private float m_StagePauseTime = 0f;
	
	/// <summary>
	/// One throttle shared by every Report*Damage method. Only the method that matches m_StageType
	/// counts it down. STAGECLEAR sets it to -1 to force one final report.
	/// </summary>
	public float m_ChatUpdateLeftTime = 0f;

    bool m_isGameOverSendOnce = true;
    /// <summary>
    /// Lets the defeat or clear branch in PLAYING fire only once. It is reset on each PLAYING
    /// entry.
    /// </summary>
    bool m_bCheckClearOnce = true;

    /// <summary>
    /// Lets the intro tip for floor 10000 show once per Stage instance. It is cleared after the
    /// first showing and is never set back here.
    /// </summary>
    bool tipShowOnce = true;

    /// <summary>
    /// Character table index of the next InfinityDungeon boss. After each spawn it steps through
    /// 141..154, jumps from 155 to 174, runs 174..178, then wraps from 179 to 141. READY resets it
    /// to 141.
    /// </summary>
    int m_InfinityBossArrayIndex = 141;

    /// <summary>
    /// Adds one extra 1-second wait before the first PVP or LogBridge INTRO in the life of this
    /// instance. It is never reset here.
    /// </summary>
    bool m_PvPOnceActive = true;
    #region Start & Update
    /// <summary>
    /// Does nothing after the first call beyond returning early.
    /// </summary>
    public void InitGUI()
	{
		if(m_InitGUI == true)
		{
			return;
		}
		
		m_InitGUI = true;
	}
    /// <summary>
    /// Never returns null. With no stage open, it builds a new throwaway table with floor 0 and
    /// monster level 1 on each call, and does not store it.
    /// </summary>
    public StageStateTable GetCurStageTable()
    {
        if (m_CurSST == null)
        {
            StageStateTable l_Temp = new StageStateTable();
            l_Temp.m_Floor = 0;
            l_Temp.m_iMonsterLevel = 1;
            return l_Temp;
        }
        return m_CurSST;
    }
    /// <summary>
    /// Looks up the table for the floor just above the current one. It dereferences m_CurSST, so a
    /// stage must already be open.
    /// </summary>
    public StageStateTable FindNextStage()
    {
        int l_CurStage = m_CurSST.m_Floor + 1;

        StageStateTable l_ClickSST = Main.m_GameTableManager.Find_SST_Table(l_CurStage);

        return l_ClickSST;
    }

    /// <summary>
    /// Floors below 8000 must map to an area: area = floor / 10, so floor 425 gives area 42. The
    /// stage is refused if that area has no world-map entry or the entry's index is above 419.
    /// Floors from 8000 up skip this check. Every floor then needs at least one free material
    /// inventory slot. Each refusal posts a message and returns false.
    /// </summary>
    public bool CheckEnterStageEnable(StageStateTable _pSST)
    {
        if (_pSST.m_Floor < 8000)
        {
            int iArea = _pSST.m_Floor / 10;
            WorldMapTable pWMT = Main.m_GameTableManager.Find_WMT_Table(iArea);
            if (pWMT != null)
            {
                if (pWMT.m_Index > 419)
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(141)); 
                    return false;
                }
            }
            else
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(141)); 
                return false;
            }
        }

        if (Main.m_MaterialItemManager.GetiEmptySpace() <= 0)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(142));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only stores the table and switches the lobby to STAGE. The room state is left for the caller
    /// to advance.
    /// </summary>
    public void OpenStage(StageStateTable _pSST)
    {
        m_CurSST = _pSST;

        Main.m_Lobby.SetState(LOBBYSTATE.STAGE);
    }
	
	/// <summary>
	/// For STAGECLEAR, Update runs before m_RoomState changes. At that moment the state is still
	/// PLAYING, so the forced -1 throttle makes the matching damage report send right away, and the
	/// time attack gets one last tick.
	/// </summary>
	public void SetState(GAMEROOMSTATE _State)
	{
		if(_State == GAMEROOMSTATE.STAGECLEAR)
        {
            m_ChatUpdateLeftTime = -1f;
            Update();
        }

        // Clearing the loop flag before storing the state makes FSM run the new state's entry
        // block on its next tick.
        m_StateLoop = false;
        m_RoomState = _State;

        // READY restarts the whole battle. Clear stops any running FSM first, so only one FSM
        // runs, even when READY is requested from inside FSM by the idle timeout.
        if (_State == GAMEROOMSTATE.READY)
        {
            m_FSMStartDelay = true;
            Clear();
            StartCoroutine("FSM");
        }
        
       
	}


    /// <summary>
    /// Resets the battle manager and restores normal time scale. It then stops, by name, the FSM
    /// and the name-started spawn coroutines so that no earlier battle keeps spawning.
    /// </summary>
    public void Clear()
	{
        //타임스케일 A
        Main.m_BattleManager.Reset();
        Time.timeScale = 1f;

		StopCoroutine("FSM");
		StopCoroutine("SpawnEnemy");
        StopCoroutine("SpawnTestTowerEnemy");

		StopCoroutine("SpawnAllyGroup");
		StopCoroutine("SpawnPVPEnemyGroup");
		StopCoroutine("SpawnLogbridgeEnemyGroup");
	}
	
	/// <summary>
	/// Returns the state last set through SetState.
	/// </summary>
	public GAMEROOMSTATE GetState()
	{
		return m_RoomState;
	}


	
	#endregion
	#region 알리 스폰 & 적 스폰
	/// <summary>
	/// Spawns every ally group in four slots each, at list index group * 4 + slot, so group 1 slot
	/// 2 is index 6. After the slots come the princess skill or costume character and the group's
	/// pet. The routine pauses after each spawned character, which is why FSM waits on it in READY.
	/// </summary>
	IEnumerator SpawnAllyGroup()
	{
		// Cleared at the start so that the defeat check stays off until every ally is placed.
		m_SpawnedAlly = false;

        for (int iGroup = 0; iGroup < Main.m_BattleManager.m_AllyGroupCnt; iGroup++)
        {
			for (int iChar = 0; iChar < 4; iChar++)
			{
                int iIndex = iGroup * 4 + iChar;
				// This slot's character. A null here, or a duplicate found below, leaves the UI
				// slot linked to nothing.
				CharInvenData l_pCharInvenData = Main.m_BattleManager.m_AllyCharsList[iIndex];

				//중복 제거
				for(int jj =0; jj < iChar; jj++)
				{
					// A character whose index matches an earlier slot in the same group is
					// dropped, so each group fields a given character at most once. For example,
					// if slots 0 and 2 both hold index 57, only slot 0 spawns.
					if(Main.m_BattleManager.m_AllyCharsList[iGroup * 4 + jj] != null && Main.m_BattleManager.m_AllyCharsList[iIndex] != null)
					{
						if(Main.m_BattleManager.m_AllyCharsList[iGroup * 4 + jj].m_CharIndex == Main.m_BattleManager.m_AllyCharsList[iIndex].m_CharIndex)
						{
							l_pCharInvenData = null;
						}
					}
				}
		
				// Floor 10000 ignores the player's lineup and fills all four slots with a fixed
				// character table index, exp and grade.
				if(m_CurSST.m_Floor == 10000)
				{
					l_pCharInvenData = new CharInvenData();
					if(iChar == 0)
					{
						l_pCharInvenData.m_CharIndex = 157;
						l_pCharInvenData.m_CurExp = 57767;
						l_pCharInvenData.m_CurGrade = 5;
						l_pCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pCharInvenData.m_CharIndex);
					}
					if(iChar == 1)
					{
						l_pCharInvenData.m_CharIndex = 105;
						l_pCharInvenData.m_CurExp = 57767;
						l_pCharInvenData.m_CurGrade = 5;
						l_pCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pCharInvenData.m_CharIndex);
					}
					if(iChar == 2)
					{
						l_pCharInvenData.m_CharIndex = 41;
						l_pCharInvenData.m_CurExp = 57767;
						l_pCharInvenData.m_CurGrade = 5;
						l_pCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pCharInvenData.m_CharIndex);
					}
					if(iChar == 3)
					{
						l_pCharInvenData.m_CharIndex = 100;
						l_pCharInvenData.m_CurExp = 57767;
						l_pCharInvenData.m_CurGrade = 5;
						l_pCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pCharInvenData.m_CharIndex);
					}
				}
				if(l_pCharInvenData != null)
				{
                    // The new character joins group iGroup. Its skill button and state window go
                    // to the same flat index used to read the list.
                    Heron pHeron = Main.m_BattleManager.AddChar(l_pCharInvenData, true, iGroup);
                    Main.m_StageWindowManager.LinkAllySkillBtn(pHeron, iIndex);
                    Main.m_StageWindowManager.LinkAllyStateWindow(pHeron, iIndex);

                    // Only group 0 is linked to the stage and day-dungeon result windows, by slot
                    // 0..3.
                    if (iGroup == 0)
                    {
                        Main.m_StageResultWindow.LinkStateWindow(pHeron, iChar);
                        Main.m_DayDungeonResultWindow.LinkStateWindow(pHeron, iChar);
                    }

					// Pauses between spawned characters: 0.1 seconds in TestTower and 0.5 seconds
					// elsewhere. Empty slots add no pause.
					if(Main.m_Stage.m_StageType == StageType.TestTower)
					{
						yield return new WaitForSeconds(0.1f);
					}
					else
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }
                else
                {
                    Main.m_StageWindowManager.LinkAllySkillBtn(null, iIndex);
                    Main.m_StageWindowManager.LinkAllyStateWindow(null, iIndex);

                    if (iGroup == 0)
                    {
                        Main.m_StageResultWindow.LinkStateWindow(null, iChar);
                        Main.m_DayDungeonResultWindow.LinkStateWindow(null, iChar);
                    }
                }
            }
			// LogBridge and PVP get no princess skill or costume character on the ally side.
			if(Main.m_Stage.m_StageType == StageType.LogBridge || Main.m_Stage.m_StageType == StageType.PVP)
			{
				
			}
			else
			{
				
				// Floor 10000 uses a fixed mix table entry for the princess skill. Other floors
				// use the part-max lookup for this group.
				MaterialMixTable l_pDressItem = null; //각인
                //pvp용으로만 남겨놓고 나머지는 전부 최대치로 넣어준다
				if(m_CurSST.m_Floor == 10000)
				{
					l_pDressItem = Main.m_GameTableManager.Find_MIX_Table(92);
					Main.m_StageWindowManager.InitAllyPrincessSkill(l_pDressItem, iGroup);
				}
				else
				{
					l_pDressItem = Main.m_GameTableManager.Find_PartMaxMIX_Table(true, iGroup, ArmyType.Princess, 0);
					Main.m_StageWindowManager.InitAllyPrincessSkill(l_pDressItem, iGroup);
				}
				
				// Group 0 on normal floors also adds the character from the equipped princess
				// costume entry to group 0. It has no unique index and starts at 0 exp.
				if(iGroup == 0 && m_CurSST.m_Floor != 10000)
				{
					l_pDressItem = Main.m_GameTableManager.Find_MIX_Table(Main.m_CharacterManager.m_CurPrincessCostumIndex);
					
					CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pDressItem.m_iResultTypeArryIndex);
					if (l_pCHT != null)
	                {
	                    CharInvenData l_pTempCharInvenData = new CharInvenData();
	                    l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
	                    l_pTempCharInvenData.m_CurExp = (int)0;
	                    l_pTempCharInvenData.m_UniqueIndex = -1;
	                    l_pTempCharInvenData.pCHT = l_pCHT;
	
	                    Main.m_BattleManager.AddChar(l_pTempCharInvenData, true, 0);
	                }
				}
			}
	
			//펫 셋팅 공주만 끝
	        PetTable l_pPET = Main.m_GameTableManager.Find_PET_Table(Main.m_BattleManager.m_PetIndex[iGroup]);
	        // The pet for group iGroup is read from m_PetIndex[iGroup] with exp m_PetExp[iGroup].
	        // Pets are always added to group 0, whichever group owns them.
	        if (l_pPET != null)
	        {
	            CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pPET.m_iCHT_Index);
	            if (l_pCHT != null)
	            {
	                CharInvenData l_pTempCharInvenData = new CharInvenData();
	                l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
					l_pTempCharInvenData.m_CurExp = (int)Main.m_BattleManager.m_PetExp[iGroup];
	                l_pTempCharInvenData.m_UniqueIndex = -1;
	                l_pTempCharInvenData.pCHT = l_pCHT;
	                l_pTempCharInvenData.m_pPET = l_pPET;
	
	                Main.m_BattleManager.AddChar(l_pTempCharInvenData, true, 0);
	            }
	        }
		}

		// Set only after every group is placed, which turns on the defeat check in PLAYING.
		m_SpawnedAlly = true;
    }

	/// <summary>
	/// Spawns the whole PVP enemy roster at once, in READY before the allies. It follows the same
	/// slot and duplicate rules as SpawnAllyGroup, but reads the enemy list and leaves a 0.1-second
	/// gap. It returns early if spawning already ended or the front line is negative.
	/// </summary>
	IEnumerator SpawnPVPEnemyGroup()
	{
		//스폰이 이미 끝났으면 그냥 리턴
		if(m_SpawnedEnemyEnd == true)
		{
			yield break;
		}
		//최전선이 셋팅이 안되었으면 리턴
		if(Main.m_BattleManager.m_fCurAllyFrontLine < 0)
		{
			yield break;
		}
		
        for (int iGroup = 0; iGroup < Main.m_BattleManager.m_EnemyGroupCnt; iGroup++)
        {
            for (int iChar = 0; iChar < 4; iChar++)
            {
                int iIndex = iGroup * 4 + iChar;
				CharInvenData l_pCharInvenData = Main.m_BattleManager.m_EnemyCharsList[iIndex];

				//중복 제거
				for(int jj =0; jj < iChar; jj++)
				{
					if(Main.m_BattleManager.m_EnemyCharsList[iGroup * 4 + jj] != null && Main.m_BattleManager.m_EnemyCharsList[iIndex] != null)
					{
						if(Main.m_BattleManager.m_EnemyCharsList[iGroup * 4 + jj].m_CharIndex == Main.m_BattleManager.m_EnemyCharsList[iIndex].m_CharIndex)
						{
							l_pCharInvenData = null;
						}
					}
				}
		
                
                // Enemies use the same flat index for their skill button and state window, so slot
                // (1,3) maps to 7.
                if (l_pCharInvenData != null)
                {
                    Heron l_pHeron = Main.m_BattleManager.AddChar(l_pCharInvenData, false, iGroup);
                    Main.m_StageWindowManager.LinkEnemySkillBtn(l_pHeron, iIndex);
                    Main.m_StageWindowManager.LinkEnemyStateWindow(l_pHeron, iIndex);

					yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    Main.m_StageWindowManager.LinkEnemySkillBtn(null, iIndex);
                    Main.m_StageWindowManager.LinkEnemyStateWindow(null, iIndex);
                }
            }
			
			// The enemy princess skill is set up once for each enemy group, with no costume
			// character.
			MaterialMixTable l_pDressItem = Main.m_GameTableManager.Find_PartMaxMIX_Table(false, iGroup, ArmyType.Princess, 0);
			Main.m_StageWindowManager.InitEnemyPrincessSkill(l_pDressItem);
			
	        // Enemy pets sit four entries after the ally pets. For example, enemy group 0 reads
	        // m_PetIndex[4] and m_PetExp[4]. They are added to enemy group 0.
	        PetTable l_pPET = Main.m_GameTableManager.Find_PET_Table(Main.m_BattleManager.m_PetIndex[iGroup+4]);
	        if (l_pPET != null)
	        {
	            CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pPET.m_iCHT_Index);
	            if (l_pCHT != null)
	            {
	                CharInvenData l_pTempCharInvenData = new CharInvenData();
	                l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
					l_pTempCharInvenData.m_CurExp = (int)Main.m_BattleManager.m_PetExp[iGroup+4];
	                l_pTempCharInvenData.m_UniqueIndex = -1;
	                l_pTempCharInvenData.pCHT = l_pCHT;
	
	                Main.m_BattleManager.AddChar(l_pTempCharInvenData, false, 0);
	            }
	        }
		}
		
		// Marks the enemy side as finished so that the clear check in PLAYING can fire once they
		// are all dead.
		m_SpawnedEnemyEnd = true;
	}
	
	/// <summary>
	/// Runs the same roster spawn as SpawnPVPEnemyGroup, started from READY for LogBridge stages.
	/// </summary>
	IEnumerator SpawnLogbridgeEnemyGroup()
	{
		//스폰이 이미 끝났으면 그냥 리턴
		if(m_SpawnedEnemyEnd == true)
		{
			yield break;
		}
		
		//최전선이 셋팅이 안되었으면 리턴
		if(Main.m_BattleManager.m_fCurAllyFrontLine < 0)
		{
			yield break;
		}
		
        for (int iGroup = 0; iGroup < Main.m_BattleManager.m_EnemyGroupCnt; iGroup++)
        {
            for (int iChar = 0; iChar < 4; iChar++)
            {
                int iIndex = iGroup * 4 + iChar;
				CharInvenData l_pCharInvenData = Main.m_BattleManager.m_EnemyCharsList[iIndex];

				//중복 제거
				for(int jj =0; jj < iChar; jj++)
				{
					if(Main.m_BattleManager.m_EnemyCharsList[iGroup * 4 + jj] != null && Main.m_BattleManager.m_EnemyCharsList[iIndex] != null)
					{
						if(Main.m_BattleManager.m_EnemyCharsList[iGroup * 4 + jj].m_CharIndex == Main.m_BattleManager.m_EnemyCharsList[iIndex].m_CharIndex)
						{
							l_pCharInvenData = null;
						}
					}
				}
		
                
                if (l_pCharInvenData != null)
                {
                    Heron l_pHeron = Main.m_BattleManager.AddChar(l_pCharInvenData, false, iGroup);
                    Main.m_StageWindowManager.LinkEnemySkillBtn(l_pHeron, iIndex);
                    Main.m_StageWindowManager.LinkEnemyStateWindow(l_pHeron, iIndex);

					yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    Main.m_StageWindowManager.LinkEnemySkillBtn(null, iIndex);
                    Main.m_StageWindowManager.LinkEnemyStateWindow(null, iIndex);
                }
            }
			
			MaterialMixTable l_pDressItem = Main.m_GameTableManager.Find_PartMaxMIX_Table(false, iGroup, ArmyType.Princess, 0);
			Main.m_StageWindowManager.InitEnemyPrincessSkill(l_pDressItem);
			
	        PetTable l_pPET = Main.m_GameTableManager.Find_PET_Table(Main.m_BattleManager.m_PetIndex[iGroup+4]);
	        if (l_pPET != null)
	        {
	            CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(l_pPET.m_iCHT_Index);
	            if (l_pCHT != null)
	            {
	                CharInvenData l_pTempCharInvenData = new CharInvenData();
	                l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
					l_pTempCharInvenData.m_CurExp = (int)Main.m_BattleManager.m_PetExp[iGroup+4];
	                l_pTempCharInvenData.m_UniqueIndex = -1;
	                l_pTempCharInvenData.pCHT = l_pCHT;
	
	                Main.m_BattleManager.AddChar(l_pTempCharInvenData, false, 0);
	            }
	        }
		}
		
		m_SpawnedEnemyEnd = true;
	}

    IEnumerator SpawnTestTowerEnemy()
    {
        //스폰이 이미 끝났으면 그냥 리턴
        if (m_SpawnedEnemyEnd == true)
        {
            yield break;
        }

        //최전선이 셋팅이 안되었으면 리턴
        if (Main.m_BattleManager.m_fCurAllyFrontLine < 0)
        {
            yield break;
        }

        MonsterGroupTable l_pMGT = Main.m_GameTableManager.Find_MGT_Table(m_CurSST.m_iMGT_Index);

        int iCurLine = 0;
        iCurLine = (int)((Main.m_BattleManager.m_fCurAllyFrontLine) / 1900f);

        if (iCurLine > m_LastSpawnLine)
        {
            m_LastSpawnLine = iCurLine;
            // Reaching an index past the table's lines, or a line with no monsters, ends enemy
            // spawning for the battle.
            if (iCurLine >= l_pMGT.m_MonsterLines.Count)
            {
                m_SpawnedEnemyEnd = true;
                yield break;
            }

            MGTLine l_pLine = l_pMGT.m_MonsterLines[iCurLine];

            if (l_pLine.m_MonsterIndexes.Count <= 0)
            {
                m_SpawnedEnemyEnd = true;
                yield break;
            }

            Main.m_StageWindowManager.ShowWave(iCurLine + 1);

            for (int iLine = 0; iLine < l_pLine.m_MonsterIndexes.Count; iLine++)
            {
                // Each monster spawns after a 0.5-second pause, and FSM waits on the whole line.
                yield return new WaitForSeconds(0.5f);

                int iMonsterIndex = l_pLine.m_MonsterIndexes[iLine];

                // On the end line, the boss warning stays up for 2.2 seconds before the first
                // monster only. The m_isShowWarning flag blocks repeats.
                if (l_pLine.m_isEndLine == true)
                {
                    if (m_isShowWarning == false)
                    {
                        m_isShowWarning = true;

                        Main.m_StageWindowManager.OpenBossWarning();
                        yield return new WaitForSeconds(2.2f);
                        Main.m_StageWindowManager.CloseBossWarning();
                    }
                }

                // For Raid, every monster in the line is replaced by the current raid boss's
                // character index.
                if (m_StageType == StageType.Raid)
                    iMonsterIndex = Main.m_DefenseTownWindow.m_CurRaidBossTable.m_BossCHTIndex;

                CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(iMonsterIndex);
                if (l_pCHT != null)
                {
                    CharInvenData l_pTempCharInvenData = new CharInvenData();
                    l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
                    l_pTempCharInvenData.m_CurExp = (int)0;
                    l_pTempCharInvenData.m_CurGrade = l_pCHT.m_DefaultGrade;
                    l_pTempCharInvenData.m_UniqueIndex = -1;
                    l_pTempCharInvenData.pCHT = l_pCHT;

                    // The last argument tells the battle manager whether this monster belongs to
                    // the end line.
                    Main.m_BattleManager.AddChar(l_pTempCharInvenData, false, 0, l_pLine.m_isEndLine);
                }
            }

            // Spawning the end line finishes the enemy side.
            if (l_pLine.m_isEndLine)
            {
                m_SpawnedEnemyEnd = true;
                yield break;
            }
        }
    }

	/// <summary>
	/// Shared enemy-line spawner for most stage types, called on each PLAYING tick while FSM waits
	/// on it. Like the TestTower version, it spawns a line only when the computed index passes
	/// m_LastSpawnLine, and it ends on the end line or an empty or out-of-range line.
	/// </summary>
	IEnumerator SpawnEnemy()
	{
		//스폰이 이미 끝났으면 그냥 리턴
		if(m_SpawnedEnemyEnd == true)
		{
			yield break;
		}
		//최전선이 셋팅이 안되었으면 리턴
		if(Main.m_BattleManager.m_fCurAllyFrontLine < 0)
		{
			yield break;
		}

        // On floor 10000 the first call shows intro tip 0. tipShowOnce stops it from showing
        // again.
        if (m_CurSST.m_Floor == 10000 && tipShowOnce)
        {
            Main.m_StageWindowManager.ShowIntroTip(0);
            tipShowOnce = false;
        }

		MonsterGroupTable l_pMGT = Main.m_GameTableManager.Find_MGT_Table(m_CurSST.m_iMGT_Index);

		int iCurLine = 0;

		// Raid uses front line / 1000 - 1, so 2500 gives 1 and anything under 1000 gives -1, which
		// spawns nothing. DayDungeon and RubyDungeon use / 500 - 1, so 1200 gives 1. Every other
		// type uses / 1900 with no offset.
		if(Main.m_Stage.m_StageType == StageType.Raid)
		{
			iCurLine = (int)(Main.m_BattleManager.m_fCurAllyFrontLine / 1000) - 1 ;
		}
		else if(Main.m_Stage.m_StageType == StageType.DayDungeon
			|| Main.m_Stage.m_StageType == StageType.RubyDungeon)
		{
			iCurLine = (int)(Main.m_BattleManager.m_fCurAllyFrontLine / 500) - 1 ;
		}
		else
		{
			iCurLine = (int)((Main.m_BattleManager.m_fCurAllyFrontLine)/1900f);
		}
		
		if(iCurLine > m_LastSpawnLine)
		{
			m_LastSpawnLine = iCurLine;
			if(iCurLine >= l_pMGT.m_MonsterLines.Count)
			{
				m_SpawnedEnemyEnd = true;
				yield break;
			}

			MGTLine l_pLine = l_pMGT.m_MonsterLines[iCurLine];
	
			if(l_pLine.m_MonsterIndexes.Count <= 0)
			{
				m_SpawnedEnemyEnd = true;
				yield break;
			}

            Main.m_StageWindowManager.ShowWave(iCurLine + 1);

			for(int iLine = 0; iLine < l_pLine.m_MonsterIndexes.Count; iLine++)
			{
                yield return new WaitForSeconds(0.5f);

				int iMonsterIndex = l_pLine.m_MonsterIndexes[iLine];
				
				if(l_pLine.m_isEndLine == true)
				{
					if(m_isShowWarning == false)
					{
						m_isShowWarning = true;
                        
						Main.m_StageWindowManager.OpenBossWarning();

						// TestTower shortens the boss warning to 0.1 seconds. Every other type
						// keeps it up for 2.2 seconds.
						if(Main.m_Stage.m_StageType == StageType.TestTower)
						{
							yield return new WaitForSeconds(0.1f);
						}
						else
						{
                            yield return new WaitForSeconds(2.2f);
                        }

                        Main.m_StageWindowManager.CloseBossWarning();
					}
				}
				
				if (m_StageType == StageType.Raid)
					iMonsterIndex = Main.m_DefenseTownWindow.m_CurRaidBossTable.m_BossCHTIndex;

				// On a Normal stage whose table names a special boss, an end-line monster with a
				// fourth skill set (not -1) is swapped for that special boss index.
				if(m_StageType == StageType.Normal && m_CurSST.m_SpecialBossIndex != -1 && l_pLine.m_isEndLine == true)
				{
					CharTable pCHT = Main.m_GameTableManager.Find_CHT_Table(iMonsterIndex);
					//고유 지정 보스로 설정한 경우
					if (pCHT.m_SkillIndexs[3] != -1)
						iMonsterIndex = m_CurSST.m_SpecialBossIndex;
				}

                // On floor 10000, an end-line monster with a fourth skill set is swapped for
                // character index 155.
                if (m_CurSST.m_Floor == 10000 && l_pLine.m_isEndLine == true)
                {
                    CharTable pCHT = Main.m_GameTableManager.Find_CHT_Table(iMonsterIndex);
                    //고유 지정 보스로 설정한 경우
                    if (pCHT.m_SkillIndexs[3] != -1)
                        iMonsterIndex = 155;
                }

                // WorldBoss replaces every monster in the line with the boss from the world boss
                // table at the window's current level.
                if (m_StageType == StageType.WorldBoss)
                {
                    WorldBossTable pWBT = Main.m_GameTableManager.Find_WBT_Table(Main.m_WorldBossWindow.m_WorldBossLevel);
                    iMonsterIndex = pWBT.m_BossIndex;
                }

				CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(iMonsterIndex);
				if(l_pCHT != null)
				{
					CharInvenData l_pTempCharInvenData = new CharInvenData();
					l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
					l_pTempCharInvenData.m_CurExp = (int)0;
					l_pTempCharInvenData.m_CurGrade = l_pCHT.m_DefaultGrade;
					l_pTempCharInvenData.m_UniqueIndex = -1;
					l_pTempCharInvenData.pCHT = l_pCHT;
					
					Main.m_BattleManager.AddChar(l_pTempCharInvenData, false, 0, l_pLine.m_isEndLine);
				}
			}
			
			if(l_pLine.m_isEndLine)
			{
				m_SpawnedEnemyEnd = true;
				yield break;
			}
		}
	}



    /// <summary>
    /// InfinityDungeon spawner. It does nothing while any enemy is alive. Once the field is empty,
    /// it raises the last-kill boss level by 10, spawns the next boss from the cycling index, then
    /// spawns four fixed monsters one second apart. It never sets m_SpawnedEnemyEnd, and the clear
    /// check skips InfinityDungeon, so these battles end through the timer or defeat.
    /// </summary>
    IEnumerator SpawnInfinityEnemy()
    {
        //스폰이 이미 끝났으면 그냥 리턴
        if (m_SpawnedEnemyEnd == true)
        {
            yield break;
        }
        //최전선이 셋팅이 안되었으면 리턴
        if (Main.m_BattleManager.m_fCurAllyFrontLine < 0)
        {
            yield break;
        }

        if (!Main.m_BattleManager.isAliveGroup(false))
        {

            InfinityDungeonBossData L_iifi = Main.m_InfinityDungeonWindow.m_InfinityDungeonBossData;
            L_iifi.m_iLastKillBossLevel += 10;

            if (true)
            {
                // The boss is read before the index moves on. For example, index 154 spawns and
                // the index becomes 155, which then jumps to 174.
                CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(m_InfinityBossArrayIndex);
                
                m_InfinityBossArrayIndex++;

                if (m_InfinityBossArrayIndex == 155)
                    m_InfinityBossArrayIndex = 174;

                if (m_InfinityBossArrayIndex == 179)
                    m_InfinityBossArrayIndex = 141;

                if (l_pCHT != null)
                {
                    CharInvenData l_pTempCharInvenData = new CharInvenData();
                    l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
                    l_pTempCharInvenData.m_CurExp = (int)0;
                    l_pTempCharInvenData.m_CurGrade = l_pCHT.m_DefaultGrade;
                    l_pTempCharInvenData.m_UniqueIndex = -1;
                    l_pTempCharInvenData.pCHT = l_pCHT;

                    Main.m_BattleManager.AddChar(l_pTempCharInvenData, false, 0);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                CharTable l_pCHT = Main.m_GameTableManager.Find_CHT_Table(128); //워토끼 입니다 
                if (l_pCHT != null)
                {
                    CharInvenData l_pTempCharInvenData = new CharInvenData();
                    l_pTempCharInvenData.m_CharIndex = l_pCHT.m_Index;
                    l_pTempCharInvenData.m_CurExp = (int)0;
                    l_pTempCharInvenData.m_CurGrade = l_pCHT.m_DefaultGrade;
                    l_pTempCharInvenData.m_UniqueIndex = -1;
                    l_pTempCharInvenData.pCHT = l_pCHT;

                    Main.m_BattleManager.AddChar(l_pTempCharInvenData, false, 0);
                }

                // FSM waits on this coroutine, so each wave holds up PLAYING for about four scaled
                // seconds.
                yield return new WaitForSeconds(1.0f);
            }
        }
    }

	/// <summary>
	/// Loops forever, one iteration per end of frame. It switches on m_RoomState and yields to
	/// nested coroutines, during which no other state work runs. Clear or a new SetState(READY)
	/// stops it by name.
	/// </summary>
	IEnumerator FSM()
	{
		// Only the first tick after SetState(READY) gets this 0.1-second delay.
		if(m_FSMStartDelay == true)
		{
			m_FSMStartDelay = false;
			
			yield return new WaitForSeconds(0.1f);
		}
		
		while(true)
		{
			// Waiting for the end of frame lets same-frame Update work, such as the time-attack
			// countdown, finish before the state is read.
			yield return new WaitForEndOfFrame();
			switch(m_RoomState)
			{
				case GAMEROOMSTATE.NONE:
				{
					break;
				}
				case GAMEROOMSTATE.READY:
				{
					// READY entry block. It resets per-battle counters and UI, sets the time limit
					// and camera, runs the type-specific start request, then spawns the PVP or
					// LogBridge enemies and the allies. The next tick takes the else branch.
					if(m_StateLoop == false)
                    {
                        m_StateLoop = true;
						
						Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice = 0;
						Main.m_BattleManager.m_ClientStageStartInfo.m_ReportAttackValue = 0;
						
						// Refreshes both potion buttons after the potion spend was zeroed.
						for(int i =0; i < 2; i++)
						{
							Main.m_StageWindowManager.m_StagePotionBtn[i].SetData();
						}
						Main.m_StageWindowManager.UpdatePotionBtns();
						

                        m_InfinityBossArrayIndex = 141;

						Main.m_StageWindowManager.UpdateStageBossHP(null, false);
						
						Main.m_DamageNumManager.SetLayerType();
						Main.m_StageWindowManager.ResetBossSkill();
						m_isShowWarning = false;
						Main.m_LobbyWindowManager.ShowGoldPanel(false);
						Main.m_StageWindowManager.CloseBossWarning();
						Main.m_StageWindowManager.HideStageIntro();
						Main.m_DeckWindowManager.CloseWindow();
						Main.m_ArenaWindow.CloseWindow(); //낮은 확률로 안닫히는 현상 발생

						Main.m_AutoWindow.SetUI(m_StageType);

                      //타임스케일 B
						Time.timeScale = Main.m_StageWindowManager.m_CurBoostTimeScale;
						

						// Time scale was just set to the boost value. Every type starts at 60
						// seconds, and InfinityDungeon overrides it to 180. UpdateTimeAttack only
						// counts down for certain types.
						m_fLeftTimeAttack = 60f;
						Main.m_StageWindowManager.UpdateTimeAttack(m_fLeftTimeAttack);
						
						if(Main.m_Stage.m_StageType == StageType.Normal)
						{
							if(m_CurSST.m_Floor != 10000)
							{
								m_fLeftTimeAttack = 60f;
								Main.m_StageWindowManager.UpdateTimeAttack(m_fLeftTimeAttack);
							}
						}
						if(Main.m_Stage.m_StageType == StageType.GuildBoss)
						{
							m_fLeftTimeAttack = 60f;
							Main.m_StageWindowManager.UpdateTimeAttack(m_fLeftTimeAttack);
						}
						if(Main.m_Stage.m_StageType == StageType.MaxDPSBattle
						   || Main.m_Stage.m_StageType == StageType.AvgDPSBattle)
						{
							m_fLeftTimeAttack = 60f;
							Main.m_StageWindowManager.UpdateTimeAttack(m_fLeftTimeAttack);
						}
                        if (Main.m_Stage.m_StageType == StageType.WorldBoss)
                        {
                            m_fLeftTimeAttack = 60f;
                            Main.m_StageWindowManager.UpdateTimeAttack(m_fLeftTimeAttack);
                        }

						if(Main.m_Stage.m_StageType == StageType.InfinityDungeon)
						{
							m_fLeftTimeAttack = 180f;
							Main.m_StageWindowManager.UpdateTimeAttack(m_fLeftTimeAttack);
						}

						// Default camera size. Raid widens it to 1.5 below.
						Main.m_BattleMapManager.m_BattleCamera.orthographicSize = 1f;

						Main.m_UsePotionWindow.CloseBuffWindow();

						Main.m_StageWindowManager.ShowTimeAttack();

						// Sets the UI for each type and waits for any server start request. A
						// Normal stage on floor 10000 skips the server and only resets group info.
						switch(m_StageType)
						{
							case StageType.Normal:
							{
								Main.m_StageWindowManager.SetStageTypeNormalUI();

								if(m_CurSST.m_Floor == 10000)
								{
									Main.m_BattleManager.ResetGroupInfo();
								}
								else
								{
									yield return StartCoroutine("REQ_StartStage");
								}
								
								break;
							}
							case StageType.Raid:
							{
								Main.m_BattleMapManager.m_BattleCamera.orthographicSize = 1.5f;

								Main.m_StageWindowManager.m_CurDPSLabel.text = string.Empty;
								Main.m_StageWindowManager.SetStageTypeRaidUI();
								break;
							}
							case StageType.PVP:
							{
								Main.m_StageWindowManager.SetStageTypePvPUI();

								yield return StartCoroutine(Main.m_PVPManager.REQ_StartPVP());
								break;
							}
							case StageType.Azit:
							case StageType.TestAzit:
							case StageType.ServerBattle:
							case StageType.PrivateAzit:
                            case StageType.Server5WinBattle:
                            case StageType.GuildBoss:
                            {
                                Main.m_StageWindowManager.SetStageTypeAzitUI();
								break;
							}
							case StageType.LogBridge:
							{
								Main.m_StageWindowManager.SetStageTypeLogBridgeUI();
								
								yield return StartCoroutine(Main.m_LogBridgeManager.REQ_startlogbridge());
								break;
							}
							case StageType.InfinityDungeon:
							{
								Main.m_StageWindowManager.m_CurDPSLabel.text = string.Empty;
								Main.m_StageWindowManager.SetStageTypeRaidUI();
								break;
							}
							case StageType.DayDungeon:
							{
								Main.m_StageWindowManager.SetStageTypeNormalUI();
								yield return StartCoroutine(Main.m_DayDungeonWindow.REQ_StartDayDungeon());
								break;
							}
						case StageType.RubyDungeon:
							{
								Main.m_StageWindowManager.SetStageTypeRubyDungeonUI();
								break;
							}
						case StageType.TestTower:
                            {
                                Main.m_StageWindowManager.SetStageTypeTestTowerUI();
								break;
							}
						case StageType.MaxDPSBattle:
							{
								Main.m_StageWindowManager.SetStageTypeRaidUI();
								break;
							}
						case StageType.AvgDPSBattle:
							{
								Main.m_StageWindowManager.SetStageTypeRaidUI();
								break;
							}
                        case StageType.WorldBoss:
                            {
                                Main.m_StageWindowManager.SetStageTypeRaidUI();
                                break;
                            }
                        }

						// Applies artifact state from the user's equip data before anyone spawns.
						Main.m_BattleManager.SetArtifactState(true, 0, Main.m_UserData.m_EquipHaveStateServerData);

						Main.m_StageWindowManager.SetNameUI();
						
						m_SpawnedAlly = false;
						m_LastSpawnLine = -1;
						m_SpawnedEnemyEnd = false;

						// Resets the in-game gold gained and seeds the running total from the
						// current gold.
						Main.m_UserData.m_InGamePlusGoldController.ResetValue();
						Main.m_UserData.m_InGameTotalGoldController.SetValue(Main.m_UserData.m_GoldController.GetValue());

						
						Main.m_StageWindowManager.SettingStageBG();

						Main.m_StageWindowManager.OpenWindow();
						Main.m_LobbyWindowManager.CloseWindow();

						// PVP and LogBridge spawn their full enemy roster here, before the allies.
						// PLAYING does not spawn enemies for them.
						switch(m_StageType)
						{
							case StageType.PVP:
							{
								yield return StartCoroutine("SpawnPVPEnemyGroup");
								break;
							}
							case StageType.LogBridge:
							{
								yield return StartCoroutine("SpawnLogbridgeEnemyGroup");
								break;
							}
						}
						
	                    yield return StartCoroutine("SpawnAllyGroup");
                    }
					else
                    {
                        // Second READY tick. It waits 3.8 seconds for Raid, 0.1 for TestTower and
                        // 1.0 otherwise, then moves to INTRO.
                        if(m_StageType == StageType.Raid)
						{
							yield return new WaitForSeconds(3.8f);
						}
						else if(Main.m_Stage.m_StageType == StageType.TestTower)
						{
							yield return new WaitForSeconds(0.1f);
						}
						else
                        {
                            yield return new WaitForSeconds(1.0f);
                        }
						
						if(m_StageType == StageType.PVP || m_StageType == StageType.LogBridge)
						{
							if(m_PvPOnceActive == true)
							{
								m_PvPOnceActive = false;
								yield return new WaitForSeconds(1.0f);
							}
						}

                        Main.m_Stage.SetState(GAMEROOMSTATE.INTRO);
                    }
					break;
				}
				// Normal stages that are not elite-normal may open the intro talk. With the
				// NOReplayTalk option on, the talk shows only if it has more than one entry and
				// the floor is above the highest cleared floor: max clear 120 shows it on floor
				// 121 and skips it on floor 120. With the option off, any talk with more than one
				// entry shows. While a talk is open, this code leaves the state at INTRO.
				case GAMEROOMSTATE.INTRO:
	            {
	                if (m_StateLoop == false)
	                {
	                    m_StateLoop = true;
						
						switch(m_StageType)
						{
							case StageType.Normal:
							{
								if(Main.m_Stage.m_isEliteNormalDungeon == false)
								{
	                           		if(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.NOReplayTalk))
	                           		{
	                           			if (m_CurSST.StageIntroTalk[Main.m_UserData.m_SelectedLanguageIndex].Count > 1
	                           				&& m_CurSST.m_Floor >= Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1 ) // 반복된 클리어는 스킵
										{
											Main.m_SFXManager.PlaySound("Lobby", false, 1.0f);
	                           			    Main.m_TalkWindowManager.OpenWindow(TalkType.StageIntro, m_CurSST.StageIntroTalk[Main.m_UserData.m_SelectedLanguageIndex]);
										}
	                           			else
	                           				Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
	                           		}
	                           		else if (m_CurSST.StageIntroTalk[Main.m_UserData.m_SelectedLanguageIndex].Count > 1)
	                           		{
										Main.m_SFXManager.PlaySound("Lobby", false, 1.0f);
	                           		    Main.m_TalkWindowManager.OpenWindow(TalkType.StageIntro, m_CurSST.StageIntroTalk[Main.m_UserData.m_SelectedLanguageIndex]);
									}
	                           		else
	                           			Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								}
								else
								{
									Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								}
								break;
							}
							// Every other stage type goes straight to PLAYING.
							case StageType.Raid:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
							case StageType.PVP:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
							case StageType.Azit:
							case StageType.TestAzit:
							case StageType.ServerBattle:
							case StageType.PrivateAzit:
                            case StageType.Server5WinBattle:
                            case StageType.GuildBoss:
                            {
                                Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
							case StageType.LogBridge:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
							case StageType.InfinityDungeon:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
							case StageType.DayDungeon:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
						case StageType.RubyDungeon:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
						case StageType.TestTower:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
						case StageType.MaxDPSBattle:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
						case StageType.AvgDPSBattle:
							{
								Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
								break;
							}
                        case StageType.WorldBoss:
                            {
                                Main.m_Stage.SetState(GAMEROOMSTATE.PLAYING);
                                break;
                            }
                        }
	                }
	                break;
	            }
				// PLAYING entry puts the allies into battle, and for PVP and LogBridge the enemies
				// as well. It also resets the once-flag, the clear result and the idle timer.
				case GAMEROOMSTATE.PLAYING:
				{
					if(m_StateLoop == false)
					{
						Main.m_SFXManager.PlaySound("Battle", false, 1.0f);
						
						Main.m_BattleManager.SetArmyState(true, HeronState.Battle);
						if(m_StageType == StageType.PVP || m_StageType == StageType.LogBridge)
						{
							Main.m_BattleManager.SetArmyState(false, HeronState.Battle);
						}
						
						m_StateLoop = true;
						m_bCheckClearOnce = true;
						
						Main.m_BattleManager.m_ClientStageStartInfo.m_isClear = 0;
						
						m_StagePauseTime = 0f;

					}
					else
					{
						// Only counts time on FSM ticks, once per frame. Stretches spent waiting
						// on a spawn coroutine are not added. Going past 180 seconds restarts a
						// non-elite Normal or DayDungeon stage.
						m_StagePauseTime += Time.deltaTime;
						
						switch(Main.m_Stage.m_StageType)
						{
							case StageType.Normal:
							case StageType.DayDungeon:
							{
								if(Main.m_Stage.m_isEliteDungeon == false)
								{
									if(m_StagePauseTime > 180f)
									{
										Main.m_PHPServerLayer.ReceivePacket();
										Main.m_Stage.SetState(GAMEROOMSTATE.READY);
									}
								}
								break;
							}
						}
						
						
						//게임종료조건
						if(m_SpawnedAlly == true && Main.m_BattleManager.isAliveGroup(true) == false && m_bCheckClearOnce == true
							&& Main.m_BattleManager.m_ClientStageStartInfo.m_isClear != 1)
						{
							// Defeat branch: allies have spawned, none are alive, and no clear is
							// recorded. Floor 10000 goes to INTROBATTLEEND and every other floor
							// goes to GAMEOVER.
							m_bCheckClearOnce = false;

							if(m_StageType == StageType.PVP)
							{
								Main.m_BattleManager.m_ClientStageStartInfo.m_isClear = 0;
							}
							
							if(m_StageType == StageType.LogBridge)
							{
								Main.m_BattleManager.m_ClientStageStartInfo.m_isClear = 0;
							}

                            if (m_CurSST.m_Floor == 10000)
                                Main.m_Stage.SetState(GAMEROOMSTATE.INTROBATTLEEND);
                            else
                                Main.m_Stage.SetState(GAMEROOMSTATE.GAMEOVER);

							if(Main.m_Stage.m_StageType == StageType.TestTower)
							{
								yield return new WaitForSeconds(0.1f);
							}
							else
							{
								// WaitForSeconds uses scaled time, so 0.25 seconds at scale 0.3
								// lasts about 0.83 real seconds of slow motion before normal speed
								// returns.
								Time.timeScale = 0.3f;
	                       		yield return new WaitForSeconds(0.25f);
	
	                        	Time.timeScale = 1f;
  	                        	yield return new WaitForSeconds(0.5f);
							}
                        }

                        // The front line falls back 1000 units per scaled second, about 16.7 per
                        // frame at 60 fps. It then rises to the live front character's x if that
                        // is further, so it becomes max(previous - decay, front x). A negative
                        // front line blocks every enemy spawner.
                        Main.m_BattleManager.m_fCurAllyFrontLine = Main.m_BattleManager.m_fCurAllyFrontLine - (1000f * Time.deltaTime);
                        if (Main.m_BattleManager.m_CurFrontLineHeron != null)
                        {
                            if (Main.m_BattleManager.m_CurFrontLineHeron.isDie() == false)
                            {
                                if (Main.m_BattleManager.m_CurFrontLineHeron.transform.localPosition.x > Main.m_BattleManager.m_fCurAllyFrontLine)
                                {
                                    Main.m_BattleManager.m_fCurAllyFrontLine = Main.m_BattleManager.m_CurFrontLineHeron.transform.localPosition.x;
                                }
                            }
                            else
                            {
                                Main.m_BattleManager.UpdateFrontXAllyHeron();
                            }
                        }

                        // Each tick waits on the spawner for the type. PVP and LogBridge have no
                        // case because their enemies spawned in READY.
                        switch (m_StageType)
						{
							case StageType.Normal:
							{
								yield return StartCoroutine("SpawnEnemy");
								break;
							}
							case StageType.Raid:
							{
								yield return StartCoroutine("SpawnEnemy");
								break;
							}
							case StageType.Azit:
							case StageType.TestAzit:
							case StageType.ServerBattle:
							case StageType.PrivateAzit:
                            case StageType.Server5WinBattle:
                            case StageType.GuildBoss:
                            {
                                yield return StartCoroutine("SpawnEnemy");
								break;
							}
							case StageType.InfinityDungeon:
							{
								yield return StartCoroutine("SpawnInfinityEnemy");
								break;
							}
							case StageType.DayDungeon:
							{
								yield return StartCoroutine("SpawnEnemy");
								break;
							}
						case StageType.RubyDungeon:
							{
								yield return StartCoroutine("SpawnEnemy");
								break;
							}
						case StageType.TestTower:
							{
                                yield return StartCoroutine("SpawnTestTowerEnemy");
								break;
							}
						case StageType.MaxDPSBattle:
							{
								yield return StartCoroutine("SpawnEnemy");
								break;
							}
						case StageType.AvgDPSBattle:
							{
								yield return StartCoroutine("SpawnEnemy");
								break;
							}
                        case StageType.WorldBoss:
                            {
                                yield return StartCoroutine("SpawnEnemy");
                                break;
                            }
                        }

						// Clear branch: the enemy side has finished spawning and none are alive.
						// InfinityDungeon is excluded. Only Raid, PVP and LogBridge record isClear
						// = 1 here. The STAGECLEAR state change stops this branch from repeating
						// for every type.
						if(m_SpawnedEnemyEnd == true && Main.m_BattleManager.isAliveGroup(false) == false && m_bCheckClearOnce == true && m_StageType != StageType.InfinityDungeon)
						{
							if(m_StageType == StageType.Raid)
							{
								m_bCheckClearOnce = false;
                                Main.m_BattleManager.m_ClientStageStartInfo.m_isClear = 1;
                            }
							
							if(m_StageType == StageType.PVP)
							{
								m_bCheckClearOnce = false;
								Main.m_BattleManager.m_ClientStageStartInfo.m_isClear = 1;
							}
							
							if(m_StageType == StageType.LogBridge)
							{
								m_bCheckClearOnce = false;
								Main.m_BattleManager.m_ClientStageStartInfo.m_isClear = 1;
							}
							
							Main.m_Stage.SetState(GAMEROOMSTATE.STAGECLEAR);

							// TestTower skips the slow-motion effect and only waits 0.1 seconds.
							if(Main.m_Stage.m_StageType == StageType.TestTower)
							{
								Time.timeScale = 1f;
								yield return new WaitForSeconds(0.1f);
								Time.timeScale = 1f;
							}
							else
							{
								Time.timeScale = 0.3f;
	                       		yield return new WaitForSeconds(0.25f);
	
	                        	Time.timeScale = 1f;
							}
						}
					}
					break;
				}
	            // Entered only from defeat on floor 10000. It ends the battle and, after one
	            // second, shows the end talk if that talk has more than one entry. The state is
	            // not advanced here.
	            case GAMEROOMSTATE.INTROBATTLEEND:
	            {
	                if (m_StateLoop == false)
	                {
	                    m_StateLoop = true;
	
						Main.m_BattleManager.StageEnd();
						yield return new WaitForSeconds(1.0f);
						
						// 컨텐츠 종료시 메세지
						if(m_CurSST.StageEndTalk[Main.m_UserData.m_SelectedLanguageIndex].Count > 1)
						{
							Main.m_SFXManager.PlaySound("Lobby", false, 1.0f);
							Main.m_TalkWindowManager.OpenWindow(TalkType.StageEnd, m_CurSST.StageEndTalk[Main.m_UserData.m_SelectedLanguageIndex]);
						}
	                }
	                break;
	            }
	            // Outside TestTower, it stops the line spawner, ends the battle and goes to
	            // SHOWLEVELUP. TestTower instead opens the revival window and stays in GAMEOVER.
	            case GAMEROOMSTATE.GAMEOVER:
	            {
					if(m_StateLoop == false)
					{
						m_StateLoop = true;
						if(m_StageType != StageType.TestTower)
						{
							StopCoroutine("SpawnEnemy");
						
							Main.m_BattleManager.StageEnd();
                            SetState(GAMEROOMSTATE.SHOWLEVELUP);
						}
						else
						{
							Main.m_TestTowerRevivalWindow.OpenWindow();
						}
					}
	                break;
	            }
	            // Ends the battle and waits one second. Normal stages then apply the same end-talk
	            // rules as the INTRO talk, and a shown talk leaves the state unchanged. Other
	            // types go to SHOWLEVELUP, except TestTower.
	            case GAMEROOMSTATE.STAGECLEAR:
	            {
					if(m_StateLoop == false)
					{
						m_StateLoop = true;
						Main.m_BattleManager.StageEnd();
						
						yield return new WaitForSeconds(1.0f);
						switch(m_StageType)
						{
							case StageType.Normal:
							{
								if(Main.m_Stage.m_isEliteNormalDungeon == false)
								{
									if(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.NOReplayTalk))
									{
										if (m_CurSST.StageEndTalk[Main.m_UserData.m_SelectedLanguageIndex].Count > 1
											&& m_CurSST.m_Floor >= Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1 ) // 반복된 클리어는 스킵
										{
											Main.m_SFXManager.PlaySound("Lobby", false, 1.0f);
										    Main.m_TalkWindowManager.OpenWindow(TalkType.StageEnd, m_CurSST.StageEndTalk[Main.m_UserData.m_SelectedLanguageIndex]);
										}
										else
											SetState(GAMEROOMSTATE.SHOWLEVELUP);
									}
									else if (m_CurSST.StageEndTalk[Main.m_UserData.m_SelectedLanguageIndex].Count > 1)
									{
										Main.m_SFXManager.PlaySound("Lobby", false, 1.0f);
									    Main.m_TalkWindowManager.OpenWindow(TalkType.StageEnd, m_CurSST.StageEndTalk[Main.m_UserData.m_SelectedLanguageIndex]);
									}
									else
										SetState(GAMEROOMSTATE.SHOWLEVELUP);
								}
								else
								{
									SetState(GAMEROOMSTATE.SHOWLEVELUP);
								}
								break;
							}
							case StageType.Raid:
							{
							  SetState(GAMEROOMSTATE.SHOWLEVELUP);
							  break;
							}
							case StageType.PVP:
							{
							  SetState(GAMEROOMSTATE.SHOWLEVELUP);
							  break;
							}
							case StageType.Azit:
							case StageType.TestAzit:
							case StageType.ServerBattle:
							case StageType.PrivateAzit:
                            case StageType.Server5WinBattle:
                            case StageType.GuildBoss:
                            {
                                SetState(GAMEROOMSTATE.SHOWLEVELUP);
							    break;
							}
							case StageType.LogBridge:
							{
							  SetState(GAMEROOMSTATE.SHOWLEVELUP);
							  break;
							}
							case StageType.InfinityDungeon:
							{
							  SetState(GAMEROOMSTATE.SHOWLEVELUP);
							  break;
							}
							case StageType.DayDungeon:
							{
							  SetState(GAMEROOMSTATE.SHOWLEVELUP);
							  break;
							}
						case StageType.RubyDungeon:
							{
								SetState(GAMEROOMSTATE.SHOWLEVELUP);
								break;
							}
						case StageType.TestTower:
							{
								// TestTower moves to the next floor. With 10 table entries,
								// clearing floor index 9 makes it 10, which is at least 10, so the
								// tower ends. Any lower floor opens the next stage instead.
								Main.m_TestTowerWindow.m_CurTestTowerFloor++;
								if(Main.m_TestTowerWindow.m_CurTestTowerFloor >= Main.m_GameTableManager.m_TST.Length)
								{
									SetState(GAMEROOMSTATE.SHOWLEVELUP);
								}
								else
								{
									Main.m_TestTowerWindow.OpenNextTestTowerStage();
								}
							    break;
							}
						case StageType.MaxDPSBattle:
							{
								SetState(GAMEROOMSTATE.SHOWLEVELUP);
							    break;
							}
						case StageType.AvgDPSBattle:
							{
								SetState(GAMEROOMSTATE.SHOWLEVELUP);
							    break;
							}
                        case StageType.WorldBoss:
                            {
                                SetState(GAMEROOMSTATE.SHOWLEVELUP);
                                break;
                            }
                        }

						// Counts every STAGECLEAR entry across battles, whichever branch ran
						// above.
						m_iUnloadUnusedAssetsCnt++;
						if(m_iUnloadUnusedAssetsCnt > 10)
						{
							m_iUnloadUnusedAssetsCnt = 0;
							Resources.UnloadUnusedAssets();
						}
					}
	                break;
	            }
	            // SHOWLEVELUP entry sends the end or clear request for the stage type and waits
	            // for it, then closes the pause window. If potions cost anything, the jewel heal
	            // request starts alongside it without being awaited.
	            case GAMEROOMSTATE.SHOWLEVELUP:
	            {
					if(m_StateLoop == false)
					{
						m_StateLoop = true;
						
						if(Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice > 0)
						{
							StartCoroutine(Main.m_StageWindowManager.REQ_usejewelheal());
						}

						ServerStageStartInfo l_pSSSI = Main.m_BattleManager.GetClientStageStartInfo();

						switch(m_StageType)
						{
							case StageType.Normal:
							{
								yield return StartCoroutine(Main.m_PHPServerLayer.REQ_StageClear());
								break;
							}
							case StageType.Raid:
							{
								yield return StartCoroutine(Main.m_DefenseTownWindow.REQ_EndRaid());
								break;
							}
							case StageType.PVP:
							{
                                yield return StartCoroutine(Main.m_PVPManager.REQ_EndPVP());
								break;
							}
							case StageType.Azit:
							{
                                yield return StartCoroutine(Main.m_AzitInfoWindow.REQ_endazit());
							    break;
							}
							case StageType.GuildBoss:
							{
                                yield return StartCoroutine(Main.m_GuildBossWindow.REQ_endguildboss());
                                break;
							}
							case StageType.PrivateAzit:
							{
                                yield return StartCoroutine(Main.m_PrivateAzitInfoWindow.REQ_endazit());
								break;
							}
							case StageType.ServerBattle:
							{
                                yield return StartCoroutine(Main.m_ServerBattleInfoWindow.REQ_endazit());
							    break;
							}
							case StageType.Server5WinBattle:
							{
                                yield return StartCoroutine(Main.m_Server5WinBattleInfoWindow.REQ_endazit());
							    break;
							}
							case StageType.LogBridge:
							{
							    yield return StartCoroutine(Main.m_LogBridgeManager.REQ_endlogbridge());
							    break;
							}
							case StageType.InfinityDungeon:
							{
							    yield return StartCoroutine(Main.m_InfinityDungeonWindow.REQ_EndInfinityDungeon());
							    break;
							}
							case StageType.DayDungeon:
							{
							    yield return StartCoroutine(Main.m_DayDungeonWindow.REQ_DayDungeonClear());
							    break;
							}
						case StageType.RubyDungeon:
							{
								yield return StartCoroutine(Main.m_RubyDungeonWindow.REQ_RubyDungeonClear());
								break;
							}
						case StageType.TestTower:
							{
								yield return StartCoroutine(Main.m_TestTowerWindow.REQ_endtesttower());
								break;
							}
						case StageType.MaxDPSBattle:
							{
                                    yield return StartCoroutine(Main.m_MaxDPSBattleWindow.REQ_EndMaxDPSBattle());
								break;
							}
						case StageType.AvgDPSBattle:
							{
                                    yield return StartCoroutine(Main.m_AvgDPSBattleWindow.REQ_EndAvgDPSBattle());
								break;
							}
                        case StageType.WorldBoss:
                            {
                                yield return StartCoroutine(Main.m_WorldBossWindow.REQ_EndWorldBoss());
                                break;
                            }
                        }

						Main.m_PauseWindow.CloseWindow();
						m_StagePauseTime = 0f;
					
					}
					else
					{
						// Same 180-second idle restart as PLAYING, applied while the result screen
						// stays open.
						m_StagePauseTime += Time.deltaTime;
						switch(Main.m_Stage.m_StageType)
						{
							case StageType.Normal:
							case StageType.DayDungeon:
							{
								if(Main.m_Stage.m_isEliteDungeon == false)
								{
									if(m_StagePauseTime > 180f)
									{
										Main.m_PHPServerLayer.ReceivePacket();
										Main.m_Stage.SetState(GAMEROOMSTATE.READY);
									}
								}
								break;
							}
						}
					}
					
	                break;
	            }
				// Only marks entry. These states do no per-frame work.
				case GAMEROOMSTATE.SENDADDEXPPACKET:
	            {
	                if (m_StateLoop == false)
	                {
	                    m_StateLoop = true;
	                }
	                break;
	            }
				case GAMEROOMSTATE.EDITMODE:
	            {
	                if (m_StateLoop == false)
	                {
	                    m_StateLoop = true;
						
	                }
	                break;
	            }
			}
		}
	}
	
	void FixedUpdate()
	{
	}

    /// <summary>
    /// Each Report*Damage method runs only for its own stage type while PLAYING. It counts down the
    /// shared throttle and, when it drops below 0, resets it to 1 and starts that mode's reduce-HP
    /// report. The result is about one report per second, plus the forced one on STAGECLEAR.
    /// </summary>
    public void ReportServerBattleDamage()
    {
        if(m_StageType != StageType.ServerBattle)   return;
        if(m_RoomState != GAMEROOMSTATE.PLAYING)    return;
        
        m_ChatUpdateLeftTime -= Time.deltaTime;

        if(m_ChatUpdateLeftTime < 0f)
        {
            m_ChatUpdateLeftTime = 1f;

            StartCoroutine(Main.m_ServerBattleInfoWindow.REQ_reportreducehp());
        }
    }

    /// <summary>
    /// Same once-per-second report for Server5WinBattle.
    /// </summary>
    public void ReportServer5WinBattleDamage()
    {
        if(m_StageType != StageType.Server5WinBattle)   return;
        if(m_RoomState != GAMEROOMSTATE.PLAYING)    return;
        
        m_ChatUpdateLeftTime -= Time.deltaTime;

        if(m_ChatUpdateLeftTime < 0f)
        {
            m_ChatUpdateLeftTime = 1f;

            StartCoroutine(Main.m_Server5WinBattleInfoWindow.REQ_reportreducehp());
        }
    }
    
	/// <summary>
	/// Same once-per-second report for Azit.
	/// </summary>
	public void ReportAzitDamage()
	{
		if(m_StageType != StageType.Azit) return;

		if(m_RoomState != GAMEROOMSTATE.PLAYING) return;
		
		m_ChatUpdateLeftTime -= Time.deltaTime;
		
		if(m_ChatUpdateLeftTime < 0f)
		{
			m_ChatUpdateLeftTime = 1f;
			
			StartCoroutine(Main.m_AzitInfoWindow.REQ_reportreducehp());
		}
	}
	
	/// <summary>
	/// Same once-per-second report for PrivateAzit.
	/// </summary>
	public void ReportPrivateAzitDamage()
	{
		if(m_StageType != StageType.PrivateAzit) return;
		
		if(m_RoomState != GAMEROOMSTATE.PLAYING) return;
		
		m_ChatUpdateLeftTime -= Time.deltaTime;
		
		if(m_ChatUpdateLeftTime < 0f)
		{
			m_ChatUpdateLeftTime = 1f;
			
			StartCoroutine(Main.m_PrivateAzitInfoWindow.REQ_reportreducehp());
		}
	}

    /// <summary>
    /// Same once-per-second report for WorldBoss.
    /// </summary>
    public void ReportWorldBossDamage()
    {
        if (m_StageType != StageType.WorldBoss) return;

        if (m_RoomState != GAMEROOMSTATE.PLAYING) return;

        m_ChatUpdateLeftTime -= Time.deltaTime;

        if (m_ChatUpdateLeftTime < 0f)
        {
            m_ChatUpdateLeftTime = 1f;

            StartCoroutine(Main.m_WorldBossWindow.REQ_reportreducehp());
        }
    }

    #region 길드 보스전
    /// <summary>
    /// Same once-per-second report for GuildBoss.
    /// </summary>
    public void ReportGuildBossDamage()
	{
		if(m_StageType != StageType.GuildBoss) return;

		if(m_RoomState != GAMEROOMSTATE.PLAYING) return;
		
		m_ChatUpdateLeftTime -= Time.deltaTime;
		
		if(m_ChatUpdateLeftTime < 0f)
		{
			m_ChatUpdateLeftTime = 1f;
			
			StartCoroutine(Main.m_GuildBossWindow.REQ_reportreducehp());
		}
	}
	#endregion
	/// <summary>
	/// Called by Unity each frame, and once directly from SetState(STAGECLEAR). UpdateTimeAttack
	/// can switch to GAMEOVER before ReportWorldBossDamage runs, and that report is then skipped
	/// for the frame because the state is no longer PLAYING.
	/// </summary>
	private void Update()
	{
		ReportAzitDamage();
        ReportGuildBossDamage();
        ReportServerBattleDamage();
        ReportServer5WinBattleDamage();
        ReportPrivateAzitDamage();
        UpdateTimeAttack();
        ReportWorldBossDamage();
	}
	
	/// <summary>
	/// Counts down only in PLAYING, and only for GuildBoss, both DPS battles, WorldBoss,
	/// InfinityDungeon and Normal stages other than floor 10000. At 0 it clamps and sets GAMEOVER,
	/// which leaves PLAYING, so the timeout fires once. The UI gets the value every frame.
	/// </summary>
	void UpdateTimeAttack()
	{
		if(m_RoomState == GAMEROOMSTATE.PLAYING)
		{
			if (Main.m_Stage.m_StageType == StageType.GuildBoss
			    || Main.m_Stage.m_StageType == StageType.MaxDPSBattle
			    || Main.m_Stage.m_StageType == StageType.AvgDPSBattle
                || Main.m_Stage.m_StageType == StageType.WorldBoss
			    || Main.m_Stage.m_StageType == StageType.InfinityDungeon
				|| (Main.m_Stage.m_StageType == StageType.Normal && m_CurSST.m_Floor != 10000))
			{
				m_fLeftTimeAttack -= Time.deltaTime;
				
				if(m_fLeftTimeAttack < 0f)
				{
					m_fLeftTimeAttack = 0f;
					SetState(GAMEROOMSTATE.GAMEOVER);
				}
				Main.m_StageWindowManager.UpdateTimeAttack(m_fLeftTimeAttack);
			}
		}
	}
	#endregion
	
	#region 서버 함수
	/// <summary>
	/// Waits, polling every 0.1 seconds, until the server layer stops sending. It then posts the
	/// start fields, encrypted into one "data" form field. The wait for the reply is capped at 10
	/// seconds of scaled time, so a boost scale of 2 cuts it to about 5 real seconds.
	/// </summary>
	IEnumerator REQ_StartStage()
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "startstage");

        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageIndex", m_CurSST.m_Floor.ToString());
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());

        int iMyLevel = Main.m_CharacterManager.GetCharMaxLevel();
        dic.Add("MyLevel", iMyLevel.ToString());
        dic.Add("MonsterLevel", m_CurSST.m_iMonsterLevel.ToString());
		
		// Same area rule as CheckEnterStageEnable: floor 425 sends WMTIndex 42.
		int iAreaIndex = m_CurSST.m_Floor / 10;
		dic.Add("WMTIndex", iAreaIndex.ToString());

        dic.Add("iSelectedPetIndex", Main.m_UserData.iSelectedPetIndex.ToString());
		
		if(Main.m_Stage.m_isEliteDungeon == true)
		{
			dic.Add("isEliteDungeon", "1");
		}
		else
		{
			dic.Add("isEliteDungeon", "0");
		}
        if (Main.m_Stage.m_isEliteNormalDungeon == true)
        {
            dic.Add("isEliteNormalDungeon", "1");
        }
        else
        {
            dic.Add("isEliteNormalDungeon", "0");
        }

        dic.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());
		
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www  = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

		float m_TimeOut = 0f;
        while ((!Main.m_PHPServerLayer.www.isDone))
        {
			m_TimeOut += Time.deltaTime;
			
			if(10f < m_TimeOut)
			{
				break;
			}
            yield return null;
        }
        
        // The receive step runs even after a timeout. The reply is parsed only when there is no
        // error and the wait stayed under 10 seconds.
        Main.m_PHPServerLayer.ReceivePacket();
        print(m_TimeOut);
        if ((Main.m_PHPServerLayer.www.error == null) && (m_TimeOut < 10f))
        {
            if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
            {
            }
        }
	}
	
	/// <summary>
	/// Handles the start reply. "0" posts an empty message. "2" returns to the lobby with an error
	/// message. "1" applies stage start data. Any other code does nothing. The result code is
	/// always returned unchanged.
	/// </summary>
	public string RES_StartStage(string _Result, string _text)
	{
		switch (_Result)
		{
			case "0":
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			}
			case "2":
			{
				Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);
				
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(128));
				break;
			}
			case "1":
			{
				// Records are split by '&' and their fields by '`'. The loop stops one short of
				// the end, so the element after a trailing '&' is skipped: "r1&" gives two
				// elements, and only r1 is read.
				string[] l_MailData = _text.Split('&');
                string[][] l_Mail = new string[l_MailData.Length][];
                for (int i = 0; i < l_MailData.Length; i++)
                {
                    l_Mail[i] = l_MailData[i].Split('`');
                }

                for (int i = 0; i < l_Mail.Length - 1; i++)
                {
					Main.m_Stage.m_StageType = StageType.Normal;
					
                    // Field 1 is the start count, 2 the stage index, 3 the drop counts
                    // (dot-split), 4 coins, 5 exp, 6 raid tickets and 7 the max-clear count. Each
                    // record resets the group info, so if there are several records, the last one
                    // wins.
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(l_Mail[i][1]);

                    ServerStageStartInfo l_pStageStartInfo = new ServerStageStartInfo();
                    l_pStageStartInfo.m_StageIndex = int.Parse(l_Mail[i][2]); //스테이지 번호

                    Main.m_GameTableManager.DotSplit(ref l_pStageStartInfo.m_ItemDropCnt, l_Mail[i][3]);
                    l_pStageStartInfo.m_DropCoinCnt = int.Parse(l_Mail[i][4]);
                    l_pStageStartInfo.m_ExpValue = int.Parse(l_Mail[i][5]);

                    int iRaidTickCnt = int.Parse(l_Mail[i][6]);
                    int iMaxClearStageCnt = int.Parse(l_Mail[i][7]);
					
                    Main.m_LobbyWindowManager.SetBoxGaugeValue(iMaxClearStageCnt);

                    Main.m_UserData.m_RaidTicketController.SetValue(iRaidTickCnt);

                    Main.m_BattleManager.ResetGroupInfo();
                    Main.m_BattleManager.SetServerStageStartInfo(l_pStageStartInfo);
                }
				break;
			}
		}
		return _Result;
	}
	#endregion
	
	#region 긴급 땜질하는 쪽코드
	/// <summary>
	/// Shows or hides the world-map, drop and reward UI for elite-normal mode, and switches the
	/// elite effect the opposite way.
	/// </summary>
	public void SetEliteNormalDungeon(bool _isNormalElite)
	{
		m_isEliteNormalDungeon = _isNormalElite;
        
        if (_isNormalElite)
        {
            Main.m_WorldMapWindow.m_OtherDungeonBtnRoot.SetActive(false);
            Main.m_StageWindowManager.m_DropItemShowRoot.SetActive(false);
            Main.m_StageResultWindow.m_RewardBox.SetActive(false);
            
            Main.m_WorldMapWindow.m_EliteEffectObj.SetActive(true);
		}
		else
		{
			Main.m_WorldMapWindow.m_OtherDungeonBtnRoot.SetActive(true);
            Main.m_StageWindowManager.m_DropItemShowRoot.SetActive(true);
            Main.m_StageResultWindow.m_RewardBox.SetActive(true);
            
            Main.m_WorldMapWindow.m_EliteEffectObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// The result window's auto checkbox is hidden in elite mode and shown otherwise.
	/// </summary>
	public void SetEliteDungeon(bool _isElite10)
	{
		m_isEliteDungeon = _isElite10;
        if (m_isEliteDungeon == true)
        {
			Main.m_StageResultWindow.ShowAutoCheckBox(false);
        }
		else
		{
			Main.m_StageResultWindow.ShowAutoCheckBox(true);
        }
    }
    #endregion
    #region 임시
    /// <summary>
    /// Builds a display name from the floor. Floors up to 139 are Easy, 140-279 Normal, 280-419
    /// Hard, 420-559 Hell, and 560 and up HellChosun. For example, floor 425 with sub index 4
    /// becomes "[Hell] &lt;area name&gt;-5". The elite flags swap in their own format. When the
    /// area is missing, the table's own stage name is used.
    /// </summary>
    public string GetNormalStageName(StageStateTable _pSST)
    {
        string l_str = string.Empty;
        int iArea = _pSST.m_Floor / 10;
        WorldMapTable pWMT = Main.m_GameTableManager.Find_WMT_Table(iArea);
        if (pWMT != null)
		{
			string l_Mode = "Easy";
			if(_pSST.m_Floor > 139) 
			{
				l_Mode = "Normal";
			}
			if(_pSST.m_Floor > 279) 
			{
				l_Mode = "Hard";
			}
			if(_pSST.m_Floor > 419)
			{
				l_Mode = "Hell";
			}
			if(_pSST.m_Floor > 559)
			{
				l_Mode = "HellChosun";
			}
			
			if(Main.m_Stage.m_isEliteDungeon == true)
			{
				l_str = string.Format("[{0}] {1}-정예보스", l_Mode, pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
			}
            else if (Main.m_Stage.m_isEliteNormalDungeon == true)
            {
                l_str = string.Format("[{0}] {1}-{2} 정예", l_Mode, pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex], _pSST.m_MapSubIndex + 1);
            }
            else
            {
                l_str = string.Format("[{0}] {1}-{2}", l_Mode, pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex], _pSST.m_MapSubIndex + 1);
			}
		}
        else
            l_str = _pSST.m_StageName;

        return l_str;
    }

    /// <summary>
    /// Uses area index * 10 as the floor for the same thresholds with short tags, so index 42 gives
    /// 420 and the tag "H2". The elite-normal flag appends the elite suffix.
    /// </summary>
    public string GetNormalStageNameWMT(WorldMapTable _pWMT)
    {
		string m_Text = string.Empty;
		string l_Mode = "E";
		if(_pWMT.m_Index * 10 > 139) 
		{
			l_Mode = "N";
		}
		if(_pWMT.m_Index * 10 > 279) 
		{
			l_Mode = "H";
		}
		if(_pWMT.m_Index * 10 > 419) 
		{
			l_Mode = "H2";
		}
		if(_pWMT.m_Index * 10 > 559) 
		{
			l_Mode = "HC";
		}
		
		m_Text = string.Format("[{0}] {1}", l_Mode, _pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);

        if (Main.m_Stage.m_isEliteNormalDungeon == true)
        {
            m_Text = string.Format("[{0}] {1}-정예", l_Mode, _pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
        }
        else
        {
			m_Text = string.Format("[{0}] {1}", l_Mode, _pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
		}

        return m_Text;
    }
    #endregion
}
