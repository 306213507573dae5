/*
 * Manages one farm plot: its lock state, the planted crop, accumulated growing time and the
 * on-screen progress. SetData with -1 empties the plot. Any other index looks up the farm table,
 * restarts the clock and shows the first growth image. Update adds real elapsed time every frame.
 * While the farm window is visible, Update periodically either reveals the complete button with
 * the final image or refreshes the countdown, progress bar and growth stage. Button handlers
 * forward this slot to the farm window or the message box manager, which decide what happens next.
 */
using UnityEngine;
using System;

public class FarmSlot : MonoBehaviour
{
    public FarmTable m_pCurFarmTable;

    /// <summary>
    /// Seconds grown so far. This value is compared against PlantNeedMin * 8 to decide completion.
    /// </summary>
    public double m_PlatingTime;
    public DateTime m_LastCheckTime;

    public int FarmArrayIndex;
    public int FarmUnLockStageIndex;

    public UIPanel m_MainPanel;

    public UISprite m_PlantImageSprite;

    public GameObject m_CompleteBtnObj;      // 완료 버튼
    public GameObject m_SetPlantBtnObj;      // 씨앗 설치 버튼

    public UISprite m_SetPlantSeedBtnSprite;

    public GameObject m_InfoPanelObj;        // 상세 정보 패널

    public UISlider m_ProgressBar;
    public UILabel m_PlantNameLabel;
    public UILabel m_PlantLeftTimeLabel;
    public UILabel m_RewardGoldCntLabel;

    public bool m_isLock = true;

    bool m_isShowInfoPanel;

    float m_fUpdateInterval = 1.0f;

    public float m_fUpdateTime;
    /// <summary>
    /// The last growth image step drawn, with -1 meaning none, so the sprite is swapped only when
    /// the step changes.
    /// </summary>
    int m_iOldImageStep = -1;

    void Start()
    {
        // Integer division on the local height means a slot at y 160 gets depth 21 + 240 / 24 =
        // 31, so lower slots draw above higher ones.
        m_MainPanel.depth = 21 + (400 - (int)this.gameObject.transform.localPosition.y) / 24;
    }
    public void ClickInfoBtn()
    {
        // A locked plot shows a message naming the monster level and name of the stage that
        // unlocks it, and never reaches the farm window.
        if (m_isLock)
        {
            StageStateTable pSST = Main.m_GameTableManager.Find_SST_Table(FarmUnLockStageIndex);
            if (pSST != null)
            {
                string StrText = string.Format(ErrorList.GetErrorText(108), pSST.m_iMonsterLevel, pSST.m_StageName);
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, StrText);
            }
            return;
        }

        if (m_pCurFarmTable == null)
            return;

