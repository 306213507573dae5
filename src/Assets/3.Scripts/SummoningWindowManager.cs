/*
 * Drives the summoning countdown window. InitGUI must run first: it looks up the widgets by
 * numeric ID, hooks the close and skip buttons, and starts an endless bobbing tween on the stone
 * sprite. While the window is visible, Update refreshes the time and skip-cost labels from
 * Main.m_SummonManager once a second, and the skip button forwards to that manager.
 */
using System.Collections;
using UnityEngine;

public class SummoningWindowManager : MonoBehaviour
{
    GameObject m_MainPanel;

    public bool m_isVisible = false;

    UILabel m_SummonStoneNameLabel;
    public UISprite m_SummonStoneSprite;
    public UILabel m_LeftTimelabel;
    UILabel m_NeedGoldCntLabel;
    public UIButton m_SkipSummonBtn;
    bool m_InitGUI = false;
    public float m_UpdateLeftTime = 0;

    public void InitGUI()
    {
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(9700).gameObject;
        m_SummonStoneSprite = NGUI_IDManager.FindInID<UISprite>(9703);
        // The sprite, time label and skip button start hidden, and nothing in this class shows
        // them again.
        m_SummonStoneSprite.gameObject.SetActive(false);
        m_LeftTimelabel = NGUI_IDManager.FindInID<UILabel>(9705);
        m_LeftTimelabel.gameObject.SetActive(false);
        m_NeedGoldCntLabel = NGUI_IDManager.FindInID<UILabel>(9707);
        m_SkipSummonBtn = NGUI_IDManager.FindInID<UIButton>(9706);
        m_SkipSummonBtn.gameObject.SetActive(false);

        NGUI_IDManager.SetButtonEvent(9702, gameObject, "CloseWindow");
        NGUI_IDManager.SetButtonEvent(9706, gameObject, "ClickSkipSummon");

        m_SummonStoneNameLabel = NGUI_IDManager.FindInID<UILabel>(9709);

        Hashtable Hash = new Hashtable();
        // Moves the sprite 10 units above its current local height and back, one second each way,
        // repeating forever.
        float Value = m_SummonStoneSprite.gameObject.transform.localPosition.y + 10.0f;
        Hash.Add("y", Value);
        Hash.Add("easetype", iTween.EaseType.linear);
        Hash.Add("time", 1.0f);
        Hash.Add("islocal", true);
        Hash.Add("delay", 0f);
        Hash.Add("looptype", "pingpong");
        iTween.MoveTo(m_SummonStoneSprite.gameObject, Hash);
    }

    void ClickSkipSummon()
    {
        Main.m_SummonManager.SkipSummon();
    }

    public void OpenWindow()
    {
        // Setting this to zero makes the very next Update go negative, so both labels refresh at
        // once instead of after a second.
        m_UpdateLeftTime = 0;
        m_isVisible = true;
        m_MainPanel.SetActive(true);
    }

    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.SetActive(false);
    }

    public void UpdateLeftTimeLabel()
    {
        int LeftTime = Main.m_SummonManager.m_LeftSummonTime;

        // Splits whole seconds into hours, minutes and seconds. For example, 3725 becomes 62
        // minutes and 5 seconds, then 1 hour and 2 minutes, shown as 01:02:05.
        int Seconds = LeftTime;
        int MinutesLeft = Seconds / 60;
        int Secondsleft = Seconds % 60;
        int Houes = MinutesLeft / 60;
        int MinutesResult = MinutesLeft % 60;
        m_LeftTimelabel.text = string.Format("{0:00}:{1:00}:{2:00}", Houes, MinutesResult, Secondsleft);
    }

    public void UpdateNeedJewelCntLabel()
    {
        int NeedJewelCnt = Main.m_SummonManager.GetNeedGoldCnt();

        m_NeedGoldCntLabel.text = string.Format("{0}", NeedJewelCnt);
        // The button is enabled only when the gold controller reports enough for the current skip
        // cost.
        m_SkipSummonBtn.isEnabled = Main.m_UserData.m_GoldController.isEnoughValue(NeedJewelCnt);
        CommonFuctions.ActiveSubBtnState(m_SkipSummonBtn);
    }

    void Update()
    {
        if (m_isVisible == true)
        {
            m_UpdateLeftTime -= Time.deltaTime;
            if (m_UpdateLeftTime < 0f)
            {
                // Adding instead of resetting keeps the leftover fraction, so refreshes stay close
                // to once per second.
                m_UpdateLeftTime += 1.0f;
                UpdateLeftTimeLabel();
                UpdateNeedJewelCntLabel();
            }
        }
    }
}
