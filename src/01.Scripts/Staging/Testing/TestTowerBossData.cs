using UnityEngine;

public class TestTowerBossData {
	
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iCurRanking;						// 현재 보스전의 내 등수
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iLastKillBossLevel;						// 가장 마지막으로 짱먹은 미궁보스 층수

	public long m_AttackPoint;										// 현재 보스전에서 보스에게 입힌 누적 대미지
	public int m_AttackCnt;											// 현재 보스전에서 보스에게 대미지를 입힌 횟수

	public int m_iTotalCnt;											// 현재 보스전에 참여한 인원
}
