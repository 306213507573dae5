/*
 * Shows reward texts on eight labels, which InitGUI looks up once by NGUI id; InitGUI must run
 * before any Add call. Each Add method formats its value and passes it to ShowText. On the first
 * call in a frame, ShowText clears all eight labels, so texts added in one frame stay together and
 * a later frame's text wipes them. Each text also goes to the log.
 */
using UnityEngine;

/// <summary>
/// Reward texts: each kind shows on a label of its own.
/// </summary>
public class RewardTextManager : MonoBehaviour
{
	UILabel m_RewardTextLabel;
	UILabel m_GoldLabel;
	UILabel m_RubyLabel;
	UILabel m_MedalLabel;
	UILabel m_TicketLabel;
	UILabel m_PWChestLabel;
	UILabel m_EnchantStoneChestLabel;
	UILabel m_MITItemLabel;
	bool m_InitGUI = false;
	/// <summary>
	/// The frame of the last ShowText; -1 makes the first call clear.
	/// </summary>
	int m_ShownFrame = -1;

	public void InitGUI()
	{
		// Repeat calls return here, so the labels are looked up only once.
		if (m_InitGUI)
			return;

		m_InitGUI = true;

		m_RewardTextLabel = NGUI_IDManager.FindInID<UILabel>(97100);
		m_GoldLabel = NGUI_IDManager.FindInID<UILabel>(97101);
		m_RubyLabel = NGUI_IDManager.FindInID<UILabel>(97102);
		m_MedalLabel = NGUI_IDManager.FindInID<UILabel>(97103);
		m_TicketLabel = NGUI_IDManager.FindInID<UILabel>(97104);
		m_PWChestLabel = NGUI_IDManager.FindInID<UILabel>(97105);
		m_EnchantStoneChestLabel = NGUI_IDManager.FindInID<UILabel>(97106);
		m_MITItemLabel = NGUI_IDManager.FindInID<UILabel>(97107);
	}

	// The texts of one reward show together, until the next reward replaces them.
	void ShowText(UILabel _Label, string _Text)
	{
		// Gold and ruby added in frame 10 both stay; a medal added in frame 12 clears them first.
		if (m_ShownFrame != Time.frameCount)
		{
			m_ShownFrame = Time.frameCount;
			foreach (UILabel label in new UILabel[] { m_RewardTextLabel, m_GoldLabel, m_RubyLabel, m_MedalLabel, m_TicketLabel, m_PWChestLabel, m_EnchantStoneChestLabel, m_MITItemLabel })
				label.text = string.Empty;
		}
		_Label.text = _Text;
		print("[Reward] " + _Text);
	}

	public void AddRewardText(string _Text)
	{
		ShowText(m_RewardTextLabel, _Text);
	}

	public void AddGold(int _Value)
	{
		// N0 groups thousands by the current culture, so 12345 shows as "12,345" under English.
		ShowText(m_GoldLabel, string.Format("Gold +{0:N0}", _Value));
	}

	public void AddRuby(int _Value)
	{
		ShowText(m_RubyLabel, string.Format("Ruby +{0:N0}", _Value));
	}

	public void AddMedal(int _Value)
	{
		ShowText(m_MedalLabel, string.Format("Medal +{0:N0}", _Value));
	}

	public void AddTicket(int _Value)
	{
		ShowText(m_TicketLabel, string.Format("Ticket +{0:N0}", _Value));
	}

	public void AddPWChest(int _Value)
	{
		ShowText(m_PWChestLabel, string.Format("Password Chest +{0:N0}", _Value));
	}

	public void AddEnchantStoneChest(int _Value)
	{
		ShowText(m_EnchantStoneChestLabel, string.Format("Enchant Stone +{0:N0}", _Value));
	}

	// Refining reports every material, most with 0: only what was gained shows.
	public void AddMITItem(int _MITIndex, int _Cnt)
	{
		// Returning here also leaves the labels of the current reward uncleared.
		if (_Cnt <= 0)
			return;

		MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table(_MITIndex);
		// The name is picked by the user's selected language index.
		ShowText(m_MITItemLabel, string.Format("{0} +{1:N0}", pMIT.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex], _Cnt));
	}
}
