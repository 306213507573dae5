/*
 * Fills one item slot from a material item row and lets the player jump to a stage that drops that
 * item. SetData stores the item, the display mode and a count value, then calls UpdateWindow to
 * redraw the grade frame, name, icon and count label for that mode. ClickMITShortCut scans the
 * stage table for the first stage whose first drop entry is this item. If the player can reach
 * that stage it opens the deck window for it, otherwise it posts a message.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
    [HideInInspector]
    public bool m_isUse;
    public MaterialItemTable m_pMIT;

    public UISprite m_ItemImageSprite;
    public UILabel m_ItemCntLabel;
    public UISprite m_GradeBG;
    public UILabel m_ItemNameLabel;
    private ItemSlotOpenType m_ItemSlotOpenType;
    #region -아이템수급방법 샷컷
    public UIButton m_MITShorCutBtn;
    #endregion


    #region -아이템슬롯에 표시될 Value
    /// <summary>
    /// Its meaning depends on the open type: in MakingPopUp it is the required count, and in
    /// StageResult it is the count shown, where 0 greys the icon; it defaults to -1.
    /// </summary>
    private int m_TempValue = -1;
    #endregion

    #region Find_SST
    /// <summary>
    /// Scans m_SST in table order and returns the first row whose m_DropItemIndex[0] equals this
    /// item's index; only that first drop entry is compared, null rows are skipped, and null is
    /// returned when nothing matches.
    /// </summary>
    private StageStateTable FindMITFirstStage()
    {
        for (int i = 0; i < Main.m_GameTableManager.m_SST.Length; i++)
        {
            StageStateTable temp = Main.m_GameTableManager.m_SST[i];
            if (temp == null)
                continue;
            if (temp.m_DropItemIndex[0] == m_pMIT.m_iIndex)
            {
                return temp;
            }
        }
        return null;
    }
    #endregion

    public void ClickMITShortCut()
    {
        if (m_MITShorCutBtn == null)
            return;
        // Both elite flags are reset before the lookup, so they end up false even when no stage is
        // found or the stage is too far ahead.
        Main.m_Stage.m_isEliteNormalDungeon = false;
        Main.m_Stage.m_isEliteDungeon = false;
        StageStateTable FoundStageTable = FindMITFirstStage();
        if (FoundStageTable != null)
        {
            // A stage is reachable up to one floor past the highest cleared one: with 4 cleared,
            // floor 5 opens the deck window while floor 6 shows message 111 formatted with the
            // stage name.
            if (FoundStageTable.m_Floor > Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex + 1)
            {
                string temp = string.Format(ErrorList.GetErrorText(111), FoundStageTable.m_StageName);
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, temp);
            }
            else
            {
                string StageName = Main.m_Stage.GetNormalStageName(FoundStageTable);
                Main.m_DeckWindowManager.OpenWindow(FoundStageTable, StageName, StageType.Normal, FoundStageTable.m_WMTCategory);
            }
        }
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void UpdateWindow()
    {
        // With no item the slot falls back to an empty look: hidden icon, blank labels, the
        // default grade frame and a hidden shortcut button.
        if (m_pMIT == null)
        {
            m_ItemImageSprite.gameObject.SetActive(false);
            m_ItemCntLabel.text = string.Empty;
            m_GradeBG.spriteName = "box_1grade";
            if (m_ItemNameLabel != null)
                m_ItemNameLabel.text = string.Empty;
            if (m_MITShorCutBtn != null)
                m_MITShorCutBtn.gameObject.SetActive(false);
            return;
        }

        if(m_MITShorCutBtn != null)
        {
            m_MITShorCutBtn.gameObject.SetActive(true);
        }
        m_GradeBG.spriteName = string.Format("new_box_{0}grade", (int)m_pMIT.m_Grade);
        if(m_ItemNameLabel != null)
        {
            m_ItemNameLabel.text = string.Format("{0}",(string) m_pMIT.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
        }

        m_ItemImageSprite.spriteName = string.Format("{0}", m_pMIT.m_ItemImageFileName);
        // The tint is reset to white on every redraw, so a grey tint from an earlier zero result
        // does not carry over to the next item.
        m_ItemImageSprite.color = new Color32(255, 255, 255, 255);

        switch (m_ItemSlotOpenType)
        {
            case ItemSlotOpenType.StageList:
                m_ItemCntLabel.text = string.Empty;
                break;
            case ItemSlotOpenType.MakingPopUp:                
                // The counts use NGUI colour markup, where [-] ends the colour: holding 3 of 5
                // needed gives "[ff0000]3[-]/5" in red, and equal or higher counts are green.
                if (m_pMIT.m_CurCnt >= m_TempValue)
                {
                    m_ItemCntLabel.text = string.Format("[00ff00]{0}[-]/{1}", m_pMIT.m_CurCnt,m_TempValue);
                }
                else
                {
                    m_ItemCntLabel.text = string.Format("[ff0000]{0}[-]/{1}", m_pMIT.m_CurCnt,m_TempValue);
                }
                break;
            case ItemSlotOpenType.StageResult:
                m_ItemCntLabel.text = string.Format("{0}", m_TempValue);
                // A result count of zero leaves the icon visible but dimmed to half brightness.
                if(m_TempValue == 0)
                {
                    m_ItemImageSprite.color = new Color32(128, 128, 128, 255);
                }
                break;
        }
        
        m_ItemImageSprite.gameObject.SetActive(true);
    }
    /// <summary>
    /// This is the entry point for callers, and every call redraws at once; omitting _TempValue
    /// leaves it at -1.
    /// </summary>
    public void SetData(MaterialItemTable _pMIT, ItemSlotOpenType _ItemSlotOpenType, int _TempValue = -1)
    {
        m_pMIT = _pMIT;
        m_ItemSlotOpenType = _ItemSlotOpenType;
        m_TempValue = _TempValue;
        UpdateWindow();
    }
}