        Main.m_FarmWindow.ClickFarmInfoBtn(this);
    }

    public void OpenInfoWindow()
    {
        m_InfoPanelObj.SetActive(true);
        m_isShowInfoPanel = true;
        // Zeroing the timer makes the next visible Update refresh the info panel immediately
        // instead of waiting out the interval.
        m_fUpdateTime = 0.0f;
    }

    public void CloseInfoWindow()
    {
        m_InfoPanelObj.SetActive(false);
        m_isShowInfoPanel = false;
    }

    public void LockUpdate()
    {
        // Only an empty plot has its sprite and plant button changed here.
        if (m_pCurFarmTable != null)
            return;

        if (m_isLock == false)
        {
            m_PlantImageSprite.spriteName = "farm00_empty";
            m_SetPlantBtnObj.SetActive(true);
        }
        else
        {
            m_PlantImageSprite.spriteName = "factory_empty";
            m_SetPlantBtnObj.SetActive(false);
        }
        m_PlantImageSprite.MakePixelPerfect();
    }

    void CancelBtn()
    {        
        string StrText = string.Format(ErrorList.GetErrorText(109), m_pCurFarmTable.PlantName[Main.m_UserData.m_SelectedLanguageIndex]);
        Main.m_MessageBoxManager.Add_Message(GameMessageType.DeleteFarmSlot, StrText);
        // The slot is stored on the manager so the delete-slot message knows which plot it refers
        // to.
        Main.m_MessageBoxManager.m_DeleteFarmSlot = this;
    }

    void ClickCompleteBtn()
    {
        Main.m_FarmWindow.ClickCompleteBtn(this);
    }

    void ClickSetPlantBtn()
    {
        Main.m_FarmWindow.ClickSetPlantBtn(this);
    }

    public void UpdateSetSeed(MaterialItemTable _CurSeed)
    {
        if(_CurSeed == null)
        {
            m_SetPlantSeedBtnSprite.gameObject.SetActive(false);
        }
        else
        {
            m_SetPlantSeedBtnSprite.spriteName = _CurSeed.m_ItemImageFileName;
            m_SetPlantSeedBtnSprite.gameObject.SetActive(true);
        }
        
    }

    public void SetData(int _PlantIndex, double _PlatingTime, int _GetGoldPrice)
    {
        if (_PlantIndex == -1)
        {
            m_pCurFarmTable = null;
            m_iOldImageStep = -1;

            if(m_isLock == false)
            {
                m_PlantImageSprite.spriteName = "farm00_empty";
                m_SetPlantBtnObj.SetActive(true);
            }
            else
            {
                m_PlantImageSprite.spriteName = "factory_empty";
                m_SetPlantBtnObj.SetActive(false);
            }

            m_CompleteBtnObj.SetActive(false);
            m_PlantImageSprite.MakePixelPerfect();
            CloseInfoWindow();
            return;
        }

        // The clock starts now, and later Updates add time measured from this point onto the given
        // planting time.
        m_LastCheckTime = DateTime.Now;
        m_pCurFarmTable = Main.m_GameTableManager.Find_FAT_Table(_PlantIndex);
        m_PlatingTime = _PlatingTime;

        m_PlantImageSprite.spriteName = m_pCurFarmTable.StepImages[0];
        m_PlantImageSprite.MakePixelPerfect();

        m_SetPlantBtnObj.SetActive(false);
        m_CompleteBtnObj.SetActive(false);

        m_ProgressBar.value = 0.0f;
        m_PlantNameLabel.text = string.Format("{0}", m_pCurFarmTable.PlantName[Main.m_UserData.m_SelectedLanguageIndex]);

        m_RewardGoldCntLabel.text = string.Format("{0}", _GetGoldPrice * 1);   
    }

    public bool isComplte()
    {
        if (m_pCurFarmTable == null)
            return false;

        // For example, PlantNeedMin 10 makes a plot complete once 80 seconds have accumulated.
        if (m_PlatingTime >= (m_pCurFarmTable.PlantNeedMin * 8))
            return true;

        return false;
    }

    void Update()
    {
        if (m_pCurFarmTable == null)
            return;

        if (m_isShowInfoPanel || Main.m_FarmWindow.m_isVisible == true)
            m_fUpdateInterval = 1.0f;
        else
            m_fUpdateInterval = 10.0f;

        // Time is added even while the farm window is hidden, so growth continues off screen; only
        // the display work below is skipped.
        TimeSpan PastTime = DateTime.Now - m_LastCheckTime;

        m_PlatingTime += PastTime.TotalSeconds;
        m_LastCheckTime = DateTime.Now;

        if (Main.m_FarmWindow.m_isVisible == false)
            return;

        m_fUpdateTime -= Time.deltaTime;
        if (m_fUpdateTime <= 0.0f)
        {
            m_fUpdateTime = m_fUpdateInterval;
            if (m_PlatingTime >= (m_pCurFarmTable.PlantNeedMin * 8))
            {
                m_CompleteBtnObj.SetActive(true);
                m_PlantImageSprite.spriteName = m_pCurFarmTable.StepImages[3];
                m_PlantImageSprite.MakePixelPerfect();
                CloseInfoWindow();
            }
            else
            {
                m_CompleteBtnObj.SetActive(false);
                UpdateLeftTimeLabel();
            }
        }
    }

    void UpdateLeftTimeLabel()
    {
        // A remainder of 3725 seconds becomes 62 minutes and 5 seconds, then 1 hour and 2 minutes,
        // shown as "01 : 02 : 05".
        int LeftSec = (int)((m_pCurFarmTable.PlantNeedMin * 8) - m_PlatingTime);
        int nRetSec = LeftSec;
        int minute = nRetSec / 60;
        int second = nRetSec % 60;
        int hour = minute / 60;
        minute = minute % 60;

        m_PlantLeftTimeLabel.text = string.Format("{0:00} : {1:00} : {2:00}", hour, minute, second);

        m_ProgressBar.value = (float)(m_PlatingTime / (float)(m_pCurFarmTable.PlantNeedMin * 8));

        // The ratio maps to steps 0 to 2 here; for example, 0.5 gives step 1. Step 3 is set only
        // by the completion branch in Update.
        int CurStep = (int)(m_ProgressBar.value * 3.0f);
        if(m_iOldImageStep != CurStep)
        {
            m_PlantImageSprite.spriteName = m_pCurFarmTable.StepImages[CurStep];
            m_PlantImageSprite.MakePixelPerfect();
            m_iOldImageStep = CurStep;
        }
    }
}
