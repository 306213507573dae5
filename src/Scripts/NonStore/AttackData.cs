/*
 * Carries one attack's data between two Heron objects, with its flags and numbers held in the
 * anti-cheat library's obscured types.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class AttackData
{
    public AttackType m_AttackType;

    public ObscuredBool m_isSkill;
    public ObscuredBool m_isCritical;

    public ObscuredDouble m_fDefalutAttackStr;
    public ObscuredDouble m_fAttackStr;

    public Heron m_MasterHeron;
    public Heron m_TargetHeron;
    public ObscuredFloat m_fCriPercent;

    public SkillTable m_pSKT;
}
