/*
 * Shows one craftable item in the making list: its image, its name, a grade frame chosen by result
 * type, and a progress bar for how much of the needed material is owned. The bar value is the
 * average fill across the recipe's materials, with each one capped at full. A click passes the
 * slot to the making window.
 */
using UnityEngine;

public class MakingItemSlot : MonoBehaviour
{
  [HideInInspector]
  public bool m_isUse = false;

  public UISprite m_ItemImageSprite;
  public UISprite m_DressImageSprite;
  public UILabel m_ItemNameLabel;
  public MaterialMixTable m_pMIX;
  public UISlider m_MaterialProgressBar;
  public CharStarController m_StarCtrl;

  public UISprite m_GradeBG;
  

  /// <summary>
  /// Averages min(owned / needed, 1) over the recipe's materials that exist in the table; for
  /// example, owning 5 of 10 and 8 of 4 gives (0.5 + 1) / 2 = 0.75.
  /// </summary>
  float GetMakingGauge()
  {
    int _cnt = 0;
    float _GaugePoint = 0f;

    for (int i = 0; i < m_pMIX.m_NeedItemsIndex.Length; ++i)
    {
      MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table(m_pMIX.m_NeedItemsIndex[i]);

      if (pMIT != null)
      {
        _cnt++;

        // The owned count is cast to int but divided by the needed count as a float, so the ratio
        // keeps its fraction.
        float fGPI = (int)pMIT.m_CurCnt / (float)m_pMIX.m_NeedItemsCnt[i];

        if (fGPI > 1.0f)
          fGPI = 1f;

        _GaugePoint += fGPI;
      }
    }

    // When no material is found, 0f / 0 yields NaN.
    float fGaugePoint = _GaugePoint / _cnt;

    return fGaugePoint;
  }

  public void SetData(MaterialMixTable _pMIX)
  {
    m_pMIX = _pMIX;
		
	// The default frame, kept for result types the switch does not override.
	m_GradeBG.spriteName = "box_1grade";

    switch (m_pMIX.m_iResultType)
    {
      case 1:
        {
          m_DressImageSprite.gameObject.SetActive(false);
          m_ItemImageSprite.gameObject.SetActive(true);
          m_GradeBG.spriteName = string.Format("box_5grade");
          break;
        }
      case 2:
        {
				m_DressImageSprite.gameObject.SetActive(false);
				m_ItemImageSprite.gameObject.SetActive(true);
				SummonStoneTable pSUT = Main.m_GameTableManager.Find_SUT_Table(m_pMIX.m_iResultTypeArryIndex);
				if(pSUT != null)
				{
					// The frame follows the summon stone's table index plus one; for example,
					// index 2 gives "new_box_3grade". If no stone is found, the default frame
					// stays.
					m_GradeBG.spriteName = string.Format("new_box_{0}grade", pSUT.m_iIndex +1);					
				}				
          break;
        }
      case 3:
        {
          m_DressImageSprite.gameObject.SetActive(false);
          m_ItemImageSprite.gameObject.SetActive(true);
          m_GradeBG.spriteName = string.Format("box_5grade");
          break;
        }
      default:
        {
          // Every branch hides the dress image and shows the item image.
          m_DressImageSprite.gameObject.SetActive(false);
          m_ItemImageSprite.gameObject.SetActive(true);
          break;
        }
    }



    
    m_ItemImageSprite.spriteName = m_pMIX.m_ItemImageFileName;

    m_MaterialProgressBar.value = GetMakingGauge();
    m_ItemNameLabel.text = string.Format("{0}", m_pMIX.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
  }

  void ClickBtn()
  {
    Main.m_MakingWindow.ClickMakingItemSlot(this);
  }

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
  }
}
