using UnityEngine;

/// <summary>
/// The lobby's story quest line: the index of the last story quest whose reward the user got, and the next one.
/// </summary>
public class StoryQuestLobbyWindow : MonoBehaviour
{
	// The lobby panel holds it.
	NGUI_MyPanelManager m_MainPanel;
	UILabel m_NextQuestLabel;

	int m_iServerLastGetSQTIndex = -1;

	public void InitGUI()
	{
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(6100);
		m_NextQuestLabel = NGUI_IDManager.FindInID<UILabel>(98020);
	}

	public void SetServerLastGetSQTIndex(int _Index)
	{
		m_iServerLastGetSQTIndex = _Index;
	}

	public void UpdateWindow()
	{
		m_NextQuestLabel.text = string.Format("{0}", m_iServerLastGetSQTIndex + 1);
	}
}
