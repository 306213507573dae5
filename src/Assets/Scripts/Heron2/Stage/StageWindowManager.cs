using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The battle screen.
/// </summary>
public class StageWindowManager : MonoBehaviour
{
	public bool m_isVisible;
	public float m_CurBoostTimeScale = 1f;

	public UILabel m_CurGoldLabel;
	public UILabel m_CurDPSLabel;
	public UILabel m_PotionUseGoldLabel;
	public GameObject m_DropItemShowRoot;
	public UISlider[] m_MPBar;
	public UILabel[] m_MPLabel;
	public UIToggle[] m_SkillAutoToggle;
	public StagePotionBtn[] m_StagePotionBtn;

	public void OpenWindow() { throw new NotImplementedException("SKELETON"); }
	public void CloseWindow() { throw new NotImplementedException("SKELETON"); }
	public void ShowStageIntro() { throw new NotImplementedException("SKELETON"); }
	public void HideStageIntro() { throw new NotImplementedException("SKELETON"); }
	public void ShowIntroTip(int _TipIndex) { throw new NotImplementedException("SKELETON"); }
	public void ShowWave(int _Wave) { throw new NotImplementedException("SKELETON"); }
	public void OpenBossWarning() { throw new NotImplementedException("SKELETON"); }
	public void CloseBossWarning() { throw new NotImplementedException("SKELETON"); }
	public void ResetBossSkill() { throw new NotImplementedException("SKELETON"); }
	public void UpdateStageBossHP(Heron _Boss, bool _isShow) { throw new NotImplementedException("SKELETON"); }
	public void ShowTimeAttack() { throw new NotImplementedException("SKELETON"); }
	public void UpdateTimeAttack(ObscuredFloat _LeftTime) { throw new NotImplementedException("SKELETON"); }
	public void SetNameUI() { throw new NotImplementedException("SKELETON"); }
	public void SettingStageBG() { throw new NotImplementedException("SKELETON"); }
	public void SetStageTypeNormalUI() { throw new NotImplementedException("SKELETON"); }
	public void SetStageTypeRaidUI() { throw new NotImplementedException("SKELETON"); }
	public void SetStageTypePvPUI() { throw new NotImplementedException("SKELETON"); }
	public void SetStageTypeLogBridgeUI() { throw new NotImplementedException("SKELETON"); }
	public void SetStageTypeAzitUI() { throw new NotImplementedException("SKELETON"); }
	public void SetStageTypeTestTowerUI() { throw new NotImplementedException("SKELETON"); }
	public void SetStageTypeRubyDungeonUI() { throw new NotImplementedException("SKELETON"); }
	public void InitAllyPrincessSkill(MaterialMixTable _DressItem, int _Group) { throw new NotImplementedException("SKELETON"); }
	public void InitEnemyPrincessSkill(MaterialMixTable _DressItem) { throw new NotImplementedException("SKELETON"); }
	public void LinkAllySkillBtn(Heron _Heron, int _Index) { throw new NotImplementedException("SKELETON"); }
	public void LinkAllyStateWindow(Heron _Heron, int _Index) { throw new NotImplementedException("SKELETON"); }
	public void LinkEnemySkillBtn(Heron _Heron, int _Index) { throw new NotImplementedException("SKELETON"); }
	public void LinkEnemyStateWindow(Heron _Heron, int _Index) { throw new NotImplementedException("SKELETON"); }
	public void UpdatePotionBtns() { throw new NotImplementedException("SKELETON"); }
	public IEnumerator REQ_usejewelheal() { throw new NotImplementedException("SKELETON"); }
	public string RES_usejewelheal(string _Result, string _Text) { throw new NotImplementedException("SKELETON"); }
}
