/*
 * Fills one slot of the PvP opponent list with a message, clan name, battle rating, name, grade
 * stars and a 3D model of the slot's character. It also shows a range caption with a count that
 * grows with the time since the slot last changed. The message edit button and the swap button are
 * shown or hidden by slot ownership and by the PvP window's check. ClickBattleBtn registers this
 * slot with the deck window and opens that window for a PvP stage.
 */
using UnityEngine;

public class NewPVPCharSlot : MonoBehaviour
{
  [HideInInspector]
  public bool m_isUse = false;

  public FriendData m_UserData;
  public CharInvenData m_pCharInvenData;

  public UILabel m_BattleRatingLabel;
  public UILabel m_LevelLabel;
  public UISprite m_CharSprite;
  public UILabel m_CharNameLabel;
  public UISprite m_StarSprite;


  public GameObject m_ShowRoot;
  public GameObject m_HideRoot;
  public GameObject m_FocusObj;
  public UIButton m_ChangeBtn;
  public GameObject m_UseMarkObj;
  public int m_CharSlotIndex;
  public UILabel m_ChangeBtnLabel;
  public UILabel m_UpgradeCntLabel;
  public UILabel m_BattlePointLabel;
  public UISprite m_ArmyTypeIcon;
  public UISprite m_GradeBG;
  public InGUICharSortingController m_InGUICharSortingController;
  public UILabel m_LevelRange;
  /// <summary>
  /// Stored as an anti-cheat obscured integer and cast to int wherever it is read.
  /// </summary>
  public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iSlotIndex;
  public UILabel m_MessageLabel;
  public GameObject m_EditBtnObj;
  public UILabel m_AttackBtnLabel;

  

  void Awake()
  {
 
  }

  void Update()
  {
  }

  public void ClickMessageEdit()
  {
    Main.m_ChangePvPMessageWindow.OpenWindow((int)m_iSlotIndex);
  }

  public void CloseWindow()
  {
    NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
    m_InGUICharSortingController.Stop();
  }

  /// <summary>
  /// Runs on every SetData and reads both the user data and the character data without null checks,
  /// so both must be set.
  /// </summary>
  void UpdateWindow()
  {
    // 편집버튼 표시 여부
    if (m_UserData.m_UserID == Main.m_UserData.m_UserInfo.m_ID)
    {
      m_EditBtnObj.SetActive(true);
    }
    else
    {
      m_EditBtnObj.SetActive(false);
    }

    m_MessageLabel.text = string.Format("{0}", m_UserData.m_FriendMessage);
    // This label shows the clan name, not a level.
    m_LevelLabel.text = string.Format("{0}", m_UserData.m_ClanName);
    m_BattleRatingLabel.text = string.Format("BP.{0}", m_UserData.m_MaxBattleRating);
    m_CharNameLabel.text = string.Format("{0}", m_UserData.m_UserName);
    m_StarSprite.spriteName = string.Format("ui_star{0:00}", m_pCharInvenData.m_CurGrade);


    m_ShowRoot.SetActive(true);
    m_HideRoot.SetActive(false);


    m_UpgradeCntLabel.text = string.Empty;

    // 레벨폭
    double timeValue = Main.m_ServerTime - m_UserData.m_LastPvPChangeTime;
    // Counts whole 600-unit steps since the last change; for example, a difference of 1500 gives
    // 2, and the int cast truncates toward zero.
    int sub = ((int)(timeValue / 600d)) * 1; // 10분 마다 1씩 감소  
    // The caption id is 306 plus the slot index, so slot 0 uses 306 and slot 2 uses 308; the count
    // is tinted with NGUI color markup between [FF6783] and [-].
    m_LevelRange.text = string.Format("{0}[FF6783] {1:N0} Ruby[-]", ErrorList.GetErrorText(306 + (int)m_iSlotIndex), sub);

    // Hidden whenever the PvP window reports finding the local player's ID; otherwise shown.
    if (Main.m_PvPWindow.m_FindMyID() == true)
    {
      m_ChangeBtn.gameObject.SetActive(false);
    }
    else
    {
      m_ChangeBtn.gameObject.SetActive(true);
    }


    // The player's own slot never offers a swap, which overrides the check above.
    if(m_UserData.m_UserID == Main.m_UserData.m_UserInfo.m_ID)
    {
      m_ChangeBtn.gameObject.SetActive(false);
    }


    SetCharImage();
    m_AttackBtnLabel.text = ErrorList.GetErrorText(20167);
  }

  public void ClickChar()
  {
    Main.m_CharCardWindow.OpenWindow(m_pCharInvenData, false,false);

  }

  void ClickBattleBtn()
  {
		StageStateTable pSAS = new StageStateTable();
		pSAS.m_UseMapIndex = 15;
		// The deck window keeps this slot so the PvP battle can refer back to it.
		Main.m_DeckWindowManager.m_pNewPVPCharSlot = this;
		Main.m_DeckWindowManager.OpenWindow(pSAS, ErrorList.GetErrorText(20157), StageType.PVP,0);
  }

  public void SetCharImage()
  {
    NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
    string modelFileName = m_pCharInvenData.pCHT.m_ModelName;

    GameObject go = null;
    go = (GameObject)Instantiate(Resources.Load(modelFileName));
    Animator anim = go.GetComponentInChildren<Animator>();
    if(anim != null)
    {
      anim.applyRootMotion = false;
    }
    // Moves the model's children to the NGUI layer; the root's layer is then set to the
    // controller's layer below.
    NGUITools.SetChildLayer(go.transform, LayerMask.NameToLayer("NGUI"));
    if (go != null)
    {
      
      Transform new_list = go.transform;
      new_list.parent = m_InGUICharSortingController.gameObject.transform;
      new_list.localPosition = Vector3.zero;
      new_list.localRotation = Quaternion.identity;
      new_list.localScale = Vector3.one;
      new_list.gameObject.layer = m_InGUICharSortingController.gameObject.layer;

    }
    
    m_InGUICharSortingController.Init();
  }


  public void SetData(FriendData _UserData, CharInvenData _pCharInvenData)
  {
    m_UserData = _UserData;
    m_pCharInvenData = _pCharInvenData;

    UpdateWindow();
  }
}
