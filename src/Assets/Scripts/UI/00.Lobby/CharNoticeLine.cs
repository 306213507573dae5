/*
 * Shows one notice entry (nickname, battle rating, message and like count) as a reusable scroll
 * row. The row is filled either by the scroll view through UpdateData or directly through SetData,
 * and both paths store the data and then call UpdateWindow.
 */
using UnityEngine;

public class CharNoticeLine : UIReuseScrollViewCell
{
    [HideInInspector]
    public bool m_isUse = false;
    public UILabel m_UserNickNameLabel;
    public UILabel m_BattleRatingLabel;
    public UILabel m_MessageLabel;
    public UILabel m_LikePointLabel;
    public CharNoticeData m_pCharNoticeData = null;

    /// <summary>
    /// Input that is not an ItemCellData returns early, so the row keeps whatever it showed before.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellData pItemCellData = CellData as ItemCellData;

        if (pItemCellData == null) {
            return;
        }

        m_pCharNoticeData = pItemCellData.m_pCharNoticeData;

        UpdateWindow();
    }

    public void SetData(CharNoticeData _pCharNoticeData) {        
        m_pCharNoticeData = _pCharNoticeData;
        UpdateWindow();
    }

    public void UpdateWindow() {
        m_UserNickNameLabel.text = string.Format("{0}", m_pCharNoticeData.m_UserNickName);
        // N0 adds group separators and no decimals, so a rating of 12345 shows as "BR. 12,345" in
        // an en-US culture.
        m_BattleRatingLabel.text = string.Format("BR. {0:N0}", m_pCharNoticeData.m_BattleRating);
        m_MessageLabel.text = string.Format("{0}", m_pCharNoticeData.m_Message);
        m_LikePointLabel.text = string.Format("{0:N0}", m_pCharNoticeData.m_likeCnt);
    }

    void ClickLikeBtn() {
        // Hands the row itself, not just its data, to the notice window.
        Main.m_CharNoticeWindow.ClickRecom(this);
    }
}
