/*
 * Shows one summon stone's image, name in the chosen language, and count; SetData fills the slot,
 * and a null table blanks it and hides the sell button. Clicking the slot hands it to the summon
 * window only when it shows held stones (count -1). The sell button is shown only in that mode and
 * opens the sell window for the stone.
 */
using UnityEngine;

public class SummonStoneSlot : MonoBehaviour
{
	public SummonStoneTable m_pSUT;

	public UISprite m_StoneImageSprite;
	public UILabel m_NameLabel;
	public UILabel m_CntLabel;
	public UIButton m_SellBtn;

	// -1: the stones the user holds (SummonWindowManager); otherwise a count dropped (result windows).
	int m_iCnt = -1;

	void Awake()
	{
		EventDelegate.Add(GetComponent<UIButton>().onClick, ClickSlot);
		EventDelegate.Add(m_SellBtn.onClick, ClickSellBtn);
	}

	void ClickSlot()
	{
		if (m_pSUT == null || m_iCnt != -1)
			return;
		Main.m_SummonWindowManager.ClickSummonStone(this);
	}

	void ClickSellBtn()
	{
		Main.m_SellSummonStoneWindow.OpenWindow(m_pSUT);
	}

	public void SetData(SummonStoneTable _pSUT, int _Cnt)
	{
		m_pSUT = _pSUT;
		m_iCnt = _Cnt;
		if (m_pSUT == null)
		{
			m_StoneImageSprite.gameObject.SetActive(false);
			m_NameLabel.text = string.Empty;
			m_CntLabel.text = string.Empty;
			m_SellBtn.gameObject.SetActive(false);
			return;
		}

		// Sprite names count from 1, so a table index of 0 gives item_feather_1.
		m_StoneImageSprite.spriteName = string.Format("item_feather_{0}", m_pSUT.m_iIndex + 1);
		m_StoneImageSprite.gameObject.SetActive(true);
		m_NameLabel.text = string.Format("{0}", m_pSUT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
		m_CntLabel.text = string.Format("{0}", m_iCnt == -1 ? (int)m_pSUT.m_CurCnt : m_iCnt);
		m_SellBtn.gameObject.SetActive(m_iCnt == -1);
	}
}
