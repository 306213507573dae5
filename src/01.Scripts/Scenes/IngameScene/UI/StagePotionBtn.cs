/*
 * Runs a stage potion button that heals allied units for gold. SetData must run first: it derives
 * the heal amount and price from the player's level and fills the labels. ClickBtn checks the gold
 * left after potions already bought this stage, adds the price to the stage's running potion
 * total, and heals either the weakest eligible unit or several eligible units. Search picks the
 * single target.
 */
using UnityEngine;
using System;

public class StagePotionBtn : MonoBehaviour {

	public UILabel m_TitleLabel;
	public UILabel m_NeedPriceLabel;
	public int m_BtnType; // 0 -> 1명, 1-> 모두
	public GameObject m_EffectRoot;
	public UIButton m_ThisBtn;

	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_NeedPrice = 0; // 소모 코스트
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_HPValue = 0; // 회복되는 HP양
	int iHealUnitCnt = 1; // 회복시켜주는 유닛을 수를 표현하는 변수

	public void UpdateGold(){
	}

	public void SetData(){
		// Both amounts scale with the level derived from experience, e.g. level 7 gives 350 HP and
		// a single-heal price of 70.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lvl = Main.m_CharacterManager.GetLevel((int)Main.m_UserData.m_UserInfo.m_Exp);
		
		// 한명회복
		if(m_BtnType == 0){
			iHealUnitCnt = 1;
			m_HPValue = lvl * 50;
			m_NeedPrice = lvl * 10;
		} else {
			iHealUnitCnt = 4;
			m_HPValue = lvl * 50;
			m_NeedPrice = 1000000; // 100만코스트로 고정
		}
		m_NeedPriceLabel.text = string.Format("{0}",m_NeedPrice);
		
		if(m_BtnType == 0){
			m_TitleLabel.text = string.Format("ONE HP +{0}",m_HPValue);
		} else {
			m_TitleLabel.text = string.Format("ALL HP +{0}",m_HPValue);
		}

		// 현재 골드 업데이트
		long newCost = Main.m_UserData.m_GoldController.m_iValue - Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice;
		// Shown gold is stored gold minus this stage's potion total, computed fresh, so repeated
		// calls do not subtract twice.
		Main.m_StageWindowManager.m_CurGoldLabel.text = string.Format("{0:N0}",newCost);
		Main.m_StageWindowManager.m_PotionUseGoldLabel.text = string.Format("-{0:N0}",Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice);

		if(m_EffectRoot != null)
			m_EffectRoot.SetActive (false);
	}


	/// <summary>
	/// 특정 그룹에서 가장 Hp가 낮으것을 찾아낸다.
	/// </summary>
	Heron Search(){
		Heron ReturnHeron = null;
		// Starting from the largest float lets the first eligible hurt unit win the comparison.
		float fastHP = System.Single.MaxValue;
		for (int i = 0; i < Main.m_BattleManager.m_UnitList.Count; i++) {
			Heron m_Heron = Main.m_BattleManager.m_UnitList[i];
			if (m_Heron.isDie ()) {
				continue;
			}
			if(m_Heron.m_ArmyType == ArmyType.Princess){
				continue;
			}
			if(m_Heron.m_ArmyType == ArmyType.Pet){
				continue;
			}
			if(!m_Heron.m_isAlly){
				continue;
			}
			if (m_Heron.m_iGroup != 0) {
				continue;
			}
			// HP is compared as a fraction of buffed maximum, so 300/600 (0.5) beats 100/150
			// (0.67) despite more raw HP.
			float nowHp = (float)m_Heron.m_CharStateValue.m_CurHP/(float)m_Heron.m_CharStateValue.m_BuffDefaultHP;
			// Units at full HP are never chosen, so null means no eligible unit is hurt.
			if(nowHp < fastHP && nowHp < 1){
				ReturnHeron = m_Heron;
				fastHP = nowHp;
			}
		}
		return ReturnHeron;
	}

	void ClickBtn(){
		long curGold = Main.m_UserData.m_GoldController.m_iValue - Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice;
		// Affordability uses the same gold-minus-potion-total figure that SetData displays.
		if(curGold < m_NeedPrice){
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
			return;
		}
		// The single potion is refused before charging when nobody needs healing.
		if (m_BtnType == 0 && Search () == null) {
			return;
		}
		// Spending is recorded only by raising the stage's potion total; the gold controller value
		// is not changed here.
		Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice += m_NeedPrice;
		curGold = Main.m_UserData.m_GoldController.m_iValue - Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice;
		Main.m_StageWindowManager.m_CurGoldLabel.text = string.Format("{0:N0}",curGold);
		Main.m_StageWindowManager.m_PotionUseGoldLabel.text = string.Format("-{0:N0}",Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice);
		if(m_EffectRoot != null){
			// Turning the effect off first restarts it even if it is still active from the last
			// click.
			m_EffectRoot.SetActive (false);
			m_EffectRoot.SetActive (true);
		}

		// 회복작업
		if (m_BtnType == 0) {
			Heron TargetHeron = Search ();
			
			if (TargetHeron != null) {
				TargetHeron.AddHP (m_HPValue);
				TargetHeron.m_PrincessEffectPack.PlayEffect ("kimspawn");
				
				AttackData tmpData = new AttackData ();
				tmpData.m_fAttackStr = m_HPValue;
				tmpData.m_isCritical = false;
				tmpData.m_MasterHeron = TargetHeron;
				tmpData.m_TargetHeron = TargetHeron;
				if (Main.m_OptionWindow.GetOptionOnOffState (OptionTypeIndex.ShowNormalDamage)) {
					Main.m_DamageNumManager.CreateDamageNum (tmpData, m_HPValue, TargetHeron);
				}

			}
			
			
		} else {
			// Same filters as Search but without the HP check, so units already at full HP still
			// count toward the cap of iHealUnitCnt (4 from SetData).
			int Cnt = 0;
			for (int i = 0; i < Main.m_BattleManager.m_UnitList.Count; i++) {
				Heron m_Heron = Main.m_BattleManager.m_UnitList[i];
				if (!m_Heron.m_isAlly) {
					continue;
				}
				if (m_Heron.isDie ()) {
					continue;
				}
				if(m_Heron.m_ArmyType == ArmyType.Princess){
					continue;
				} 
				if(m_Heron.m_ArmyType == ArmyType.Pet){
					continue;
				}
				if (m_Heron.m_iGroup != 0) {
					continue;
				}
				m_Heron.AddHP (m_HPValue);
				m_Heron.m_PrincessEffectPack.PlayEffect ("kimspawn");
				
				AttackData tmpData = new AttackData ();
				tmpData.m_fAttackStr = m_HPValue;
				tmpData.m_isCritical = false;
				tmpData.m_MasterHeron = m_Heron;
				tmpData.m_TargetHeron = m_Heron;
				if (Main.m_OptionWindow.GetOptionOnOffState (OptionTypeIndex.ShowNormalDamage)) {
					Main.m_DamageNumManager.CreateDamageNum (tmpData, m_HPValue, m_Heron);
				}

				Cnt++;
				if (Cnt >= iHealUnitCnt) {
					break;
				}
			}
		}
	}
}
