/*
 * Tracks mana for every battle group on both sides: each group has a current, maximum, base and
 * regeneration value, stored in parallel arrays with allied groups offset by BT_MY_MP_START and
 * enemy groups by BT_ENEMY_MP_START. Reset rebuilds all four arrays from team grade, buffs, pets
 * and runes, and it must run before Update and AddMP read them. While the stage window is visible,
 * Update regenerates mana each frame through AddMP. AddMP is also the shared spend path, and every
 * change through it or Reset redraws the single player mana bar.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BattleMPManager : MonoBehaviour
{
    /// <summary>
    /// Values are ObscuredFloat, so arithmetic in this class first casts them to float.
    /// </summary>
    public ObscuredFloat[]	m_CurMP			= new ObscuredFloat[TablePACKAGE.BT_MAX_SLOT_COUNT]; // [8]
    private ObscuredFloat[]	m_MaxMP			= new ObscuredFloat[TablePACKAGE.BT_MAX_SLOT_COUNT]; // [8]
    public ObscuredFloat[]	m_DefaultMP		= new ObscuredFloat[TablePACKAGE.BT_MAX_SLOT_COUNT]; // [8]
    /// <summary>
    /// Regeneration multiplier per slot. Reset sets it to 1 plus the MPRecover buff.
    /// </summary>
    private ObscuredFloat[]	m_TimeChargeMPValue = new ObscuredFloat[TablePACKAGE.BT_MAX_SLOT_COUNT]; // [8]
	
	// Use this for initialization
	void Start ()
    {
    }
	
	/// <summary>
	/// Ratio of current to maximum mana for slot 0, the same slot UpdateMPBar draws.
	/// </summary>
	public float GetMyMPPercent()
	{
		return (float)m_CurMP[0] / (float)m_MaxMP[0];
	}
	
	// Update is called once per frame
	void Update ()
    {
		// While the stage window is hidden, no group regenerates.
		if ( !Main.m_StageWindowManager.m_isVisible )
			return;
		
        for ( int i = 0; i < Main.m_BattleManager.m_AllyGroupCnt; ++i )
        {
            // Regeneration is 1% of maximum mana per second, scaled by the multiplier. For
            // example, maximum 200 and multiplier 1.5 give 3 MP per second, or 0.06 in a 0.02 s
            // frame.
            float MyMP = (float)m_MaxMP[i] / 100.0f;
            MyMP *= (float)m_TimeChargeMPValue[i];
            // AddMP clamps the result to the maximum, so full groups stay full.
            AddMP( true, i, MyMP * Time.deltaTime );
        }

        for ( int i = 0; i < Main.m_BattleManager.m_EnemyGroupCnt; ++i )
        {
            float MyMP = (float)m_MaxMP[TablePACKAGE.BT_MAX_SLOT_COUNT / 2 + i] / 100.0f;
            MyMP *= (float)m_TimeChargeMPValue[TablePACKAGE.BT_MAX_SLOT_COUNT / 2 + i];
            AddMP( false, i, MyMP * Time.deltaTime );
        }
    }
	
    /// <summary>
    /// Rebuilds every slot in a fixed order: base, then maximum from base, then pet bonuses, then
    /// current set equal to maximum so each group starts full. Rune bonuses are added last to both
    /// maximum and current.
    /// </summary>
    public void Reset()
    {
        for ( int i = 0; i < TablePACKAGE.BT_MAX_SLOT_COUNT / 2; ++i )
        {
            // The base is a table default plus team grade bonus plus MPCapacity buff. Pet and rune
            // percentages below are all taken from this base, so several bonuses add up without
            // compounding.
            m_DefaultMP[TablePACKAGE.BT_MY_MP_START + i] = TablePACKAGE.BT_DEFAULT_MP + Main.m_BattleManager.GetTeamGradeAddMP( true, i ) +
                Main.m_BattleManager.GetBuffStateValue( BuffArrayType.MPCapacity, true, i );
            m_MaxMP[TablePACKAGE.BT_MY_MP_START + i] = m_DefaultMP[TablePACKAGE.BT_MY_MP_START + i];

            // 펫의 패시브 타입, MP 최대치 증가.
            int		curPetIndex = Main.m_BattleManager.m_PetIndex[i];
            PetTable curPetTable = Main.m_GameTableManager.Find_PET_Table( curPetIndex );
            if ( curPetTable != null )
            {
                // Each pet has three passive slots. Only AddMPPercent ones change mana, and any
                // number of them can stack.
                for ( int j = 0; j < 3; ++j )
                {
                    PetPassiveArrayType		 curPassiveType = (PetPassiveArrayType)curPetTable.m_PassiveType[j];
                    switch ( curPassiveType )
                    {
                        case PetPassiveArrayType.AddMPPercent:
                            {
                                // This adds a percent of the base. For example, base 100 and
                                // passive value 20 raise the maximum by 20.
                                m_MaxMP[TablePACKAGE.BT_MY_MP_START + i] += ( m_DefaultMP[TablePACKAGE.BT_MY_MP_START + i] / 100.0f ) * curPetTable.m_PassiveValue[j];
                            }
                            break;
                    }
                }
            }
            m_CurMP[TablePACKAGE.BT_MY_MP_START + i] = m_MaxMP[TablePACKAGE.BT_MY_MP_START + i];

			// 마나 회복력은 설정해준다.
	        m_TimeChargeMPValue[TablePACKAGE.BT_MY_MP_START + i] = 1.0f + Main.m_BattleManager.GetBuffStateValue( BuffArrayType.MPRecover, true, i );
        }

        for ( int i = 0; i < TablePACKAGE.BT_MAX_SLOT_COUNT / 2; ++i )
        {
            m_DefaultMP[TablePACKAGE.BT_ENEMY_MP_START + i] = TablePACKAGE.BT_DEFAULT_MP + Main.m_BattleManager.GetTeamGradeAddMP( false, i ) +
                Main.m_BattleManager.GetBuffStateValue( BuffArrayType.MPCapacity, false, i );
            m_MaxMP[TablePACKAGE.BT_ENEMY_MP_START + i] = m_DefaultMP[TablePACKAGE.BT_ENEMY_MP_START + i];

            // 펫의 패시브 타입, MP 최대치 증가.
            int		curPetIndex = Main.m_BattleManager.m_PetIndex[i + TablePACKAGE.BT_MAX_SLOT_COUNT / 2];
            PetTable curPetTable = Main.m_GameTableManager.Find_PET_Table( curPetIndex );
            if ( curPetTable != null )
            {
                for ( int j = 0; j < 3; ++j )
                {
                    PetPassiveArrayType		 curPassiveType = (PetPassiveArrayType)curPetTable.m_PassiveType[j];
                    switch ( curPassiveType )
                    {
                        case PetPassiveArrayType.AddMPPercent:
                            {
                                m_MaxMP[TablePACKAGE.BT_ENEMY_MP_START + i] += ( m_DefaultMP[TablePACKAGE.BT_ENEMY_MP_START + i] / 100.0f ) * curPetTable.m_PassiveValue[j];
                            }
                            break;
                    }
                }
            }
            // Current is filled only after the pet bonuses have been applied to the maximum.
            m_CurMP[TablePACKAGE.BT_ENEMY_MP_START + i] = m_MaxMP[TablePACKAGE.BT_ENEMY_MP_START + i];

			// 마나 회복력은 설정해준다.
	        m_TimeChargeMPValue[TablePACKAGE.BT_ENEMY_MP_START + i] = 1.0f + Main.m_BattleManager.GetBuffStateValue( BuffArrayType.MPRecover, false, i );
			
			
			// 튜토리얼 중이면 마나량을 300으로 설정해준다.
			if ( Main.m_Stage.GetCurStageTable().m_Floor == 10000 )
			{
				// This writes the ally slot for group i, not the enemy slot, and it replaces the
				// pet-adjusted values for that slot. Rune bonuses applied afterward still add on
				// top.
				m_MaxMP[TablePACKAGE.BT_MY_MP_START + i] = 300;
            	m_CurMP[TablePACKAGE.BT_MY_MP_START + i] = 300;
			}
        }

        RuneBuffArrayType		 nRunetype;
        // 룬을 착용한 영혼석들에 대해 초기 Mp를 처리한다.        
        for ( int j = 0; j < TablePACKAGE.BT_ALLY_GROUP_COUNT; ++j )
        {
            for ( int i = 0; i < TablePACKAGE.BT_GROUP_CHAR_COUNT; ++i )
            {
                // Character lists are indexed as group times 4 plus position within the group.
                int iIndex = j * 4 + i;
                CharInvenData pChar = Main.m_BattleManager.m_AllyCharsList[iIndex];
                if ( pChar != null )
                {
                    for ( int nCount = 0; nCount < TablePACKAGE.BT_CHAR_RUNE_SIZE; ++nCount )
                    {
                        RuneTable pRuneT = Main.m_GameTableManager.Find_RNT_Table( pChar.m_RuneIndexes[nCount] );
                        if ( pRuneT != null )
                        {
                            nRunetype = (RuneBuffArrayType)pRuneT.RuneEffects;
                            switch ( nRunetype )
                            {
								case RuneBuffArrayType.Non:
									break;
                                    
                                //////////////////////////////////////////////////////////////////////////
                                // 마나 최대량 증가.
                                //////////////////////////////////////////////////////////////////////////
                                case RuneBuffArrayType.MPCapacity:
                                    {
                                        // The rune adds base divided by the slot count times the
                                        // rune value to both maximum and current. For example,
                                        // with 8 slots, base 100 and value 4, both rise by 50.
                                        m_MaxMP[j] += (m_DefaultMP[j] / (float)TablePACKAGE.BT_MAX_SLOT_COUNT) * pRuneT.RuneEffectsValue;
                                        m_CurMP[j] += (m_DefaultMP[j] / (float)TablePACKAGE.BT_MAX_SLOT_COUNT) * pRuneT.RuneEffectsValue;
                                    }
                                    break;
                            };
                        }
                    }
                }
            }
        }

        for ( int j = 0; j < TablePACKAGE.BT_ENEMY_GROUP_COUNT; ++j )
        {
            for ( int i = 0; i < TablePACKAGE.BT_GROUP_CHAR_COUNT; ++i )
            {
                int iIndex = j * 4 + i;
                CharInvenData pChar = Main.m_BattleManager.m_EnemyCharsList[iIndex];
                if ( pChar != null )
                {
                    for ( int nCount = 0; nCount < TablePACKAGE.BT_CHAR_RUNE_SIZE; ++nCount )
                    {
                        RuneTable pRuneT = Main.m_GameTableManager.Find_RNT_Table( pChar.m_RuneIndexes[nCount] );
                        if ( pRuneT != null )
                        {
                            nRunetype = (RuneBuffArrayType)pRuneT.RuneEffects;
                            switch ( nRunetype )
                            {
								case RuneBuffArrayType.Non:
									break;
								
                                //////////////////////////////////////////////////////////////////////////
                                // 마나 최대량 증가.
                                //////////////////////////////////////////////////////////////////////////
                                case RuneBuffArrayType.MPCapacity:
                                    {
                                        // Enemy rune bonuses use the same formula, applied at the
                                        // enemy offset.
                                        m_MaxMP[TablePACKAGE.BT_ENEMY_MP_START + j] += (m_DefaultMP[TablePACKAGE.BT_ENEMY_MP_START + j] / (float)TablePACKAGE.BT_MAX_SLOT_COUNT) * pRuneT.RuneEffectsValue;
                                        m_CurMP[TablePACKAGE.BT_ENEMY_MP_START + j] += (m_DefaultMP[TablePACKAGE.BT_ENEMY_MP_START + j] / (float)TablePACKAGE.BT_MAX_SLOT_COUNT) * pRuneT.RuneEffectsValue;
                                    }
                                    break;
                            };
                        }
                    }
                }
            }
        }
		
        // Redraws the bar once so it reflects the rebuilt values.
        UpdateMPBar();
    }

    // 마나가 충분한지 확인.
    public bool isMpEnough( bool _isAlly, int _Group, float _NeedMP )
    {
        // Picks the ally or enemy half of the arrays, and the group indexes within it.
        int		MPstart = TablePACKAGE.BT_MY_MP_START;
        if ( _isAlly == false )
        {
            MPstart = TablePACKAGE.BT_ENEMY_MP_START;
        }
        // The comparison is inclusive, so exactly enough mana counts as enough.
        if ( m_CurMP[MPstart + _Group] >= _NeedMP )
        {
            return true;
        }
        return false;
    }

    // 해당 영혼석의 Mp의 양을 추가한다.
    public void AddMP( bool _isAlly, int _Group, float _AddMPValue )
    {
        // Positive values regenerate and negative values spend, both through this one path.
        int		MPstart = TablePACKAGE.BT_MY_MP_START;
        if ( _isAlly == false )
        {
            MPstart = TablePACKAGE.BT_ENEMY_MP_START;
        }

        m_CurMP[MPstart + _Group] += _AddMPValue;
        // Current mana is clamped to the range from 0 to maximum, so overspending stops at 0
        // instead of going negative.
        if ( m_CurMP[MPstart + _Group] < 0 )
            m_CurMP[MPstart + _Group] = 0.0f;
        if ( m_CurMP[MPstart + _Group] > m_MaxMP[MPstart + _Group] )
        {
            m_CurMP[MPstart + _Group] = m_MaxMP[MPstart + _Group];
        }

        // Every change redraws the bar, including the per-frame regeneration calls.
        UpdateMPBar();
    }
	
    public void UpdateMPBar()
    {
        // Only slot 0 has a bar and label on screen.
        for ( int i = 0; i < 1 ; ++i )
        {
            Main.m_StageWindowManager.m_MPBar[i].value = m_CurMP[i] / m_MaxMP[i];
            int		CurMP = (int)m_CurMP[i];
            // Current is truncated to an int before formatting, while the maximum is rounded by
            // F0. For example, 12.9 out of 99.6 shows as "12/100".
            Main.m_StageWindowManager.m_MPLabel[i].text = string.Format( "{0:F0}/{1:F0}", CurMP, m_MaxMP[i] );
        }
    }
}
