/*
 * Shows a read-only detail popup for one MaterialMixTable entry. InitGUI binds the widgets by NGUI
 * ID and must run before OpenWindow. OpenWindow fills the name, the equipment slot and the
 * explanation. For weapon or armor dresses it then shows the princess-skill block with an MP or HP
 * line; for other items it shows a single buff effect line. OpenWindow and CloseWindow keep
 * m_isVisible in step with the main panel's active state.
 */
using UnityEngine;

public class EquipAlbumInfoWindow : MonoBehaviour
{
    GameObject m_MainPanel;
    [HideInInspector]
    public bool m_isVisible = false;

    UILabel m_EqipName;
    EquipSlot m_EquipSlot;
    UILabel m_ExpLabel;
    UILabel m_EquipEffectLabel;
    GameObject m_PrincessSkillRoot;
    /// <summary>
    /// Four icon slots, bound to consecutive IDs starting at 9926 in InitGUI; skill entries past
    /// the fourth are never shown.
    /// </summary>
    PrincessSkillIconInDressRoom[] m_PrincessSkillIconInDressRoom = new PrincessSkillIconInDressRoom[4];

    GameObject m_PrincessSkillMPRoot;
    UILabel m_PrincessSkillMPLabel;

    GameObject m_PrincessSkillHPRoot;
    UILabel m_PrincessSkillHPLabel;

    /// <summary>
    /// The entry currently on display, replaced on each OpenWindow call.
    /// </summary>
    MaterialMixTable m_pEqip;

    /// <summary>
    /// Every widget field stays null until this runs, so it has to come before the first
    /// OpenWindow.
    /// </summary>
    public void InitGUI()
    {
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(9920).gameObject;

        m_EqipName = NGUI_IDManager.FindInID<UILabel>(9921);
        m_EquipSlot = NGUI_IDManager.FindInID<EquipSlot>(9922);
        m_ExpLabel = NGUI_IDManager.FindInID<UILabel>(9923);
        m_EquipEffectLabel = NGUI_IDManager.FindInID<UILabel>(9924);
        m_PrincessSkillRoot = NGUI_IDManager.FindInID<Transform>(9925).gameObject;
        for (int i = 0; i < m_PrincessSkillIconInDressRoom.Length; i++)
        {
            m_PrincessSkillIconInDressRoom[i] = NGUI_IDManager.FindInID<PrincessSkillIconInDressRoom>(9926 + i);
        }

        m_PrincessSkillMPRoot = NGUI_IDManager.FindInID<Transform>(9930).gameObject;
        m_PrincessSkillMPLabel = NGUI_IDManager.FindInID<UILabel>(9932);

        m_PrincessSkillHPRoot = NGUI_IDManager.FindInID<Transform>(9933).gameObject;
        m_PrincessSkillHPLabel = NGUI_IDManager.FindInID<UILabel>(9934);

        // The close button is wired by the method name string, so CloseWindow must keep that name.
        NGUI_IDManager.SetButtonEvent(9931, gameObject, "CloseWindow");
    }

