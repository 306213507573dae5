/*
 * Shows one world map area from a WorldMapTable row: a level label with the localized name, a
 * colour based on the area's minimum entry level, and a lock or marker state from the player's
 * highest cleared stage. Clicking focuses the world map window on this icon.
 */
using UnityEngine;

public class MapIcon : MonoBehaviour {

    public WorldMapTable m_pWMT;
    //기본 Obj 정보
    public UISprite m_BuildingSprite;
    public UILabel m_NameLabel;

    //선택 가능할때 오브젝트들 정보
    public UIButton m_EnterBtn;
    public UISprite m_EnterableDiffSprite;
    public GameObject m_CurFlagObj;
    public GameObject m_LockObj2;

    private bool m_isEnterable = false;
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}

    public void SetData(WorldMapTable _pWMT)
    {
        m_pWMT = _pWMT;
        UpdateWindow();
    }

    void UpdateWindow()
    {
        // Elite mode shows a raised level: min + (int)(min × 1.9) + the added level. Example: min
        // 10 and add 5 give 10 + 19 + 5 = "Lv.34".
        if (Main.m_Stage.m_isEliteNormalDungeon)
            m_NameLabel.text = string.Format("Lv.{0}\n{1}", m_pWMT.m_EnterMinLevel + ((int)(m_pWMT.m_EnterMinLevel * 1.9) + (int)Main.m_BattleManager.m_EleteDungeonAddLevel), m_pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
        else
            m_NameLabel.text = string.Format("Lv.{0}\n{1}", m_pWMT.m_EnterMinLevel, m_pWMT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
        m_EnterableDiffSprite.gameObject.SetActive(false);
        // The colour always uses the base minimum level, even when the label shows the elite
        // level.
        m_NameLabel.color = CommonFuctions.GetLevelDiffEnemyLevelColor(m_pWMT.m_EnterMinLevel);


        // Each area covers ten stages. Example: max cleared 24 makes the next stage 25. Area 3 (25
        // < 30) is locked. Area 2 (25 / 10 = 2) is current, so it is unlocked with the marker
        // hidden. Area 1 falls to the last branch and shows the marker.
        if (Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1 < m_pWMT.m_Index * 10)
        {
            m_EnterableDiffSprite.gameObject.SetActive(false);
            m_LockObj2.SetActive(true);
        }
        else if ((Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1) / 10 == m_pWMT.m_Index)
        {
            m_LockObj2.SetActive(false);
        }
        else
        {
            m_EnterableDiffSprite.gameObject.SetActive(true);
            m_LockObj2.SetActive(false);
        }
    }

    //Btn
    void ClickBtn()
    {
        Main.m_WorldMapWindow.SetMapFocus(this);
    }
 }
