/*
 * Drives a summoning window. InitGUI binds widgets and button callbacks by numeric ID, and the
 * stone slots let the player pick a summon table entry. Each click handler checks free character
 * capacity, stone count and gold before passing the request to Main.m_SummonManager. UpdateWindow
 * refreshes the slots and recomputes the single and fill-all gold prices from the selected entry.
 * Update repeats single instant summons once per second while the window is visible, m_AutoOn is
 * set and the toggle is on. InitGUI must run first, because every widget field starts null.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;

public class SummonWindowManager : MonoBehaviour
{
    /// <summary>
    /// Five stone slots, bound in InitGUI to IDs 9611 through 9615 and filled in UpdateWindow from
    /// the first five summon table entries.
    /// </summary>
    private SummonStoneSlot[] m_SummonStoneSlot = new SummonStoneSlot[5];
    private NGUI_MyPanelManager m_MainPanel;
    public bool m_isVisible;
    private bool m_InitGUI;
    private GameObject m_SummonStoneFocusObj;
    public UIButton m_StartSummonBtn;
    private UIButton m_InstantSummonBtn;
    private UILabel m_NeedGoldCntLabel;
    /// <summary>
    /// The selected summon table entry; it stays null until a stone is clicked or UpdateWindow
    /// falls back to entry 0.
    /// </summary>
    private SummonStoneTable m_pCurSUT;
    /// <summary>
    /// Gold price of one instant summon, recomputed in UpdateWindow; the fill-all handler
    /// multiplies it by ten for each summon in the batch.
    /// </summary>
    private int m_iNeedGoldCnt;
    private int m_iNeedGoldCntAll;
    private SummonStoneSlot m_InstantSummonStoneSlot;
    public UIToggle m_AutoSummonToggle;
    public bool m_AutoOn;
    private UIButton m_InstantSummonBtn_All;
    private UILabel m_NeedGoldCntLabel_All;
    private SummonStoneSlot m_InstantSummonStoneSlot_All;
    /// <summary>
    /// Seconds left before Update fires the next automatic instant summon; it is reset to 1 after
    /// each fire.
    /// </summary>
    private float m_fSummonTime = 1;

    public void InitGUI()
    {
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(9600);
        for (int i = 0; i < m_SummonStoneSlot.Length; i++)
        {
            m_SummonStoneSlot[i] = NGUI_IDManager.FindInID<SummonStoneSlot>(9611 + i);
        }
        m_SummonStoneFocusObj = NGUI_IDManager.FindInID<Transform>(9602).gameObject;
        m_StartSummonBtn = NGUI_IDManager.FindInID<UIButton>(9604);

        NGUI_IDManager.SetButtonEvent(9601, gameObject, "CloseWindow");
        NGUI_IDManager.SetButtonEvent(9604, gameObject, "ClickStartSummon");
        NGUI_IDManager.SetButtonEvent(9608, gameObject, "ClickStartInstantSummon");
        m_NeedGoldCntLabel = NGUI_IDManager.FindInID<UILabel>(9607);
        m_InstantSummonBtn = NGUI_IDManager.FindInID<UIButton>(9608);
        m_InstantSummonStoneSlot = NGUI_IDManager.FindInID<SummonStoneSlot>(9609);

        m_AutoSummonToggle = NGUI_IDManager.FindInID<UIToggle>(9610);
        NGUI_IDManager.SetButtonEvent(9610, gameObject, "ClickAutoSummonToggle");
        NGUI_IDManager.SetButtonEvent(9620, gameObject, "ClickStartInstantSummonAll");
        m_NeedGoldCntLabel_All = NGUI_IDManager.FindInID<UILabel>(9622);
        m_InstantSummonBtn_All = NGUI_IDManager.FindInID<UIButton>(9620);
        m_InstantSummonStoneSlot_All = NGUI_IDManager.FindInID<SummonStoneSlot>(9621);
    }

    void ClickAutoSummonToggle()
    {
        // Clicking the toggle stops the repeats; the next instant summon that passes its checks
        // sets m_AutoOn again.
        m_AutoOn = false;
    }

    void ClickEndSummon()
    {
        Main.m_SummonManager.Summon();
    }

    void ClickStartSummon()
    {
        // Capacity is 50 plus m_AddInnSlot, so with 5 extra slots the limit is 55 and owning 55
        // characters blocks any further summon.
        ObscuredInt MaxSummonNPCCnt = (ObscuredInt)(50 + (int)Main.m_UserData.m_AddInnSlot);
        if (Main.m_CharacterManager.m_CharInven.Count >= MaxSummonNPCCnt)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(124));
            return;
        }

        if (m_pCurSUT.m_CurCnt <= 0)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(143));
            return;
        }

        Main.m_SummonManager.StartSummon(m_pCurSUT.m_iIndex);
    }

    void ClickStartInstantSummonAll()
    {
        // Free slots left. With capacity 55 and 53 characters owned this is 2; it is then clamped
        // to the stone count, so 1 stone left gives a batch of 1.
        ObscuredInt leftSlotCnt = (ObscuredInt)(50 + (int)Main.m_UserData.m_AddInnSlot - Main.m_CharacterManager.m_CharInven.Count);
        if (leftSlotCnt <= 0)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(124));
            m_AutoSummonToggle.value = false;
            return;
        }

        if (m_pCurSUT.m_CurCnt <= 0)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(143));
            m_AutoSummonToggle.value = false;
            return;
        }

        if (m_pCurSUT.m_CurCnt < leftSlotCnt)
            leftSlotCnt = m_pCurSUT.m_CurCnt;

        // The total price is ten times the single price for each summon in the batch, so a price
        // of 16 and a batch of 2 needs 320 gold.
        if (Main.m_UserData.m_GoldController.isEnoughValue(m_iNeedGoldCnt * 10 * (int)leftSlotCnt) == false)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
            m_AutoSummonToggle.value = false;
            return;
        }
        // A batch summon never starts the automatic repeat loop.
        m_AutoOn = false;

        Main.m_SummonManager.InstantSummonAll(m_pCurSUT.m_iIndex, leftSlotCnt);
    }

    void ClickStartInstantSummon()
    {
        ObscuredInt MaxSummonNPCCnt = (ObscuredInt)(50 + (int)Main.m_UserData.m_AddInnSlot);
        if (Main.m_CharacterManager.m_CharInven.Count >= MaxSummonNPCCnt)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(124));
            m_AutoSummonToggle.value = false;
            return;
        }

        if (m_pCurSUT.m_CurCnt <= 0)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(143));
            m_AutoSummonToggle.value = false;
            return;
        }
        if (Main.m_UserData.m_GoldController.isEnoughValue(m_iNeedGoldCnt) == false)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
            m_AutoSummonToggle.value = false;
            return;
        }

        // Starts the loop in Update, which calls this method again every second while the toggle
        // stays on.
        m_AutoOn = true;
        Main.m_SummonManager.InstantSummon(m_pCurSUT.m_iIndex, -1);
    }

    public void ClickSummonStone(SummonStoneSlot _StoneSlot)
    {
        m_pCurSUT = _StoneSlot.m_pSUT;

        Hashtable hash = new Hashtable();
        // Moves only the focus marker's local y to the clicked slot's height over a quarter
        // second.
        float Value = _StoneSlot.gameObject.transform.localPosition.y;
        hash.Add("y", Value);
        hash.Add("easetype", iTween.EaseType.easeOutQuint);
        hash.Add("time", 0.25f);
        hash.Add("islocal", true);
        hash.Add("delay", 0f);
        iTween.MoveTo(m_SummonStoneFocusObj, hash);

        UpdateWindow();
    }

    public void OpenWindow()
    {
        // Resetting both flags keeps auto summon from carrying over from an earlier opening.
        m_AutoSummonToggle.value = false;
        m_AutoOn = false;
        UpdateWindow();
        Main.m_SummoningWindowManager.OpenWindow();
        m_isVisible = true;
        m_MainPanel.BringIn();
        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.POTAL, false);
    }

    public void CloseWindow()
    {
        Main.m_SummoningWindowManager.CloseWindow();
        m_isVisible = false;
        m_MainPanel.Dismiss();
    }

    public void UpdateWindow()
    {
        for (int i = 0; i < m_SummonStoneSlot.Length; i++)
        {
            // Expects the table list to hold at least five entries, one for each slot.
            SummonStoneTable pSUT = Main.m_GameTableManager.m_SUT[i];
            m_SummonStoneSlot[i].SetData(pSUT, -1);
        }

        if (m_pCurSUT == null)
            m_pCurSUT = Main.m_GameTableManager.Find_SUT_Table(0);

        // The price grows with summon time, so a 30 second summon costs 30 / 2 + 1 = 16 gold.
        m_iNeedGoldCnt = (int)(m_pCurSUT.m_SummonTimeSecond / 2 + 1f);
        m_NeedGoldCntLabel.text = string.Format("{0}", m_iNeedGoldCnt);
        m_InstantSummonStoneSlot.SetData(m_pCurSUT, -1);

        ObscuredInt leftSlotCnt = (ObscuredInt)(50 + (int)Main.m_UserData.m_AddInnSlot - Main.m_CharacterManager.m_CharInven.Count);
        // The fill-all price is ten times the single price for every free slot, so 16 × 10 × 3 =
        // 480 for three free slots. The {0:N0} format adds thousands separators.
        m_iNeedGoldCntAll = (int)((m_pCurSUT.m_SummonTimeSecond / 2 + 1f) * 10f) * (int)leftSlotCnt;
        m_NeedGoldCntLabel_All.text = string.Format("{0:N0}", m_iNeedGoldCntAll);
        m_InstantSummonStoneSlot_All.SetData(m_pCurSUT, -1);
    }

    void Update()
    {
        if (m_isVisible && m_AutoOn == true)
        {
            m_fSummonTime -= Time.deltaTime;
            // Both conditions matter. A failed summon clears the toggle but leaves m_AutoOn set,
            // so the toggle is what stops the repeats.
            if (m_fSummonTime < 0 && m_AutoSummonToggle.value == true)
            {
                m_fSummonTime = 1;
                ClickStartInstantSummon();
            }
        }
    }
}
