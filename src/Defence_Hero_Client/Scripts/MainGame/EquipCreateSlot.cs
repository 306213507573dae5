/*
 * Fills one entry of the upgrade list with an EquipSlot in upgrade-window mode, the localized item
 * name, and up to five effect lines from the item's buff list.
 */
using UnityEngine;

/// <summary>
/// 장비 제작 아이템 정보 갱신 처리
/// </summary>
public class EqipUpgradeSlot : MonoBehaviour {

    public MaterialMixTable m_pMIX;

    public EquipSlot m_EquipSlot;
    public UILabel m_ItemNameLabel;
    public UILabel[] m_EffectsLabel = new UILabel[5];

    public void SetData(MaterialMixTable _pMIX)
    {
        m_pMIX = _pMIX;
        m_EquipSlot.SetData(_pMIX, EqipSlotOpenType.EquipUpgradeWindow, ArmyType.Knight, -1);

        m_ItemNameLabel.text = string.Format("{0}", _pMIX.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);

        // Every label is blanked first, so items with fewer buffs leave the remaining lines empty.
        for (int i = 0; i < m_EffectsLabel.Length; i++)
            m_EffectsLabel[i].text = string.Empty;

        // NewIndex advances only for buffs found in the buff table, so a missing entry leaves no
        // blank line between the effects that are shown.
        int NewIndex = 0;
        for (int i = 0; i < _pMIX.m_BuffInfo.Count; i++)
        {
            MaterialMixTable_BuffInfo pBI = _pMIX.m_BuffInfo[i];
            BuffTable pBUF = Main.m_GameTableManager.Find_BUF_Table(pBI.m_BuffIndex);
            if(pBUF != null)
            {
                // The display text, prefixed with "-", is used as the format string, with the
                // effect value as its argument.
                m_EffectsLabel[NewIndex].text = string.Format("-" + pBUF.m_BuffDisplayText[Main.m_UserData.m_SelectedLanguageIndex], pBI.m_EffectValue);
                NewIndex++;
            }
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
