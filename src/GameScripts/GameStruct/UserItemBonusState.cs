using UnityEngine;

public class UserItemBonusState
{	
	public int m_HealerLevel = 1;						// 치유사의 레벨.
	public float m_StackCardRespawnIntervalBonus = 0.0f; // 스택 카드 재생성 시간 보너스 퍼센트 표시 값
	public float m_KnightLv2BonusValue = 0.0f;	
	public float m_ArcherLv2BonusValue = 0.0f;
	public float m_MagicianLv2BonusValue = 0.0f;
	public float m_TowerHPBonusValue = 0.0f;
	public float m_SkillGaugeBonusValue = 0.0f;
	public float m_SCVLevel = 1.0f; //차원행상인 배율

	public UserItemBonusState()
	{
	}
}
