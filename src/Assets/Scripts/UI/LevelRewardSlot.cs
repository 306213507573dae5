/*
 * Shows one row of the level reward list: the reward icon and text picked by reward type, a
 * claimed mark, and a level label coloured by whether the player's level reaches it. SetData also
 * sets m_isGetAble on the shared LevelBonusTable row, and ClickGetBtn reads that flag, so SetData
 * must run before a click. A valid claim starts the level bonus window's request coroutine with
 * the row's index.
 */
using UnityEngine;

public class LevelRewardSlot : MonoBehaviour {

    public UISprite m_ItemImageSprite;
    public UILabel m_ItemNameLabel;
    public UISprite m_GetImageSprite;
    public UILabel m_LevelLabel;

    private LevelBonusTable m_pLVB;



    public void SetData(LevelBonusTable _pLVB)
    {
        m_pLVB = _pLVB;

        // These are separate ifs, so a reward type matching none of them leaves the sprite and
        // label from the previous row.
        if (m_pLVB.RewardType == (int)eLvBonusRewardType.CRS)
        {
            m_ItemImageSprite.spriteName = "ui_shop_ruby3";
            // Only the CRS reward puts the count into its text; the ticket texts are fixed
            // strings.
            m_ItemNameLabel.text = string.Format(ErrorList.GetErrorText(222), m_pLVB.RewardCnt);
        }
        if (m_pLVB.RewardType == (int)eLvBonusRewardType.Ticket5)
        {
            m_ItemImageSprite.spriteName = "ui_shop_ticket5s";
            m_ItemNameLabel.text = string.Format(ErrorList.GetErrorText(223));
        }
        if (m_pLVB.RewardType == (int)eLvBonusRewardType.Ticket6)
        {
            m_ItemImageSprite.spriteName = "ui_shop_ticket6s";
            m_ItemNameLabel.text = string.Format(ErrorList.GetErrorText(224));
        }
        if (m_pLVB.RewardType == (int)eLvBonusRewardType.Ticket7)
        {
            m_ItemImageSprite.spriteName = "ui_shop_ticket7s";
            m_ItemNameLabel.text = string.Format(ErrorList.GetErrorText(225));
        }

        if(m_pLVB.m_AlreadyGet)
            m_GetImageSprite.gameObject.SetActive(true);
        else
            m_GetImageSprite.gameObject.SetActive(false);

        // The player's level is derived from the account experience, the same way character levels
        // are.
        int CurLV = Main.m_CharacterManager.GetLevel((int)Main.m_UserData.m_UserInfo.m_Exp);
        if (CurLV >= m_pLVB.m_Level)
        {
            // The flag is written on the table row itself and this method never clears it, so once
            // true it stays true.
            m_pLVB.m_isGetAble = true;
            m_LevelLabel.text = string.Format("[FFF200]Lv.{0}",m_pLVB.m_Level);
        }
        else
        {
            m_LevelLabel.text = string.Format("[737373]Lv.{0}", m_pLVB.m_Level);
        }
    }

    void ClickGetBtn()
    {
        // Checks run in order: an already-claimed row shows message 113 before the level check,
        // which shows 114.
        if (m_pLVB.m_AlreadyGet == true)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(113));
            return;
        }
        else
        {
            if (m_pLVB.m_isGetAble == false)
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(114));
                return;
            }            
        }
        // The request runs as a coroutine on this slot, so Unity stops it if this slot's
        // GameObject is deactivated or destroyed.
        StartCoroutine(Main.m_LevelBonusWindow.REQ_GetLevelBonus(m_pLVB.m_Index));
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
