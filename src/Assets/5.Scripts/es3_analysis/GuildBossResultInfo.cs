using UnityEngine;

public class GuildBossResultInfo {
	public long iLeftHP;		// 남은 체력.
	public long iMaxHP;			// 최대 체력.
	public int iAttackAzitIndex; // 공격 아지트 테이블 인덱스.
	public int iIsMyConqure;	// 클랜 아지트 여부.

	public long iAttackPoint;	// 이번에 준 데미지.

}
