/*
 * Shows one character's stats, level, experience, grade, buffs and 3D model in an NGUI panel, and
 * animates experience gains over time. SetData copies the given inventory entry into this panel's
 * own CharInvenData, spawns the model under the sorting controller and fills every label once.
 * UpdateExp only sets a new target experience; Update then moves the shown experience toward it
 * each frame, writes that value back into m_CharInvenData.m_CurExp and recomputes the stats from
 * it. UpdateGrade redraws labels for a grade raised by the given amount without storing that
 * grade. SetData must run first, because the other methods read the data it copies.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage;

public class BeforeChar : MonoBehaviour
{
	/// <summary>
	/// This panel's own copy of the entry. During an animation Update overwrites m_CurExp with the
	/// shown value, so it holds intermediate experience until the animation ends.
	/// </summary>
	public CharInvenData m_CharInvenData = new CharInvenData ();	//현재 캐릭터 인벤토리 데이터
	
	public UISprite m_StarSprite;
	public InGUICharSortingController m_InGUICharSortingController;
	
	public UILabel m_AtkLabel;
	public UILabel m_HPLabel;
	public UILabel m_BattlePointLabel;
	public UILabel m_CriLabel;
	
	public UILabel m_LevelLabel;		//레벨
	public UILabel m_ExpValue;			// exp 수치
	
	public UISlider m_ExpGauge;			//경험치 게이지 이미지
	public UILabel m_AddExpLabel;		//추가 된 경험치
	public UILabel m_AddMaxLevelLabel;	//최대 레벨 추가 라벨
	
	/// <summary>
	/// Set by UpdateExp to 1 plus 3 for each level crossed. For example, a gain from level 4 to
	/// level 6 gives 2 * 3 + 1 = 7.
	/// </summary>
	private float m_fExpChangeTime = 1.0f;		//몇 초에 걸쳐 올라갈지 time
	/// <summary>
	/// Both this and m_TargetExp are total experience, not experience within the current level, so
	/// the level is always derived from them through GetLevel.
	/// </summary>
	private float m_DisplayExp = 0;			//현재 오른 경험치(Level포함)
	private float m_TargetExp = 0;			//오를 경험치(Level포함)
	private int m_DisplayLevel = 0;			//현재 오른 레벨
	/// <summary>
	/// Seconds since the last UpdateExp call; UpdateExp resets it and Update uses it as the lerp
	/// fraction.
	/// </summary>
	private float p_lifetime = 0.0f;		//얼마의 시간이 경과될지에 대한 체크.
	
	private int m_iDefaultGrade = 0;		//초기 등급
	/// <summary>
	/// Experience at SetData time; UpdateExp shows any gain as the difference from this value.
	/// </summary>
	private int m_iDefaultExp = 0;			//초기 exp
	
	public UISprite m_GradeBG;				//등급 BG
	public UILabel m_BuffLabel;				//버프 라벨
	public UISprite m_PassiveIcon;			//패시브 아이콘
	public UISprite m_PassiveLevelBG;		//패시브 레벨 BG;
	public UILabel m_EnchantLevelLabel;
	
	//업데이트.
	public void SetData(CharInvenData _pCharInvenData)
	{
		m_CharInvenData.m_CharIndex = _pCharInvenData.m_CharIndex;
		m_CharInvenData.m_CurExp = _pCharInvenData.m_CurExp;
		m_CharInvenData.m_CurGrade = _pCharInvenData.m_CurGrade;
		m_CharInvenData.m_UniqueIndex = _pCharInvenData.m_UniqueIndex;
		m_CharInvenData.pCHT = _pCharInvenData.pCHT;
		
		m_iDefaultGrade = m_CharInvenData.pCHT.m_DefaultGrade;
		
		// Shown and target experience start equal, so Update does no work until UpdateExp changes
		// the target.
		m_TargetExp = m_CharInvenData.m_CurExp;
		m_DisplayExp = m_TargetExp;
		m_iDefaultExp = m_CharInvenData.m_CurExp;

		m_CharInvenData.m_BuffIndex = _pCharInvenData.m_BuffIndex;
		m_CharInvenData.m_BuffValue = _pCharInvenData.m_BuffValue;
		m_CharInvenData.m_RuneIndexes = _pCharInvenData.m_RuneIndexes;
		m_CharInvenData.m_SkillLevel = _pCharInvenData.m_SkillLevel;
		m_CharInvenData.m_SpecialWeaponIndex = _pCharInvenData.m_SpecialWeaponIndex;
		m_CharInvenData.m_PassiveIndex = _pCharInvenData.m_PassiveIndex;
		m_CharInvenData.m_EnchantLevel = _pCharInvenData.m_EnchantLevel;
		
		// Grade is written with two digits, so grade 3 gives "ui_star03".
		m_StarSprite.spriteName = string.Format ("ui_star{0:00}",m_CharInvenData.m_CurGrade);
		NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
		
		GameObject obj = null;
		
		// The model prefab is loaded from Resources by the table's model name; the cast assumes
		// the loaded asset is a GameObject.
		obj = (GameObject)GameObject.Instantiate(Resources.Load(m_CharInvenData.pCHT.m_ModelName));
		
		Animator anim = obj.GetComponentInChildren<Animator>();
		
		if(anim != null)
		{
			// Root motion is turned off so animations cannot move the model away from the zeroed
			// local position set below.
			anim.applyRootMotion = false;
		}
		
		Main.m_CharacterManager.SetWeaponImg(obj, m_CharInvenData);

		// Puts the model and all its children on the NGUI layer so it renders with the UI.
		NGUITools.SetChildLayer(obj.transform, LayerMask.NameToLayer("NGUI"));

		if (obj != null)
		{
			Transform Obj_Transform = obj.transform;
			
			// The model is parented first and then given an identity local transform, so it sits
			// at the controller's origin at unit scale.
			Obj_Transform.parent = m_InGUICharSortingController.gameObject.transform;
			Obj_Transform.localPosition = Vector3.zero;
			Obj_Transform.localRotation = Quaternion.identity;
			
			Obj_Transform.localScale = Vector3.one;
			
			Obj_Transform.gameObject.layer = m_InGUICharSortingController.gameObject.layer;
		}
		
		// Runs after the model is attached so the controller starts with the new child in place.
		m_InGUICharSortingController.Init();
		
		
		CharStateValue stateValue = new CharStateValue();
		stateValue.SetDefaultState(m_CharInvenData, true, 0, false);
		
		// true gives the base attack and false the current attack. When they differ the label adds
		// the bonus in green subscript NGUI markup; base 1000 and current 1200 give "1,200
		// [22ff22][sub](+200)[-]".
		float atkPoint = Main.m_CharacterManager.GetAttackPoint(m_CharInvenData, true);
		float curatkPoint = Main.m_CharacterManager.GetAttackPoint(m_CharInvenData, false);
		
		//ATK
		if(atkPoint == curatkPoint)
		{
			m_AtkLabel.text = string.Format("{0:N0}", atkPoint);
		}
		else
		{
			m_AtkLabel.text = string.Format("{0:N0} [22ff22][sub](+{1:N0})[-]", curatkPoint, curatkPoint - atkPoint);
		}
		
		//HP
		if(stateValue.m_DefaultHP == stateValue.m_CurHP)
		{
			m_HPLabel.text = string.Format("{0:N0}", stateValue.m_DefaultHP);
		}
		else
		{
			m_HPLabel.text = string.Format("{0:N0} [22ff22][sub](+{1:N0})[-]", stateValue.m_CurHP, stateValue.m_CurHP - stateValue.m_DefaultHP);
		}

		//C%
		if(m_CriLabel != null)
		{
			if(stateValue.m_DefaultCriticalPercent == stateValue.m_CurCriticalPercent)
			{
				m_CriLabel.text = string.Format("{0:N0}", stateValue.m_CurCriticalPercent);
			}
			else
			{
				m_CriLabel.text = string.Format("{0:N0} [22ff22][sub](+{1:N0})[-]", stateValue.m_CurCriticalPercent, stateValue.m_CurCriticalPercent - stateValue.m_DefaultCriticalPercent);
			}
		}
		
		float PrePoint = Main.m_CharacterManager.GetBattlePoint(m_CharInvenData);

		if(m_BattlePointLabel != null)
		{
			CharStateValue curstateValue = new CharStateValue();
			curstateValue.SetDefaultState(m_CharInvenData, true, 0, false);
			// In SetData this label shows the skill attack multiplier with one decimal, such as "x
			// 1.5", while UpdateGrade and Update write the battle point into the same label.
			m_BattlePointLabel.text = string.Format("x {0:F1}", curstateValue.m_CurSkillAttackMultiple);
		}
		
		// Level comes from total experience and the level cap comes from grade; the exp text below
		// covers only the current level.
		int Level = Main.m_CharacterManager.GetLevel((int)m_CharInvenData.m_CurExp);
		int MaxLevel = Main.m_CharacterManager.GetMaxLevel((int)m_CharInvenData.m_CurGrade);
		
		if(m_LevelLabel != null)
		{
			m_LevelLabel.text = string.Format("Lv. {0} [00FFFF]/ {1}[-]", Level, MaxLevel);
		}
		
		int CurExp = Main.m_CharacterManager.GetCurLevelExpValue((int)m_CharInvenData.m_CurExp);
		int MaxCurExp = Main.m_CharacterManager.GetCurLevelMaxExpValue((int)m_CharInvenData.m_CurExp);
		
	 	if(m_ExpValue != null)
		{
			m_ExpValue.text = string.Format("{0}/{1}", CurExp, MaxCurExp);
		}
		
		if(m_ExpGauge != null)
		{
			m_ExpGauge.value = Main.m_CharacterManager.GetExpGauge((int)m_CharInvenData.m_CurExp);
		}
		
		// At or above the cap, "MAX" replaces the cur/max text that was just set.
		if(Level >= MaxLevel)
		{
			if(m_ExpValue != null)
			{
				m_ExpValue.text = string.Format("MAX");
			}
		}

		//최대 레벨 업 혹은 레벨업 했을 시 '+0,000,000' 표시
		m_AddExpLabel.text = string.Empty;

		m_GradeBG.spriteName = string.Format("new_box_{0}grade", m_CharInvenData.m_CurGrade);
		m_AddMaxLevelLabel.gameObject.SetActive(false);
		
		m_BuffLabel.text = string.Empty;
		float BuffValue = 0;
		bool IsBuff = false;
		
		// Four buff slots, where -1 marks an empty slot. Each filled slot adds its value divided
		// by the table's m_RangeMax, and the sum is always divided by 4. One slot at 60 of 100
		// gives 0.6 / 4 * 100 = "15%".
		for(int i = 0; i < 4; ++i)
		{
			if(m_CharInvenData.m_BuffIndex[i] != -1)
			{
				IsBuff = true;
				
				BuffTable pBUF = Main.m_GameTableManager.m_BUF[m_CharInvenData.m_BuffIndex[i]];
				if(pBUF != null)
				{
					BuffValue += (float)m_CharInvenData.m_BuffValue[i] / (float)pBUF.m_RangeMax;
				}
			}
		}
		if(IsBuff)
		{
			m_BuffLabel.text = string.Format("{0:N0}%", BuffValue/4f * 100) + "\n";
		}
		

		// After the percentage, one line is added for each filled slot, using the table's
		// m_MiniShow as the format string and the raw value as its argument.
		for(int i = 0; i < 4; ++i)
		{
			if(m_CharInvenData.m_BuffIndex[i] != -1)
			{
				float Value = m_CharInvenData.m_BuffValue[i];
				m_BuffLabel.text += string.Format(Main.m_GameTableManager.m_BUF[m_CharInvenData.m_BuffIndex[i]].m_MiniShow, Value) + "\n";
			}
		}
		
		if(m_EnchantLevelLabel != null)
		{
			// Enchant level is shown only when it is positive, for example "+2"; otherwise the
			// label is cleared.
			if(m_CharInvenData.m_EnchantLevel > 0)
			{
				m_EnchantLevelLabel.text = string.Format("+{0}", m_CharInvenData.m_EnchantLevel);
			}
			else
			{
				m_EnchantLevelLabel.text = string.Empty;
			}
		}
	}
	
	//강화창이 닫혔거나, 영웅을 바꿨을 때 호출.
	public void CloseWindow()
	{
		NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
		m_InGUICharSortingController.Stop();
	}
	
	//업데이트 된 경험치 값만 받아서 경험치바만 변경한다.
	public void UpdateExp(int _CurExp)
	{
		// The previous level comes from the old target rather than the shown value, so a call made
		// mid-animation measures levels from the last target.
		int prevLevel = Main.m_CharacterManager.GetLevel((int)m_TargetExp);
		int nextLevel = Main.m_CharacterManager.GetLevel((int)_CurExp);
		
		m_fExpChangeTime = Mathf.Abs(nextLevel - prevLevel) * 3.0f + 1.0f;
		p_lifetime = 0.0f;
		m_TargetExp = _CurExp;
		
		//add exp
		if(m_iDefaultExp != m_TargetExp)
		{
			m_AddExpLabel.text = string.Format("+{0:N0}", m_TargetExp - m_iDefaultExp);
			m_AddExpLabel.gameObject.SetActive(true);
		}
		else
		{
			m_AddExpLabel.text = string.Empty;
			m_AddExpLabel.gameObject.SetActive(false);
		}
	}

	//강화했을 경우
	public void UpdateGrade(int _AddGrade)
	{
		//등급 증가
		int addedGrade = m_CharInvenData.m_CurGrade + _AddGrade;
		
		CharStateValue stateValue = new CharStateValue();
		stateValue.SetDefaultState(m_CharInvenData, true, 0, false);

		//ATK
		float atkPoint = Main.m_CharacterManager.GetAttackPoint(m_CharInvenData, true);
		float curatkPoint = Main.m_CharacterManager.GetAttackPoint(m_CharInvenData, false);
		
		m_AtkLabel.text = string.Format("{0:N0}", curatkPoint);

		//HP
		m_HPLabel.text =  string.Format("{0:N0}", stateValue.m_CurHP);
		
		//C%
		if(m_CriLabel != null)
		{
			m_CriLabel.text = string.Format("{0:N0}%", stateValue.m_CurCriticalPercent);
		}
		
		//전투력
		float NextPoint = Main.m_CharacterManager.GetBattlePoint(m_CharInvenData);
		if(m_BattlePointLabel != null)
		{
			m_BattlePointLabel.text = string.Format("{0:N0}", NextPoint);
		}
		
		m_StarSprite.spriteName = string.Format ("ui_star{0:00}",addedGrade);
		
		int Level = Main.m_CharacterManager.GetLevel((int)m_CharInvenData.m_CurExp);
		int MaxLevel = Main.m_CharacterManager.GetMaxLevel(addedGrade);
		
		if(m_LevelLabel != null)
		{
			m_LevelLabel.text = string.Format("Lv. {0} [00FFFF]/ {1}[-]", Level, MaxLevel);
		}
		
		int CurExp = Main.m_CharacterManager.GetCurLevelExpValue((int)m_CharInvenData.m_CurExp);
		int MaxCurExp = Main.m_CharacterManager.GetCurLevelMaxExpValue((int)m_CharInvenData.m_CurExp);
		
		if(m_ExpValue != null)
		{
			m_ExpValue.text = string.Format("{0}/{1}", CurExp, MaxCurExp);
		}
		
		if(Level >= MaxLevel)
		{
			if(m_ExpValue != null)
			{
				m_ExpValue.text = string.Format("MAX");
			}
		}
		
		m_GradeBG.spriteName = string.Format("new_box_{0}grade", addedGrade);
	}
	
	
	
	void Update()
	{
		// While the enchant window is hidden this returns early, so the animation pauses and
		// p_lifetime stops growing.
		if(Main.m_CharEnchantWindow.m_isVisible == false)
			return;
		
		//경험치가 변경되었을 경우 업데이트함.
		if(m_DisplayExp != m_TargetExp)
		{
			//넘버 바뀌는 시간.
			m_DisplayExp = Mathf.Lerp(m_DisplayExp, m_TargetExp, p_lifetime / 1.0f);
			p_lifetime += Time.deltaTime;
			
			CharStateValue stateValue = new CharStateValue();
			// The truncated shown value is written into the shared data so every stat, level and
			// gauge call below reflects the intermediate experience.
			m_CharInvenData.m_CurExp = (int)m_DisplayExp;
			stateValue.SetDefaultState(m_CharInvenData, true, 0, false);
			
			//ATK
			float atkPoint = Main.m_CharacterManager.GetAttackPoint(m_CharInvenData, true);
			float curatkPoint = Main.m_CharacterManager.GetAttackPoint(m_CharInvenData, false);
			
			m_AtkLabel.text = string.Format("{0:N0}", curatkPoint);
			
			//HP
			m_HPLabel.text = string.Format("{0:N0}", stateValue.m_CurHP);
			
			//C%
			if(m_CriLabel != null)
			{
				m_CriLabel.text = string.Format("{0:N0}%", stateValue.m_CurCriticalPercent);
			}
			
			//전투력
			float NextPoint = Main.m_CharacterManager.GetBattlePoint(m_CharInvenData);
			if(m_BattlePointLabel != null)
			{
				m_BattlePointLabel.text = string.Format("{0:N0}", NextPoint);
			}
			
			//LEVEL
			int Level = Main.m_CharacterManager.GetLevel((int)m_CharInvenData.m_CurExp);
			int MaxLevel = Main.m_CharacterManager.GetMaxLevel((int)m_CharInvenData.m_CurGrade);
			
			if(m_LevelLabel != null)
			{
				m_LevelLabel.text = string.Format("Lv. {0} [00FFFF]/ {1}[-]", Level, MaxLevel);
			}
			
			int CurExp = Main.m_CharacterManager.GetCurLevelExpValue((int)m_CharInvenData.m_CurExp);
			int MaxCurExp = Main.m_CharacterManager.GetCurLevelMaxExpValue((int)m_CharInvenData.m_CurExp);
			
			if(m_ExpValue != null)
			{
				m_ExpValue.text = string.Format("{0}/{1}", CurExp, MaxCurExp);
			}
			
			if(m_ExpGauge != null)
			{
				m_ExpGauge.value = Main.m_CharacterManager.GetExpGauge((int)m_CharInvenData.m_CurExp);
			}
			
			if(m_ExpGauge != null)
				m_ExpGauge.value = Main.m_CharacterManager.GetExpGauge((int)m_CharInvenData.m_CurExp);
			
			if(Level >= MaxLevel)
			{
				if(m_ExpValue != null)
				{
					m_ExpValue.text = string.Format("MAX");
				}
			}
		}
	}
}
