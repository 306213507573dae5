/*
 * Shows one guild boss entry from a GuildBossTable row: its localized name, an off or on building
 * sprite, and the medal counts for trying and clearing it. The clan's guild boss attack index
 * decides the state. Higher-indexed bosses are shown as off. Only the boss whose index matches
 * gets an HP bar and percentage. Clicking passes this icon to the guild boss window only for that
 * current boss.
 */
using UnityEngine;

public class GuildBossIcon : MonoBehaviour
{
    public GuildBossTable m_pGBT;
    //기본 Obj 정보
    public UISprite m_BuildingSprite;
    public UILabel m_NameLabel;

    //선택 가능할때 오브젝트들 정보
    public UIButton m_EnterBtn;

    public UISlider m_HPBar;
    public UILabel m_HPPercentLabel;

    public UILabel m_TryRewardMedalLabel;
    public UILabel m_ClearRewardMedalLabel;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(GuildBossTable _pGBT)
    {
        m_pGBT = _pGBT;
        UpdateWindow();
    }

    void UpdateWindow()
    {
        m_NameLabel.text = string.Format("{0}", m_pGBT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);

        // Bosses beyond the clan's current attack index use the off sprite; the current boss and
        // earlier ones use the normal one.
        if (m_pGBT.m_Index > Main.m_UserData.m_MyClanData.m_iGuildBossAttackIndex)
			m_BuildingSprite.spriteName = "ui_GuildBossTown_off";
        else
            m_BuildingSprite.spriteName = "ui_GuildBossTown0";

        if (m_pGBT.m_Index == Main.m_UserData.m_MyClanData.m_iGuildBossAttackIndex)
        {
			m_HPBar.gameObject.SetActive(true);
            //현재 남은 HP량

			if ((long)Main.m_UserData.m_MyClanData.m_CurGuildBossLeftHP == 0)
			{
				m_HPBar.value = 0.0f;
				m_HPPercentLabel.text = "0%";
			}
			else
			{
				// Bar fill is left HP over max HP as a 0–1 fraction.
				m_HPBar.value = (float)((double)Main.m_UserData.m_MyClanData.m_CurGuildBossLeftHP / (double)Main.m_UserData.m_MyClanData.m_CurGuildBossMaxHP);
				// The label adds 1 point and caps at 100. Example: 250 left of 1000 gives a bar at
				// 0.25 and 25 + 1 = 26, shown as "26%"; full HP gives 101, capped to "100%".
				float tempPercent = (float)((double)Main.m_UserData.m_MyClanData.m_CurGuildBossLeftHP / (double)Main.m_UserData.m_MyClanData.m_CurGuildBossMaxHP * 100) + 1;

				if (tempPercent > 100.0f)
				{
					tempPercent = 100.0f;
				}
				m_HPPercentLabel.text = string.Format("{0:N0}%", tempPercent);
			}

            // Zero or negative left HP replaces any percentage set above with "Clear!".
            if ((long)Main.m_UserData.m_MyClanData.m_CurGuildBossLeftHP <= 0)
            {
                m_HPPercentLabel.text = "Clear!";
            }
        }
        else
        {
            m_HPBar.gameObject.SetActive(false);
        }

        m_TryRewardMedalLabel.text = string.Format("{0:N0}", m_pGBT.m_TryRewardMedalCnt);
        m_ClearRewardMedalLabel.text = string.Format("{0:N0}", m_pGBT.m_ClearRewardMedalCnt);
    }

    //Btn
    void ClickBtn()
    {
        // A boss whose index is below the attack index shows error 20552, one above it shows
        // 20553, and only an equal index reaches the attack window.
        if (Main.m_UserData.m_MyClanData.m_iGuildBossAttackIndex > m_pGBT.m_Index)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20552));
            return;
        }
        else if (Main.m_UserData.m_MyClanData.m_iGuildBossAttackIndex < m_pGBT.m_Index)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20553));
            return;
        }
        Main.m_GuildBossWindow.ClickAttackBtn(this);
    }
}