    public void OpenWindow(MaterialMixTable _pEqip)
    {
        m_pEqip = _pEqip;
        // Item names are arrays indexed by the user's selected language index.
        m_EqipName.text = string.Format("{0}", m_pEqip.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
        if (m_pEqip.m_iResultType == (int)ResultItemType.WeaponDress)
        {
            m_EqipName.text = string.Format("{0}", m_pEqip.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
        }
        else if (m_pEqip.m_iResultType == (int)ResultItemType.ArmorDress)
        {
            // Armor dresses prefix a level taken from the first buff's effect value, truncated to
            // int; for example, an effect value of 12 gives "Lv.12 " followed by the name.
            m_EqipName.text = string.Format("Lv.{0} {1}", (int)m_pEqip.m_BuffInfo[0].m_EffectValue, m_pEqip.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
        }
        m_EquipSlot.SetData(m_pEqip, EqipSlotOpenType.EquipAlbum, ArmyType.Knight, -1);
        if (m_pEqip.m_iResultType == (int)ResultItemType.WeaponDress || m_pEqip.m_iResultType == (int)ResultItemType.ArmorDress)
        {
            m_ExpLabel.text = string.Format("{0}", m_pEqip.m_ItemExplain[Main.m_UserData.m_SelectedLanguageIndex]);
            // Icon slot i shows skill i of the entry's list; a slot past the end of the list, or
            // one whose skill id is -1, is hidden.
            for (int i = 0; i < m_PrincessSkillIconInDressRoom.Length; i++)
            {
                if (i >= m_pEqip.m_PrincessSkillList.Length)
                {
                    m_PrincessSkillIconInDressRoom[i].gameObject.SetActive(false);
                    continue;
                }
                if (m_pEqip.m_PrincessSkillList[i] == -1)
                {
                    m_PrincessSkillIconInDressRoom[i].gameObject.SetActive(false);
                    continue;
                }
                // When the skill table lookup returns null, the icon is still activated and keeps
                // whatever data it last had.
                PrincessSkillTable pPST = Main.m_GameTableManager.Find_PST_Table(m_pEqip.m_PrincessSkillList[i]);
                if (pPST != null)
                {
                    m_PrincessSkillIconInDressRoom[i].SetData(pPST);
                }
                m_PrincessSkillIconInDressRoom[i].gameObject.SetActive(true);
            }

            m_PrincessSkillMPLabel.text = string.Format("MP [22ff22]+{0}", m_pEqip.m_BuffInfo[0].m_EffectValue);
            if (m_pEqip.m_iResultType == (int)ResultItemType.WeaponDress)
            {
                m_PrincessSkillMPRoot.gameObject.SetActive(true);
                m_PrincessSkillHPRoot.gameObject.SetActive(false);
                m_PrincessSkillMPLabel.text = string.Format("MP [22ff22]+{0}", m_pEqip.m_BuffInfo[0].m_EffectValue);
            }
            else if (m_pEqip.m_iResultType == (int)ResultItemType.ArmorDress)
            {
                m_PrincessSkillMPRoot.gameObject.SetActive(false);
                m_PrincessSkillHPRoot.gameObject.SetActive(true);
                // The armor HP value comes from the level table, keyed by the same level number
                // used in the name, and equals the next-level exp times 60; for example, 1,500 exp
                // gives 90,000, which N0 formats with group separators.
                CharLevelTable pLevelTable = Main.m_GameTableManager.Find_LVT_Table((int)m_pEqip.m_BuffInfo[0].m_EffectValue);
                if (pLevelTable != null)
                {
                    long iHP = (int)pLevelTable.m_iNextLevelNeedExp * 10 * 6;
                    // If no level table is found, the HP label keeps its previous text.
                    m_PrincessSkillHPLabel.text = string.Format("HP [22ff22]{0:N0}", iHP);
                }
            }

            m_PrincessSkillRoot.SetActive(true);

            // Dress items clear the effect line because the skill block takes its place.
            m_EquipEffectLabel.text = string.Empty;
        }
        else
        {
            m_PrincessSkillRoot.SetActive(false);
            m_ExpLabel.text = string.Format("{0}", m_pEqip.m_ItemExplain[Main.m_UserData.m_SelectedLanguageIndex]);
            // Only the first buff is shown, so the entry needs at least one buff here.
            for (int i = 0; i < 1; i++)
            {
                MaterialMixTable_BuffInfo pBuffInfo = m_pEqip.m_BuffInfo[i];
                BuffTable pBUT = Main.m_GameTableManager.Find_BUF_Table(pBuffInfo.m_BuffIndex);
                if (pBUT != null)
                {
                    // The buff display text is a format string whose {0} receives the effect
                    // value, with a dash prefixed.
                    m_EquipEffectLabel.text = string.Format("- " + pBUT.m_BuffDisplayText[Main.m_UserData.m_SelectedLanguageIndex], pBuffInfo.m_EffectValue);
                }
            }
        }

        m_isVisible = true;
        m_MainPanel.SetActive(true);
    }
    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.SetActive(false);
    }
}
