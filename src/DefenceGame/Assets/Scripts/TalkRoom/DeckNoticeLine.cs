/*
 * Shows one recommended-deck entry in a scrolling list: the poster's nickname, battle rating,
 * message, like count and up to four characters. Data arrives either through UpdateData from the
 * scroll view or directly through SetData. Both paths store the DeckNoticeData and call
 * UpdateWindow, which rebuilds every label and slot from it. The character string is parsed into
 * CharInvenData objects, and each one goes into the slot chosen by the battle manager's sort
 * index. The like button hands this whole line back to the deck notice window.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 덱 추천 목록 정보 갱신 처리
/// </summary>
public class DeckNoticeLine : UIReuseScrollViewCell
{

    [HideInInspector]
    public bool m_isUse = false;

    public UILabel m_UserNickNameLabel;
    
    public UILabel m_BattleRatingLabel;
    public UILabel m_MessageLabel;

    public UILabel m_LikePointLabel;

    public InnCharListSlot[] m_CharSlot = new InnCharListSlot[4];

    public DeckNoticeData m_pDeckNoticeData;

    /// <summary>
    /// Cell data of any type other than ItemCellData is ignored, and the previous contents stay on
    /// screen.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {        
        ItemCellData cData = CellData as ItemCellData;
        if (cData == null)
            return;

        m_pDeckNoticeData = cData.m_pDeckNoticeData;
        UpdateWindow();
    }
    public void SetData(DeckNoticeData _pDeckNoticeData)
    {
        m_pDeckNoticeData = _pDeckNoticeData;
        UpdateWindow();        
    }

    public void UpdateWindow()
    {
        m_UserNickNameLabel.text = string.Format("{0}", m_pDeckNoticeData.m_UserNickName);
        // N0 adds group separators and no decimals, so a rating of 12345 shows as "BR. 12,345".
        m_BattleRatingLabel.text = string.Format("BR. {0:N0}", m_pDeckNoticeData.m_BattleRating);

        m_MessageLabel.text = string.Format("{0}", m_pDeckNoticeData.m_Message);
        m_LikePointLabel.text = string.Format("{0:N0}", m_pDeckNoticeData.m_likeCnt);

        // All four slots are cleared first so that a character from data shown earlier in this
        // cell does not remain when the new deck has fewer entries.
        for (int i = 0; i < 4; i++)
            m_CharSlot[i].SetData(null);

        // Entries are separated by '|' and each holds comma-separated integers. An entry of length
        // 0 or 1, such as the empty text after a trailing '|', is skipped.
        string[] charArr = m_pDeckNoticeData.m_Char4Infos.Split('|');
        for (int i = 0; i < charArr.Length; i++)
        {
            if (charArr[i].Length > 1)
            {
                string[] split = charArr[i].Split(',');
                CharInvenData pData = new CharInvenData();
                pData.m_UniqueIndex = int.Parse(split[0]);
                pData.m_CharIndex = int.Parse(split[1]);
                pData.m_CurExp = int.Parse(split[2]);
                pData.m_CurGrade = int.Parse(split[3]);

                // The first four fields are always read. Later groups are read only when the field
                // count passes each threshold, so "7,12,300,2" fills just the unique index,
                // character index, experience and grade.
                if (split.Length > 4)
                {
                    pData.m_BuffIndex[0] = int.Parse(split[4]);
                    pData.m_BuffIndex[1] = int.Parse(split[5]);
                    pData.m_BuffIndex[2] = int.Parse(split[6]);
                    pData.m_BuffIndex[3] = int.Parse(split[7]);

                    pData.m_BuffValue[0] = int.Parse(split[8]);
                    pData.m_BuffValue[1] = int.Parse(split[9]);
                    pData.m_BuffValue[2] = int.Parse(split[10]);
                    pData.m_BuffValue[3] = int.Parse(split[11]);
                }
                if (split.Length > 12)
                {
                    pData.m_RuneIndexes[0] = int.Parse(split[12]);
                    pData.m_RuneIndexes[1] = int.Parse(split[13]);
                    pData.m_RuneIndexes[2] = int.Parse(split[14]);
                    pData.m_RuneIndexes[3] = int.Parse(split[15]);
                    pData.m_RuneIndexes[4] = int.Parse(split[16]);
                }

                if (split.Length > 17)
                    pData.m_SkillLevel = int.Parse(split[17]);

                if (split.Length > 18)
                    pData.m_SpecialWeaponIndex = int.Parse(split[18]);

                if(split.Length > 19)
                    pData.m_PassiveIndex = int.Parse(split[19]);

                if (split.Length > 20)
                    pData.m_EnchantLevel = int.Parse(split[20]);

                pData.pCHT = Main.m_GameTableManager.Find_CHT_Table(pData.m_CharIndex);
                
                int sortindex = Main.m_BattleManager.GetSelectCurCharSortIndex(pData.m_UniqueIndex, m_pDeckNoticeData.m_CurSelectedChar);
                // A sort index outside 0 to 3 leaves that character undisplayed.
                if (sortindex >= 0 && sortindex < 4)
                {
                    m_CharSlot[sortindex].SetData(pData);

                    // Characters placed from a recommended deck have their slot switched to the
                    // DeckRecom open type.
                    m_CharSlot[sortindex].SetOpenType(InnCharListSlotOpenType.DeckRecom);
                }
            }
        }
    }

    void ClickLikeBtn()
    {
        Main.m_DeckNoticeWindow.ClickRecom(this);
    }
}
