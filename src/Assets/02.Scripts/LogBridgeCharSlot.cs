/*
 * Fills an opponent slot in a log-bridge battle list: player name, battle rating, a level derived
 * from experience, grade stars and a 3D model. A slot marked dead shows a tombstone model instead
 * of the character. SetDie must come before SetData, or be followed by UpdateWindow, because
 * SetData redraws at once and builds the model from m_isDie. ClickBattleBtn checks limits held by
 * the shared log-bridge window, registers this slot with the deck window and, for a live slot,
 * starts the battle entry.
 */
using UnityEngine;

public class LogBridgeCharSlot : MonoBehaviour
{
  [HideInInspector]
  public bool m_isUse = false;
	public bool m_isDie;

  public FriendData m_UserData;
  public CharInvenData m_pCharInvenData;

  public UILabel m_BattleRatingLabel;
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
  public int m_SlotIndex;
  public UILabel m_LevelLabel;
  public UILabel m_AttackBtnLabel;


  void Awake()
  {

  }

  void Update()
  {
  }

  public void CloseWindow()
  {
    NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
    m_InGUICharSortingController.Stop();
  }

  public void UpdateWindow()
  {
    // With no user data nothing is drawn, and the labels keep whatever they last showed.
    if (m_UserData == null)
      return;

    // The level is computed from the character's current experience rather than stored.
    m_LevelLabel.text = string.Format("Lv.{0}", Main.m_CharacterManager.GetLevel(m_pCharInvenData.m_CurExp));
    m_BattleRatingLabel.text = string.Format("BP.{0}", m_UserData.m_MaxBattleRating);
    m_CharNameLabel.text = string.Format("{0}", m_UserData.m_UserName);
    // The grade is padded to two digits to pick the star sprite; for example, grade 3 gives
    // "ui_star03".
    m_StarSprite.spriteName = string.Format("ui_star{0:00}", m_pCharInvenData.m_CurGrade);


    m_ShowRoot.SetActive(true);
    m_HideRoot.SetActive(false);


    m_UpgradeCntLabel.text = string.Empty;



    // Dead opponents cannot be swapped, so their change button is hidden.
    if(m_isDie)
    {
      m_ChangeBtn.gameObject.SetActive(false);
    }
    else
    {
      m_ChangeBtn.gameObject.SetActive(true);
    }

    SetCharImage();
        m_AttackBtnLabel.text = ErrorList.GetErrorText(20167);
  }

  public void ClickChar()
  {
    Main.m_CharCardWindow.OpenWindow(m_pCharInvenData, false, false);
  }

  void ClickBattleBtn()
  {
    // A true result means the anti-macro window opened, and the battle attempt stops there.
    if (Main.m_AntiMacroWindow.OpenWindow() == true)
      return;

    // Refuses once the bridge's elapsed time passes 60*60 = 3600 and shows message 184.
    if (Main.m_LogbridgeWindow.m_BridgeElapsedTime > 60 * 60)
    {
      Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(184));
      return;
    }

    if (Main.m_LogbridgeWindow.m_LeftAttackCnt <= 0)
    {
      Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(185));
      return;
    }

		StageStateTable pSAS = new StageStateTable();
		pSAS.m_UseMapIndex = 15;
		// The deck window keeps this slot so it can refer back to the chosen opponent.
		Main.m_DeckWindowManager.m_pLogBridgeCharSlot = this;
		Main.m_DeckWindowManager.OpenWindow(pSAS, ErrorList.GetErrorText(20201), StageType.LogBridge,0);


		// For a dead slot the deck window is still opened, but the battle entry is skipped.
		if (m_isDie == true)
			return;

		Main.m_LogbridgeWindow.ClickEnterBattle(m_SlotIndex, m_UserData);
  }

  public void SetCharImage()
  {
    NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
    string modelFileName = m_pCharInvenData.pCHT.m_ModelName;

		if (m_isDie == true)
		{
			// A dead slot loads the tombstone model in place of the character's own model.
			modelFileName = "chr_tombstone";
		}
   

    GameObject go = null;
    go = (GameObject)Instantiate(Resources.Load(modelFileName));
    Animator anim = go.GetComponentInChildren<Animator>();
    if (anim != null)
    {
      anim.applyRootMotion = false;
    }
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

	/// <summary>
	/// Zero means alive; every other value, negatives included, marks the slot dead.
	/// </summary>
	public void SetDie(int _State)
	{
		if (_State == 0)
			m_isDie = false;
		else
			m_isDie = true;
	}


  public void SetData(FriendData _UserData, CharInvenData _pCharInvenData)
  {
    m_UserData = _UserData;
    m_pCharInvenData = _pCharInvenData;

    // Redraws at once, so m_isDie must already hold the wanted state.
    UpdateWindow();
  }
}
