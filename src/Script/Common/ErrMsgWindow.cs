/*
 * Computes per-buff effect multipliers for one party group from an equipment ownership string and
 * the game tables, then keeps a baseline copy and builds a display text. MakeBuffMultipleValue
 * first writes set ownership flags into the mix tables at slot My or Enemy plus the group. It then
 * sums buff values from the highest mix table found per army type and quality, plus one Princess
 * lookup. BuffReset restores current values from the baseline and clears the god and crit fields,
 * while Reset only zeros current values.
 */
using UnityEngine;
using System;


public class ArtifactState
{
	public string m_CurBuffEffectString;
	
	
	/// <summary>
	/// Fixed at 100 slots, so every loop bound by m_BUF.Length and every buff index must stay below
	/// 100.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] m_fDefaultMultiple = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[100];
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] m_fMultiple = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[100];
	
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool    m_isGod = false;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat 	 m_fCri  = 0f;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat   m_DamageMultiple = 1f;
	
	
	public ArtifactState()
	{
		
		
	}
	
	
	public void Reset()
	{
		for( int i=0; i<Main.m_GameTableManager.m_BUF.Length; ++i )
		{
			m_fMultiple[i] = 0;
		}
	}
	
	public void MakeBuffMultipleValue( bool _isAlly, int _Group, string _EquipHaveStateString )
	{	
		
		int valueStartIndex = (int)RestorationPartyState.My+_Group;
		if( _isAlly == false )
			valueStartIndex = (int)RestorationPartyState.Enemy+_Group;
		
		
		
		// An empty string returns before any flag or multiplier changes, so earlier values remain;
		// null is not caught here.
		if( _EquipHaveStateString == string.Empty )
			return;
		
		
		// 특정 세트효과는 True로 활성 시켜주고,, 아닌건 False 로 밀어줌
		string[] Data = _EquipHaveStateString.Split(',');
		for (int i = 0; i < Main.m_GameTableManager.m_MIX.Length; i++)
		{
			MaterialMixTable pCurEquipSet = Main.m_GameTableManager.m_MIX[i];
			// When the string is shorter, later sets keep their previous ownership flags.
			if( i >= Data.Length ) // 현재 보유중인 장비갯수와 소스코드에서 정의된 방어구세트타입의 갯수가 다를 수 있다. 이때 인덱스가 오버된다.
				break;
			// int.Parse throws on a non-numeric entry; "0,2" marks set 0 not owned and set 1
			// owned.
			if( int.Parse(Data[i]) >= 1 )
                pCurEquipSet.m_isHave[valueStartIndex] = true;
			else
                pCurEquipSet.m_isHave[valueStartIndex] = false;
			
			
			// 예외처리
			if (i == 80) 	// *혈류 라논타입u
			{
				// Entries 80 and 188 are marked owned whatever the string holds.
				pCurEquipSet.m_isHave[valueStartIndex] = true;
			}
			if (i == 188)	// 서큐보스칼기어
			{
				pCurEquipSet.m_isHave[valueStartIndex] = true;
			}
		}
		
		
		
		// Zeroed first because the sums below use +=.
		for( int i=0; i<Main.m_GameTableManager.m_BUF.Length; ++i )
		{
			m_fMultiple[i] = 0;
		}
		
		// 세트테이블을 돌리자
		for (int i = (int)ArmyType.Knight; i < (int)ArmyType.Princess; i++)
		{
			for (int j = (int)QualityGarde.N; j < (int)QualityGarde.Max; j++)
			{
				// 장착한 부위별 칭호중 가장 높은 원더테이블을 가져오자.
				MaterialMixTable pWTbl = Main.m_GameTableManager.Find_PartMaxMIX_Table(_isAlly, _Group, (ArmyType)i, j);
				if (pWTbl == null)
					continue;
				
				
				// 칭호에 버프가 몇개 있는지..
				for( int k=0; k<pWTbl.m_BuffInfo.Count; ++k )
				{
					int buffIndex = pWTbl.m_BuffInfo[k].m_BuffIndex;
					float effectValue = pWTbl.m_BuffInfo[k].m_EffectValue;
					// The same buff from several tables adds up, as in 0.1 plus 0.05 giving 0.15.
					m_fMultiple[buffIndex] += effectValue;
				}
			}
		} 
		
		// 마스코트에대한 버프
		MaterialMixTable pMgtbl = Main.m_GameTableManager.Find_PartMaxMIX_Table(_isAlly, _Group, ArmyType.Princess, (int)0);
		if (pMgtbl != null)
		{
			for( int k=0; k<pMgtbl.m_BuffInfo.Count; ++k )
			{
				int buffIndex = pMgtbl.m_BuffInfo[k].m_BuffIndex;
				float effectValue = pMgtbl.m_BuffInfo[k].m_EffectValue;
				m_fMultiple[buffIndex] += effectValue;
			}
		}
		
		
		// 계산된 값들 세이브 해놀자.
		for( int i=0; i<Main.m_GameTableManager.m_BUF.Length; ++i )
		{
			// This baseline is what BuffReset copies back.
			m_fDefaultMultiple[i] = m_fMultiple[i];
		}
		
		
		// 전투 텍스트
		m_CurBuffEffectString = string.Empty;
		for( int i=0; i<Main.m_GameTableManager.m_BUF.Length; ++i )
		{
			BuffTable pBfT = Main.m_GameTableManager.m_BUF[i];
			if( pBfT == null )
				continue;
			
			if( m_fMultiple[i] != 0 )
			{
				// The value fills the display text's format placeholder.
				m_CurBuffEffectString += string.Format( "-" + pBfT.m_BuffDisplayText[Main.m_UserData.m_SelectedLanguageIndex], m_fMultiple[i] ) + "\n";
			}
		}
	}
	
	public void BuffReset()
	{
		for( int i=0; i<m_fMultiple.Length; ++i )
		{
			m_fMultiple[i]  = m_fDefaultMultiple[i];
		}
		
		m_isGod = false;
		m_fCri  = 0f;
	}
}
