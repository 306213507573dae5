/*
 * Fills a character detail card from one CharInvenData and routes the card's button clicks.
 * SetData is the entry point: it shows or hides the root, spawns the character model under the
 * sorting controller, works out the shown stats through CharStateValue and the character manager,
 * and shows or hides buttons by level and grade. UpdateWindow reruns SetData on the stored data.
 * Each click handler does one of three things: closes the card window and opens another, starts a
 * request coroutine on the INN window manager, or queues a message. Some handlers read level and
 * passive-reset fields that SetData or ClickResetPassiveBtn stored earlier.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharCardInfoSlot : MonoBehaviour {
	public GameObject m_Root;
	public UILabel m_NameLabel;
	public UISprite m_StarSprite;
	public InGUICharSortingController m_InGUICharSortingController;
	public UILabel m_AtkLabel;
	public UILabel m_HPLabel;
	public UILabel m_CriLabel;
	public UILabel m_LevelLabel;
	/// <summary>
	/// Level derived from current exp in SetData. ClickEnchantBtn, ClickEnchantOptionBtn and
	/// ClickEnchantLevelBtn read it, so it stays 0 until SetData has run.
	/// </summary>
	int m_iLevel = 0;
	public UILabel m_MaxLevelLabel;
	/// <summary>
	/// Level cap for the current grade, set in SetData and compared against m_iLevel by
	/// ClickEnchantBtn.
	/// </summary>
	int m_iMaxLevel = 0;
	public UILabel m_ExpValue;
	public UISlider m_ExpGauge;
	public UILabel m_SkillNameLabel;
	public UILabel m_SkillExplainLabel;

	public UIButton m_EnchantBtn;
	public UIButton m_UpGradeBtn;
	public UIButton m_EnchantOptionBtn;
	public UIButton m_DefaultGradeUpBtn;
	public UILabel m_CharStoryLabel;

	public GameObject m_StatRoot;
	public GameObject m_StoryRoot;

	public CharInvenData m_pCharInvenData;
	public GameObject m_NewMark;

	public UILabel m_BuffLabel;
	public UILabel m_BattlePointLabel;
	public UISprite m_ArmyTypeIcon;
	public UISprite m_GradeBG;
	public UIToggle m_LockToggle;
	public UISprite m_SkillIcon;
	public UISprite m_SkillGradeBG;

	public UILabel m_SkillLevelLabel;
	public SkillLevelUpSlot m_SkillLevelUpSlot_10;
	public SkillLevelUpSlot m_SkillLevelUpSlot_1;
	public UIButton m_BlackFeatherLevelUpBtn;

	public UISlider m_CharCardGauge;
	public UILabel m_CharCardCntLabel;

	public GameObject m_PassiveOpenBtnObj;
	public GameObject m_PassiveOpenEffectObj;
	public UILabel m_PassiveNameLabel;
	public UILabel m_PassiveExpLabel;
	public UISprite m_PassiveIcon;
	public UISprite m_PassiveLevelBG;
	public UISprite m_ElementTypeIcon;
	public GameObject m_PassiveResetBtnObj;

	/// <summary>
	/// Card-table index and piece count chosen by ClickResetPassiveBtn and sent by the reset
	/// confirm handlers. They keep their earlier values when the base grade is neither seven nor
	/// eight.
	/// </summary>
	int m_iCharCardIndex = -1; 
	int m_iNeedPieceCnt = 20;

	public UILabel m_EnchantLevelLabel;

	public GameObject m_ButtonRoot;

	/// <summary>
	/// SetData fills all five slots, one per entry of m_RuneIndexes.
	/// </summary>
	public RuneSlot[] m_RuneSlots = new RuneSlot[5];
	public UILabel m_MaxATKLabel;
	public UILabel m_MaxHPLabel;
	void Start () {

	}

	void Update () {

	}

	void ClickPassiveOpen()
	{
		// The request runs as a coroutine on this component, so it stops if this object is
		// deactivated.
		StartCoroutine(Main.m_INNWindowManager.REQ_passiveopen(m_pCharInvenData));
	}
	void ClickChangePassiveBtn()
	{
		// The target character is stored on the message box manager before the ChangePassive
		// message is queued.
		Main.m_MessageBoxManager.m_ChangePassiveTargetChar = m_pCharInvenData;
		Main.m_MessageBoxManager.Add_Message(GameMessageType.ChangePassive, ErrorList.GetErrorText(342));
	}
	void ClickPassiveLevelUpBtn()
	{
		// -1 means no passive is assigned: a plain notice is shown and no level-up message is
		// queued.
		if(m_pCharInvenData.m_PassiveIndex == -1)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(344));
			return;
		}
		PassiveTable iPSVT = Main.m_GameTableManager.Find_PSV_Table(m_pCharInvenData.m_PassiveIndex);
		if(iPSVT != null)
		{
		}
		Main.m_MessageBoxManager.m_UpgradePassiveTargetChar = m_pCharInvenData;
		Main.m_MessageBoxManager.Add_Message(GameMessageType.PassiveLevelUp, ErrorList.GetErrorText(343));
	}
	void ClickLockBtn()
	{
		// The toggle state maps to 1 for locked and 0 for unlocked. The unique index is narrowed
		// to int for the request.
		int iLock = 0;
		if(m_LockToggle.value == true)
		{
			iLock = 1;
		}
		StartCoroutine(Main.m_INNWindowManager.REQ_setcharlock(iLock, (int)m_pCharInvenData.m_UniqueIndex));
	}

	public void ShowStory()
	{
		// Cards without a stat panel have nothing to swap, so the call does nothing.
		if(m_StatRoot == null)
			return;
		m_StatRoot.SetActive(false);
		m_StoryRoot.SetActive(true);
	}

	/// <summary>
	/// Builds the skill explanation from localized format templates. It feeds them current values
	/// from a fresh CharStateValue and their differences from the table's base values.
	/// </summary>
	string SkillSpecificString(SkillTable _pSKT)
	{
		string iResult = string.Empty;

		CharStateValue pStateValue = new CharStateValue();
		pStateValue.SetDefaultState(m_pCharInvenData, true);

		// Weak-ally targeting uses template 216 instead of 218. Both get the current attack
		// multiple and its bonus over the table value, e.g. 2.5 against a base of 2.0 gives 0.5.
		if(_pSKT.m_SearchTargetType == SearchTargetType.WeekAlly)
		{
			iResult += string.Format(ErrorList.GetErrorText(216), pStateValue.m_CurSkillAttackMultiple, pStateValue.m_CurSkillAttackMultiple - _pSKT.m_AttackMultiple);
		}
		else
		{
			iResult += string.Format(ErrorList.GetErrorText(218), pStateValue.m_CurSkillAttackMultiple, pStateValue.m_CurSkillAttackMultiple - _pSKT.m_AttackMultiple);
		} 
		// The hit count includes the state's attack-count bonus, followed by the table's attack
		// interval.
		iResult += string.Format(ErrorList.GetErrorText(219), _pSKT.m_AttackCnt + pStateValue.m_CuriSkillAttackCountUp, _pSKT.m_fAttackInterval);
		if(_pSKT.m_isMultiTarget == 1)
		{
			iResult += string.Format(ErrorList.GetErrorText(220));
		}
		else
		{
			// Single-target skills only end the line, so the MP line starts on its own row.
			iResult += string.Format("\n");
		}
		// [22ff22]…[-] is NGUI color markup. The bracket shows the current MP cost minus the
		// default cost, to one decimal.
		iResult += string.Format("MP {0:F1}[22ff22]({1:F1})[-]\n", pStateValue.m_CurSkillNeedMP, pStateValue.m_CurSkillNeedMP - pStateValue.m_DefaultiSkillNeedMP);
		return iResult;
	}
	/// <summary>
	/// Removes the spawned model and stops the sorting controller. SetData must run again to show a
	/// model.
	/// </summary>
	public void CloseWindow()
	{
		NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
		m_InGUICharSortingController.Stop();
	}
	/// <summary>
	/// Re-reads the stored character so the card reflects any changes made to it.
	/// </summary>
	public void UpdateWindow()
	{
		SetData(m_pCharInvenData);
	}
	/// <summary>
	/// A null argument hides the whole card and leaves every widget as it was.
	/// </summary>
	public void SetData(CharInvenData _pCharInvenData)
	{
		m_pCharInvenData = _pCharInvenData;
		if(m_pCharInvenData == null)
		{
			m_Root.SetActive(false);
			return;
		}
		m_Root.SetActive(true);
		m_GradeBG.spriteName = "box_1grade";
		// Each new character opens on the stat view, not the story view.
		if(m_StatRoot != null)
		{
			m_StatRoot.SetActive(true);
			m_StoryRoot.SetActive(false);
		}
		if(m_ButtonRoot != null)
		{
			// A unique index of -1 hides the action buttons.
			if(_pCharInvenData.m_UniqueIndex == -1)
			{
				m_ButtonRoot.gameObject.SetActive(false);
			}
			else
			{
				m_ButtonRoot.gameObject.SetActive(true);
			}
		}

		if(m_LockToggle != null)
		{
			if(m_pCharInvenData.m_isLock == 1)
			{
				m_LockToggle.value = true;
			}
			else
			{
				m_LockToggle.value = false;
			}
		}
		// Sprite names embed the grade, e.g. grade 5 gives new_box_5grade. The star sprite pads to
		// two digits, giving ui_star05.
		m_GradeBG.spriteName = string.Format("new_box_{0}grade", m_pCharInvenData.m_CurGrade);
		m_SkillGradeBG.spriteName = string.Format("new_box_{0}grade", m_pCharInvenData.m_CurGrade);
		if(m_pCharInvenData.m_EnchantLevel > 0)
		{
			m_NameLabel.text = string.Format("+{0} {1}", m_pCharInvenData.m_EnchantLevel, m_pCharInvenData.pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex]);
		}
		else
		{
			m_NameLabel.text = string.Format("{0}", m_pCharInvenData.pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex]);	
		}

		m_StarSprite.spriteName = string.Format("ui_star{0:00}", m_pCharInvenData.m_CurGrade);

		// The previous model is cleared before the new one is spawned, so repeated calls don't
		// stack models.
		NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
		GameObject convertedObject = null;
		// Loads the prefab named by the table's model name from Resources and instantiates it.
		convertedObject = (GameObject)Instantiate(Resources.Load(m_pCharInvenData.pCHT.m_ModelName));
		Animator animChild = convertedObject.GetComponentInChildren<Animator>();
		if(animChild != null)
		{
			// Turning root motion off stops animations from moving the model away from its slot.
			animChild.applyRootMotion = false;
		}

		Main.m_CharacterManager.SetWeaponImg(convertedObject, m_pCharInvenData);

		// Puts the whole model hierarchy on the NGUI layer.
		NGUITools.SetChildLayer(convertedObject.transform, LayerMask.NameToLayer("NGUI"));
		if(convertedObject != null)
		{
			// Parenting with an identity local transform places the model exactly at the
			// controller's origin, rotation and scale.
			Transform trans = convertedObject.transform;
			trans.parent = m_InGUICharSortingController.gameObject.transform;
			trans.localPosition = Vector3.zero;
			trans.localRotation = Quaternion.identity;
			trans.localScale = Vector3.one;
			trans.gameObject.layer = m_InGUICharSortingController.gameObject.layer;
		}
		// Init runs only after the model is attached under the controller.
		m_InGUICharSortingController.Init();
		if(m_ArmyTypeIcon != null)
		{
			// Army types other than these four keep the previous icon.
			switch(m_pCharInvenData.pCHT.m_ArmyType)
			{
			case (int)ArmyType.Knight:
				m_ArmyTypeIcon.spriteName = "card_job_knight";
				break;
			case (int)ArmyType.Archer:
				m_ArmyTypeIcon.spriteName = "card_job_archer";
				break;
			case (int)ArmyType.Magician:
				m_ArmyTypeIcon.spriteName = "card_job_wizard";
				break;
			case (int)ArmyType.Healer:
				m_ArmyTypeIcon.spriteName = "card_job_healer";
				break;
			}
		}
		CharStateValue pStateValue = new CharStateValue();
		pStateValue.SetDefaultState(m_pCharInvenData, true);

		// true and false give the base and full attack. When they differ, the label shows the full
		// value with a green subscript bonus, e.g. 1000 and 1200 show 1,200 (+200).
		float fATK = Main.m_CharacterManager.GetAttackPoint(m_pCharInvenData, true);
		float fMaxATK = Main.m_CharacterManager.GetAttackPoint(m_pCharInvenData, false);
		if(fATK == fMaxATK)
		{
			m_AtkLabel.text = string.Format("{0:N0}", fATK);
		}
		else
		{
			m_AtkLabel.text = string.Format("{0:N0} [22ff22][sub](+{1:N0})[-]", fMaxATK, fMaxATK - fATK);
		} 

		// HP and critical use the same pattern, comparing the default and current values from
		// CharStateValue.
		if(pStateValue.m_DefaultHP == pStateValue.m_CurHP)
		{
			m_HPLabel.text = string.Format("{0:N0}", pStateValue.m_DefaultHP);
		}
		else
		{
			m_HPLabel.text = string.Format("{0:N0} [22ff22][sub](+{1:N0})[-]", pStateValue.m_CurHP, pStateValue.m_CurHP - pStateValue.m_DefaultHP );
		} 
		if(m_CriLabel != null)
		{
			if(pStateValue.m_DefaultCriticalPercent == pStateValue.m_CurCriticalPercent)
			{
				m_CriLabel.text = string.Format("{0:N0}", pStateValue.m_CurCriticalPercent);
			}
			else
			{
				m_CriLabel.text = string.Format("{0:N0} [22ff22][sub](+{1:N0})[-]", pStateValue.m_CurCriticalPercent, pStateValue.m_CurCriticalPercent - pStateValue.m_DefaultCriticalPercent);
			}
		}
		float fBattlepoint = Main.m_CharacterManager.GetBattlePoint(m_pCharInvenData);
		if(m_BattlePointLabel != null)
		{
			CharStateValue s = new CharStateValue();
			s.SetDefaultState(m_pCharInvenData, true);
			// Shows the current skill attack multiple to one decimal, e.g. x 2.5, from a second
			// CharStateValue built the same way.
			m_BattlePointLabel.text = string.Format("x {0:F1}", s.m_CurSkillAttackMultiple);
		}

		// Exp is narrowed to int for the level lookups. The max level depends only on the current
		// grade.
		m_iLevel = Main.m_CharacterManager.GetLevel((int)m_pCharInvenData.m_CurExp);
		m_iMaxLevel = Main.m_CharacterManager.GetMaxLevel((int)m_pCharInvenData.m_CurGrade);
		if(m_LevelLabel != null)
		{
			m_LevelLabel.text = string.Format("Lv. {0} / {1}", m_iLevel, m_iMaxLevel);
		}
		// Monsters show only the current level, replacing the level/max text.
		if(m_pCharInvenData.pCHT.m_isMonster == 1 && m_LevelLabel != null)
		{
			m_LevelLabel.text = string.Format("Lv. {0}", m_iLevel);
		} 
		int iCurExpValue = Main.m_CharacterManager.GetCurLevelExpValue((int)m_pCharInvenData.m_CurExp);
		int iNextExpValue = Main.m_CharacterManager.GetCurLevelMaxExpValue((int)m_pCharInvenData.m_CurExp);
		if(m_ExpValue != null)
		{
			m_ExpValue.text = string.Format("{0}/{1}", iCurExpValue, iNextExpValue);
		}
		if(m_ExpGauge != null)
		{
			m_ExpGauge.value = Main.m_CharacterManager.GetExpGauge((int)m_pCharInvenData.m_CurExp);
		}
		if(m_CharStoryLabel != null)
		{
			m_CharStoryLabel.text = string.Format("{0}", m_pCharInvenData.pCHT.m_Exp[Main.m_UserData.m_SelectedLanguageIndex]);
		}
		// Entry 3 of the skill index list is the skill shown on the card. -1 clears the skill
		// texts and hides the icon.
		if(m_pCharInvenData.pCHT.m_SkillIndexs[3] != -1)
		{
			SkillTable iSKT = Main.m_GameTableManager.Find_SKT_Table(m_pCharInvenData.pCHT.m_SkillIndexs[3]); 
			if(iSKT != null)
			{
				m_SkillNameLabel.text = string.Format("{0}", iSKT.m_SkillName[Main.m_UserData.m_SelectedLanguageIndex]);
				m_SkillExplainLabel.text = SkillSpecificString(iSKT);

				if(m_SkillIcon != null)
				{
					m_SkillIcon.spriteName = iSKT.m_SkillIconName;
					m_SkillIcon.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			m_SkillNameLabel.text = string.Empty;
			m_SkillExplainLabel.text = string.Empty;
			if(m_SkillIcon != null)
			{
				m_SkillIcon.gameObject.SetActive(false);
			}
		}
		// Upgrade shows once the level reaches grade × 10, except at grade 10, e.g. grade 3 needs
		// level 30.
		if(m_iLevel >= m_pCharInvenData.m_CurGrade * 10 && m_pCharInvenData.m_CurGrade != 10)
		{
			if(m_EnchantBtn != null)
			{
				m_UpGradeBtn.gameObject.SetActive(true);
			}
		}
		else
		{
			if(m_EnchantBtn != null)
			{
				m_UpGradeBtn.gameObject.SetActive(false);
			}
		}
		// From level 100 the enchant and feather buttons hide, and exp reads MAX with a full
		// gauge.
		if(m_iLevel >= 100)
		{
			if(m_EnchantBtn != null)
			{
				m_EnchantBtn.gameObject.SetActive(false);
			}
			if(m_BlackFeatherLevelUpBtn != null)
			{
				m_BlackFeatherLevelUpBtn.gameObject.SetActive(false);
			}
			if(m_ExpValue != null)
			{
				m_ExpValue.text = string.Format("MAX");
				m_ExpGauge.value = 1;	
			}
		}
		else
		{
			if(m_EnchantBtn != null)
			{
				m_EnchantBtn.gameObject.SetActive(true);
			}
			if(m_BlackFeatherLevelUpBtn != null)
			{
				m_BlackFeatherLevelUpBtn.gameObject.SetActive(true);
			}
		}
		if(m_NewMark != null)
		{
			m_NewMark.SetActive(m_pCharInvenData.pCHT.m_isNew);
		}
		if(m_EnchantOptionBtn != null && m_iLevel == 100)
		{
			m_EnchantBtn.gameObject.SetActive(false);
			if(m_BlackFeatherLevelUpBtn != null)
			{
				m_BlackFeatherLevelUpBtn.gameObject.SetActive(false);
			}
		}
		if(m_DefaultGradeUpBtn != null)
		{
			// Only characters whose base grade is 7 show the default grade-up button.
			if(m_pCharInvenData.pCHT.m_DefaultGrade == 7)
			{
				m_DefaultGradeUpBtn.gameObject.SetActive(true);
			}
			else 
			{
				m_DefaultGradeUpBtn.gameObject.SetActive(false);
			} 
		}

		m_BuffLabel.text = string.Empty;
		float fValue = 0.0f;
		bool isBuff = false;
		// Averages the value-to-range ratios of the four buff slots and always divides by 4, even
		// when fewer buffs are set. One buff at 60 of range 100 gives 0.6 / 4 * 100 = 15%.
		for(int i = 0; i < 4; ++i)
		{
			if(m_pCharInvenData.m_BuffIndex[i] != -1)
			{
				isBuff = true;
				BuffTable iBUT = Main.m_GameTableManager.m_BUF[m_pCharInvenData.m_BuffIndex[i]];
				if(iBUT != null)
				{
					fValue += (float)m_pCharInvenData.m_BuffValue[i] / (float)iBUT.m_RangeMax; 
				}

			}
		}
		if(isBuff == true)
		{
			m_BuffLabel.text = string.Format("{0:N0}%", fValue / 4.0f * 100) + "\n";
		}  
		// Each set buff then adds a line built from its table's MiniShow format and the raw buff
		// value.
		for(int i = 0; i < 4; ++i)
		{
			if(m_BuffLabel != null && m_pCharInvenData.m_BuffIndex[i] != -1)
			{   
				float temp = m_pCharInvenData.m_BuffValue[i];

				m_BuffLabel.text = m_BuffLabel.text + string.Format(Main.m_GameTableManager.m_BUF[m_pCharInvenData.m_BuffIndex[i]].m_MiniShow, temp) + "\n";
			}
		}
		// Each rune index is looked up in the rune table, and the result is handed to the matching
		// slot.
		for(int i = 0; i < 5; ++i)
		{
			RuneTable iRNT = Main.m_GameTableManager.Find_RNT_Table(m_pCharInvenData.m_RuneIndexes[i]);
			m_RuneSlots[i].SetData(iRNT);
		}
		if(m_SkillLevelLabel != null)
		{
			// The stored skill level is zero-based, so 0 shows Lv.1.
			m_SkillLevelLabel.text = string.Format("Lv.{0:N0}", m_pCharInvenData.m_SkillLevel + 1);
		}

		if(m_SkillLevelUpSlot_10 != null)
		{
			m_SkillLevelUpSlot_10.m_LevelUpBtnType = 10;
			m_SkillLevelUpSlot_1.m_LevelUpBtnType = 1;
			m_SkillLevelUpSlot_10.SetData(m_pCharInvenData);
			m_SkillLevelUpSlot_1.SetData(m_pCharInvenData);
		}

		// 20 pieces are needed, or 10 for base grade seven. The gauge is count divided by that,
		// e.g. 5 of 10 gives 0.5.
		int iPieceCnt = 20;
		if(m_pCharInvenData.pCHT.m_DefaultGrade == (int)Grade.SEVEN)
		{
			iPieceCnt = 10;
		}
		if(m_CharCardGauge != null)
		{
			m_CharCardGauge.gameObject.SetActive(true);
			m_CharCardGauge.value = (float)m_pCharInvenData.pCHT.m_CharCardCnt / iPieceCnt;
			m_CharCardCntLabel.text = m_pCharInvenData.pCHT.m_CharCardCnt + "/" + iPieceCnt; 
			// Base grade eight shows the pieces of the linked grade-seven character against 20
			// instead. With no linked table the method returns here, leaving the passive, element
			// and enchant-level widgets unchanged.
			if(m_pCharInvenData.pCHT.m_DefaultGrade == (int)Grade.EIGHT)
			{
				CharTable iCHT = Main.m_GameTableManager.Find_Default7Grade_CHT_Table(m_pCharInvenData.pCHT.m_Index);
				if(iCHT == null)
				{
					return; 
				} 
				m_CharCardGauge.value = (float)iCHT.m_CharCardCnt / iPieceCnt;
				m_CharCardCntLabel.text = iCHT.m_CharCardCnt + "/" + iPieceCnt; 
			}
		}
		if(m_pCharInvenData.pCHT.m_PassiveIndex != -1)
		{
			// Deactivating and then activating re-runs the effect object's enable handling on each
			// refresh.
			m_PassiveOpenEffectObj.SetActive(false);
			m_PassiveOpenEffectObj.SetActive(true);
			m_PassiveOpenBtnObj.SetActive(false);
			m_PassiveIcon.gameObject.SetActive(true);
			PassiveTable iPSVT = Main.m_GameTableManager.Find_PSV_Table(m_pCharInvenData.pCHT.m_PassiveIndex);
			if(iPSVT != null)
			{
				m_PassiveNameLabel.text = string.Format("{0}", iPSVT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
				// The explanation template receives the first two passive values.
				m_PassiveExpLabel.text = string.Format(iPSVT.m_Explain[Main.m_UserData.m_SelectedLanguageIndex], iPSVT.m_iPSVValue[0], iPSVT.m_iPSVValue[1]);
				m_PassiveIcon.spriteName = iPSVT.m_IconFileName;
			}
		}
		else
		{
			m_PassiveOpenEffectObj.SetActive(false);
			m_PassiveIcon.gameObject.SetActive(false);
			// Without a passive, base grades below six show dashes and higher grades show empty
			// text. The open button is hidden in both cases.
			if(m_pCharInvenData.pCHT.m_DefaultGrade < (int)Grade.SIX)
			{
				m_PassiveOpenBtnObj.SetActive(false);
				m_PassiveNameLabel.text = "-";
				m_PassiveExpLabel.text = "-";
			}
			else
			{
				m_PassiveOpenBtnObj.SetActive(false);
				m_PassiveNameLabel.text = string.Empty;
				m_PassiveExpLabel.text = string.Empty;
			}
		}
		if(m_ElementTypeIcon != null)
		{
			// Element codes 0 to 4 map to attribute sprites 1 to 5. Other codes keep the previous
			// sprite.
			switch(m_pCharInvenData.pCHT.m_Elements)
			{
			case 0:
				m_ElementTypeIcon.spriteName = "ui_attribute_1";
				break;

			case 1:
				m_ElementTypeIcon.spriteName = "ui_attribute_2";
				break;

			case 2:
				m_ElementTypeIcon.spriteName = "ui_attribute_3";
				break;

			case 3:
				m_ElementTypeIcon.spriteName = "ui_attribute_4";
				break;

			case 4:
				m_ElementTypeIcon.spriteName = "ui_attribute_5";
				break;
			}
		}
		if(m_PassiveResetBtnObj != null)
		{
			m_PassiveResetBtnObj.SetActive(false);
		}
		if(m_EnchantLevelLabel != null)
		{
			if(m_pCharInvenData.m_EnchantLevel > 0)
			{
				m_EnchantLevelLabel.text = string.Format("+{0}", m_pCharInvenData.m_EnchantLevel);
			}
			else
			{
				m_EnchantLevelLabel.text = string.Empty;
			}
		}
	}
	void ClickEnchantBlackFeatherBtn()
	{
		// Each feather is worth 300 exp. The count is the exp still needed to reach the grade cap,
		// divided by 300, plus one, then capped by stock. E.g. a cap of 1000 and current 100 gives
		// 900 / 300 + 1 = 4 feathers, 1,200 exp and 12,000 gold, or 120,000 gold at grade nine and
		// up.
		long iNeedExp = Main.m_CharacterManager.GetThisGardeMaxExp((int)m_pCharInvenData.m_CurGrade);
		ObscuredInt iExpValue;
		ObscuredInt iBlackFeatherCnt;
		ObscuredInt iMoney;
		iBlackFeatherCnt = (int)((iNeedExp - m_pCharInvenData.m_CurExp) / 300) + 1;
		// Summon stone entry 4 supplies the stock the count is capped against. Zero stock stops
		// with a notice, and a missing entry skips the cap.
		SummonStoneTable iSUT = Main.m_GameTableManager.Find_SUT_Table(4);
		if(iSUT != null)
		{
			if(iSUT.m_CurCnt <= 0)
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(317));
				return;
			}
			if(iBlackFeatherCnt > iSUT.m_CurCnt)
			{
				iBlackFeatherCnt = iSUT.m_CurCnt;
			}
		}
		iExpValue = iBlackFeatherCnt * 300;
		iMoney = iExpValue * 10;
		if(m_pCharInvenData.m_CurGrade >= (int)Grade.NINE)
		{
			iMoney = iMoney * 10;
		}
		// The gold check runs before any message is queued, so a shortage only shows notice 125.
		if(!Main.m_UserData.m_GoldController.isEnoughValue(iMoney))
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
			return;
		}
		string iMessage = string.Format(ErrorList.GetErrorText(316), iExpValue, iBlackFeatherCnt, iMoney);
		Main.m_MessageBoxManager.Add_Message(GameMessageType.BlackFeatherLevelUp, iMessage);
		// The target index and feather count are stored on the message box manager for the
		// BlackFeatherLevelUp message.
		Main.m_MessageBoxManager.m_iBFTargetUniqueIndex = (int)m_pCharInvenData.m_UniqueIndex;
		Main.m_MessageBoxManager.m_iBFNeedBlackFeatherCnt = iBlackFeatherCnt;
	}
	public void ClickCharNoticeBtn()
	{
		Main.m_CharCardWindow.CloseWindow();
		Main.m_CharNoticeWindow.OpenWindow(m_pCharInvenData);
	}
	public void ClickEnchantBtn()
	{
		// Both levels come from the last SetData call.
		if(m_iLevel >= m_iMaxLevel)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(102));
			return;
		}
		Main.m_CharCardWindow.CloseWindow();
		Main.m_CharEnchantWindow.OpenWindow(m_pCharInvenData);
	}
	public void ClickUpgradeBtn()
	{
		// Grades of 10 and above are refused with a notice.
		if(m_pCharInvenData.m_CurGrade >= 10)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(103));
			return;
		}
		Main.m_CharCardWindow.CloseWindow();
		Main.m_CharUpGradeWindow.OpenWindow(m_pCharInvenData);
	}
	public void ClickEnchantOptionBtn()
	{
		// The option window requires level 100.
		if(m_iLevel < 100)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(105));
			return;
		}
		Main.m_CharCardWindow.CloseWindow();
		Main.m_EnchantOptionWindow.OpenWindow(m_pCharInvenData);
	}
	public void ClickDefaultGradeUpBtn()
	{
		Main.m_CharCardWindow.CloseWindow();
		Main.m_CharDefaultGradeUpWindow.OpenWindow(m_pCharInvenData);
	}
	public void ClickRuneSettingBtn()
	{
		Main.m_CharCardWindow.CloseWindow();
		Main.m_RuneSettingWindow.OpenWindow(m_pCharInvenData);
	}
	public void ClickSkillLevelUp10()
	{
		// Gold is checked before the slot's enable flag, so the gold notice wins when both checks
		// fail.
		if(Main.m_UserData.m_GoldController.isEnoughValue(m_SkillLevelUpSlot_10.m_LevelUpPrice))
		{
			if(m_SkillLevelUpSlot_10.m_LevelUpEnable)
			{
				StartCoroutine(Main.m_INNWindowManager.REQ_skilllevelup(m_SkillLevelUpSlot_10));
			}
			else
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(135));
			}
		}
		else
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
		}
	}
	public void ClickSkillLevelUp1()
	{
		// Same order of checks as the 10-step button, using the single-step slot.
		if(Main.m_UserData.m_GoldController.isEnoughValue(m_SkillLevelUpSlot_1.m_LevelUpPrice))
		{
			if(m_SkillLevelUpSlot_1.m_LevelUpEnable)
			{
				StartCoroutine(Main.m_INNWindowManager.REQ_skilllevelup(m_SkillLevelUpSlot_1));
			}
			else
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(135));
			}
		}
		else
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
		}
	}
	public void ClickGoStoreHouseBtn()
	{
		// Insert and Normal store types go through the same request with the character's unique
		// index.
		int iStoreType = (int)StoreType.Insert;
		StartCoroutine(Main.m_INNWindowManager.REQ_setcharstore(iStoreType, (int)m_pCharInvenData.m_UniqueIndex));
	}
	public void ClickGoInnBtn()
	{
		int iStoreType = (int)StoreType.Normal;
		StartCoroutine(Main.m_INNWindowManager.REQ_setcharstore(iStoreType, (int)m_pCharInvenData.m_UniqueIndex));
	}
	public void ClickSetSpecialWeaponBtn()
	{
		Main.m_CharCardWindow.CloseWindow();
		Main.m_SpecialWeaponSettingWindow.OpenWindow(m_pCharInvenData);
	}

	public void ClickResetPassiveBtn()
	{
		// The slot registers itself with the message box manager. The piece index and count set
		// here are what the confirm handlers later send.
		Main.m_MessageBoxManager.m_PassiveResetCharCardInfoSlot = this;
		if(m_pCharInvenData.pCHT.m_DefaultGrade == (int)Grade.SEVEN)
		{
			m_iCharCardIndex = m_pCharInvenData.pCHT.m_Index; 
			m_iNeedPieceCnt = 10;
			// Base grade seven needs 10 of its own pieces. With fewer, the ruby path costs 10 *
			// 500 = 5,000.
			if(m_pCharInvenData.pCHT.m_CharCardCnt < 10)
			{
				int iLackCnt = m_pCharInvenData.pCHT.m_CharCardCnt - 10;
				string iMessage = string.Format("조각이 부족합니다. 루비 {0}개로 리셋하시겠습니까?", m_iNeedPieceCnt * 500);
				Main.m_MessageBoxManager.Add_Message(GameMessageType.ResetRubyPassive, iMessage);
				return;
			}
		}
		if(m_pCharInvenData.pCHT.m_DefaultGrade == (int)Grade.EIGHT)
		{
			// Base grade eight draws on the linked grade-seven character's pieces: 20 are needed,
			// and the ruby path costs 20 * 500 = 10,000. With no linked table, nothing is queued.
			CharTable iCHT = Main.m_GameTableManager.Find_Default7Grade_CHT_Table(m_pCharInvenData.pCHT.m_Index);
			if(iCHT == null)
			{
				return; 
			} 
			m_iCharCardIndex = iCHT.m_Index; 
			m_iNeedPieceCnt = 20;
			if(iCHT.m_CharCardCnt < 20)
			{
				int iLackCnt = iCHT.m_CharCardCnt - 20;
				string iMessage = string.Format("조각이 부족합니다. 루비 {0}개로 리셋하시겠습니까?", m_iNeedPieceCnt * 500);
				Main.m_MessageBoxManager.Add_Message(GameMessageType.ResetRubyPassive, iMessage);
				return;
			}
		}
		// With enough pieces, or at any other base grade, a plain passive reset is asked for,
		// naming the character.
		string iMessage2 = string.Format("{0} 의 패시브를 초기화 하시겠습니까?", m_pCharInvenData.pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex]);
		Main.m_MessageBoxManager.Add_Message(GameMessageType.ResetPassive, iMessage2);
	}
	void ClickEnchantLevelBtn()
	{
		// Requires level 100, like the enchant option.
		if(m_iLevel < 100)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(377));
			return;
		}
		Main.m_CharCardWindow.CloseWindow();
		Main.m_EnchantCharWindow.OpenWindow(m_pCharInvenData);
	}
	public void ClickPassiveResetOKMessageBtn()
	{
		// Sends the piece index and count stored by ClickResetPassiveBtn.
		StartCoroutine(Main.m_INNWindowManager.REQ_passivereset(m_pCharInvenData, m_iCharCardIndex, m_iNeedPieceCnt));
	}
	public void ClickPassiveRubyResetOKMessageBtn()
	{
		// The ruby cost is recomputed as pieces * 500 and checked against the jewel balance before
		// sending.
		if(!Main.m_UserData.m_JewelController.isEnoughValue(m_iNeedPieceCnt * 500))
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
			return;
		}
		StartCoroutine(Main.m_INNWindowManager.REQ_passiverubyreset(m_pCharInvenData, m_iCharCardIndex, m_iNeedPieceCnt));
	}
}
