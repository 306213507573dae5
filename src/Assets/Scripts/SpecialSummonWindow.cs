using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpecialSummonWindow : MonoBehaviour
{
    /// <summary>
    /// Guard set by InitGUI so the ID lookups and button wiring run once; the other methods use the
    /// fields it fills, so InitGUI must run before them.
    /// </summary>
    private bool                    m_InitGUI;
    private NGUI_MyPanelManager     m_MainPanel;
    public bool                     m_isVisible;
    private GameObject              m_SummonEffectRoot;
    private GameObject              m_CloseBtnObj;
    public  UIToggle                m_AutoSummonToggle;
    private bool                    m_AutoOn;
    public UIToggle                 m_AutoSellToggle;
    /// <summary>
    /// Holds the last auto-sell grade clicked (4, 5 or 6) and stays -1 until one of those buttons
    /// is clicked.
    /// </summary>
    public int                      m_AutoSellOn = -1;
    public int                      m_SelectedSummonElementType = -1;  // 선택한 연금석 타입 -1 이면 만능 타입(7,8성 확정X)    
    /// <summary>
    /// Seconds left before the next automatic summon in Update; it is reset to 1 only when an auto
    /// summon fires, so it can stay below zero and fire on the first tick the toggle is checked.
    /// </summary>
    private float                   m_fSummonTime = 1f;
    public UISlider                 m_7GradeFixGauge;
    public UILabel                  m_SummonJewelPriceLabel;
    public GameObject m_7GradeFixGaugeRoot;
    public bool m_SummonStart;

    /// <summary>
    /// Finds widgets by numeric UI ID and binds buttons to handlers by method name string, so each
    /// string must match a method name in this class exactly.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI)
            return;
        m_InitGUI = true;
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(1800);

        m_SummonEffectRoot = NGUI_IDManager.FindInID<Transform>(1802).gameObject;
        // Hidden at start; ClickSummon switches it off and on again for each summon.
        m_SummonEffectRoot.SetActive(false);
        NGUI_IDManager.SetButtonEvent(1801, gameObject, "CloseWindow");
        NGUI_IDManager.SetButtonEvent(1803, gameObject, "ClickSummon");

        m_AutoSummonToggle = NGUI_IDManager.FindInID<UIToggle>(1804);
        m_AutoSellToggle = NGUI_IDManager.FindInID<UIToggle>(1805);
        NGUI_IDManager.SetButtonEvent(1804, gameObject, "ClickAutoSummonToggle");
        NGUI_IDManager.SetButtonEvent(1805, gameObject, "ClickAuto4SellToggle");
        NGUI_IDManager.SetButtonEvent(1806, gameObject, "ClickAuto5SellToggle");
        NGUI_IDManager.SetButtonEvent(1807, gameObject, "ClickAuto6SellToggle");

        m_7GradeFixGauge = NGUI_IDManager.FindInID<UISlider>(1810);
        // Taken from the same ID as the slider, so SetActive on this root shows or hides the gauge
        // itself.
        m_7GradeFixGaugeRoot = NGUI_IDManager.FindInID<Transform>(1810).gameObject;
        m_SummonJewelPriceLabel = NGUI_IDManager.FindInID<UILabel>(1811);

        NGUI_IDManager.SetButtonEvent(1820, gameObject, "ClickElementTypeNone");
        NGUI_IDManager.SetButtonEvent(1821, gameObject, "ClickElementType0");
        NGUI_IDManager.SetButtonEvent(1822, gameObject, "ClickElementType1");
        NGUI_IDManager.SetButtonEvent(1823, gameObject, "ClickElementType2");
        NGUI_IDManager.SetButtonEvent(1824, gameObject, "ClickElementType3");
        NGUI_IDManager.SetButtonEvent(1825, gameObject, "ClickElementType4");

    }
    /// <summary>
    /// Choosing type -1 is the only pick that shows the 7-grade fix gauge; every element pick below
    /// hides it and shows a higher price.
    /// </summary>
    void ClickElementTypeNone()
    {
        m_SummonJewelPriceLabel.text = "100";
        m_SelectedSummonElementType = -1;
        m_7GradeFixGaugeRoot.SetActive(true);
    }
    void ClickElementType0()
    {
        m_SummonJewelPriceLabel.text = "500";
        m_SelectedSummonElementType = 0;
        m_7GradeFixGaugeRoot.SetActive(false);
    }
    void ClickElementType1()
    {
        m_SummonJewelPriceLabel.text = "500";
        m_SelectedSummonElementType = 1;
        m_7GradeFixGaugeRoot.SetActive(false);
    }
    void ClickElementType2()
    {
        m_SummonJewelPriceLabel.text = "500";
        m_SelectedSummonElementType = 2;
        m_7GradeFixGaugeRoot.SetActive(false);
    }
    void ClickElementType3()
    {
        m_SummonJewelPriceLabel.text = "1000";
        m_SelectedSummonElementType = 3;
        m_7GradeFixGaugeRoot.SetActive(false);
    }
    void ClickElementType4()
    {
        m_SummonJewelPriceLabel.text = "500";
        m_SelectedSummonElementType = 4;
        m_7GradeFixGaugeRoot.SetActive(false);
    }
    void ClickAuto4SellToggle()
    {
        m_AutoSellOn = 4;
    }
    void ClickAuto5SellToggle()
    {
        m_AutoSellOn = 5;
    }
    void ClickAuto6SellToggle()
    {
        m_AutoSellOn = 6;
    }

    void ClickAutoSummonToggle()
    {
        m_AutoOn = false;
    }

    /// <summary>
    /// The stored gauge value is a percent; dividing by 100f maps, for example, 35 to a slider
    /// value of 0.35.
    /// </summary>
    public void Update7GradeFixGauge()
    {
        m_7GradeFixGauge.value = Main.m_UserData.m_7GradeFixGaugeValue / 100f;
        
    }
    public void OpenWindow()
    {
        // Opening always clears auto-summon, so an earlier auto run does not continue in the new
        // session.
        m_AutoSummonToggle.value = false;
        m_AutoOn = false;
        m_SummonEffectRoot.SetActive(false);
        m_MainPanel.BringIn();

        m_isVisible = true;
        Update7GradeFixGauge();
    }
    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// Runs the summon 0.01 s after ClickSummon has shown the effect, passing 5 and the selected
    /// element type.
    /// </summary>
    IEnumerator co_startsummon()
    {
        yield return new WaitForSeconds(0.01f);
        Main.m_SummonManager.InstantSummon(5,m_SelectedSummonElementType);        
    }
    void ClickSummon()
    {
        // Once a summon has started, both manual clicks and auto ticks from Update return here.
        if(m_SummonStart)
            return;

        // Capacity is 50 plus the extra slots; with 10 extra slots, owning 60 characters blocks
        // summoning.
        ObscuredInt tempInnSlotMAXCount = 50 + Main.m_UserData.m_AddInnSlot;
        if (Main.m_CharacterManager.m_CharInven.Count >= tempInnSlotMAXCount)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(124)); // 보유한 캐릭터를 가득 채워서,더이상 습득할 수 없습니다.
            // Each failed check clears the auto toggle so Update stops calling ClickSummon.
            m_AutoSummonToggle.value = false;
            return;
        }

        // Same price table as the element buttons' labels: -1 costs 100, 3 costs 1000, and 0, 1, 2
        // and 4 cost 500, so a price change has to be made in both places.
        int tempcost = 100;
        if (m_SelectedSummonElementType == -1) tempcost = 100;
        if (m_SelectedSummonElementType == 0) tempcost = 500;
        if (m_SelectedSummonElementType == 1) tempcost = 500;
        if (m_SelectedSummonElementType == 2) tempcost = 500;
        if (m_SelectedSummonElementType == 3) tempcost = 1000;
        if (m_SelectedSummonElementType == 4) tempcost = 500;

        if (!Main.m_UserData.m_JewelController.isEnoughValue(tempcost))
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123)); // 다이아가 부족합니다.
            m_AutoSummonToggle.value = false;
            return;
        }

        // m_AutoOn starts the countdown in Update; turning the effect root off and then on makes
        // Unity enable it afresh even if it was already active.
        m_SummonStart = true;
        m_AutoOn = true;
        m_SummonEffectRoot.SetActive(false);
        m_SummonEffectRoot.SetActive(true);
        StartCoroutine("co_startsummon");
    }

    /// <summary>
    /// Auto-summon ticks only while the window is visible and m_AutoOn is set; when the countdown
    /// passes zero with the toggle checked, it restarts at 1 second and goes through ClickSummon's
    /// slot and cost checks.
    /// </summary>
    void Update()
    {
        if (m_isVisible)
        {
            if (m_AutoOn)
            {
                m_fSummonTime -= Time.deltaTime;
                if (m_fSummonTime < 0f)
                {
                    if (m_AutoSummonToggle.value)//자동 체크되어있으면 
                    {
                        m_fSummonTime = 1f;
                        ClickSummon();
                    }
                }
            }
        }
    }

}
