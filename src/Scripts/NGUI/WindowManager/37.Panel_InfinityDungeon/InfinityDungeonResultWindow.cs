/*
 * Shows an infinity dungeon boss result. OpenWindow brings the panel in and writes the ranking and
 * the attack points from the given boss data. The lobby button closes the panel and returns
 * through the pause window. InitGUI must run once before OpenWindow.
 */
using UnityEngine;

public class InfinityDungeonResultWindow : MonoBehaviour
{
    #region 변수

    bool                m_InitGUI           = false;

    public bool         m_isVisible = false;

    NGUI_MyPanelManager m_MainPanel         = null;
    GameObject          m_SuccessRoot       = null;
    GameObject          m_FailRoot          = null;

    UILabel             m_RankingLabel      = null;
    UILabel             m_PointLabel        = null;
    #endregion 변수

    #region GUI 초기화
    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(7550);

        NGUI_IDManager.SetButtonEvent(7551, gameObject, "ClickLobbyBtn");

        m_RankingLabel   = NGUI_IDManager.FindInID<UILabel>(7552);
        m_PointLabel     = NGUI_IDManager.FindInID<UILabel>(7553);



    }


    /// <summary>
    /// The panel is closed before navigating back.
    /// </summary>
    void ClickLobbyBtn()
    {
        CloseWindow();

        Main.m_PauseWindow.ClickGoBack();
    }
    #endregion 

    #region 윈도우
    public void OpenWindow(InfinityDungeonBossData _pInfinityDungeonBossData)
    {
        m_isVisible = true;

        m_MainPanel.BringIn();

        m_RankingLabel.text = string.Format("{0}", _pInfinityDungeonBossData.m_iCurRanking);
        // N0 adds group separators and drops decimals for the current culture; for example,
        // 1234567 shows as 1,234,567 in English.
        m_PointLabel.text = string.Format("{0:N0}", _pInfinityDungeonBossData.m_AttackPoint);
    }
    #endregion

    #region 닫기
    public void CloseWindow()
    {
        m_isVisible = false;

        m_MainPanel.Dismiss();
    }
    #endregion


}
