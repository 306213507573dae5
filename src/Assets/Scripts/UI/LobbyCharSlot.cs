/*
 * Shows one character card in lobby, inn, deck and inventory lists. SetData hides any speech
 * bubble, stores the CharInvenData and calls UpdateWindow. UpdateWindow fills the labels, icons,
 * enchant percent and rune slots, then spawns the character model under the sorting controller.
 * SetOpenType decides what a click does and whether the in-use mark is updated; it does not
 * redraw, so it must be set before SetData. Update runs the speech bubble timers that SetTalk
 * arms, and CloseWindow removes the spawned model.
 */
using System;
using UnityEngine;

public class LobbyCharSlot : MonoBehaviour
{
    
    [HideInInspector]
    public bool m_isUse;
    private InnCharListSlotOpenType m_InnCharListSlotOpenType;
    
    public CharInvenData m_pCharInvenData;
    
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
    public GameObject TalkObj;
    public UISprite TalkBalloonSprite;
    public UILabel TalkLabel;
    /// <summary>
    /// Seconds the bubble stays visible once shown; SetTalk sets it to 2.
    /// </summary>
    public float TalkBoxShowLeftTime;
    /// <summary>
    /// Delay before the bubble appears; once the bubble hides, Update sets it very large so the
    /// bubble stays parked until the next SetTalk.
    /// </summary>
    private float m_TalkStartLeftTime;
    [HideInInspector]
    public int m_TalkUse;

    public UILabel m_EnchantOptionLabel;

    public UISprite m_ElementTypeIcon;

    public UISprite m_PassiveIcon;
    public UISprite m_PassiveLevelBG;

    public UILabel m_EnchantLevelLabel;
    /// <summary>
    /// The rune loops below run to eCH_RUNE.eMAX and check only element 0 for null before touching
    /// every element.
    /// </summary>
    public RuneSlot[] m_RuneSlots = new RuneSlot[5];

    /// <summary>
    /// The delay comes from the caller, but the show time is always 2 seconds.
    /// </summary>
    public void SetTalk(string _Message, float MessageShowLeftTime)
    {
        m_TalkUse++;
        m_TalkStartLeftTime = MessageShowLeftTime;
        TalkLabel.text = _Message;
        TalkBoxShowLeftTime = 2.0f;        
    }


    void Awake()
    {
    }

    void Update()
    {
        if (TalkObj != null)
        {
            m_TalkStartLeftTime -= Time.deltaTime;
            if (m_TalkStartLeftTime <= 0.0f)
            {
                if (!TalkObj.activeSelf)
                {
                    TalkObj.SetActive(true);
                }
                // Trace of SetTalk("hi", 1.5): after 1.5 s the bubble appears, after 2 s more it
                // hides and the delay is parked, so it does not reopen on its own.
                if (TalkBoxShowLeftTime >= 0.0f)
                {
                    TalkBoxShowLeftTime -= Time.deltaTime;
                    if (TalkBoxShowLeftTime <= 0.0f)
                    {
                        TalkBoxShowLeftTime = 0.0f;
                        m_TalkStartLeftTime = 9999999.0f;
                        if (TalkObj.activeSelf)
                        {
                            TalkObj.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public void CloseWindow()
    {
        // Removes the spawned model and stops the controller; UpdateWindow and SetCharImage clear
        // the old model the same way before drawing.
        NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
        m_InGUICharSortingController.Stop();
    }

    void UpdateWindow()
    {
        // An empty slot, or one whose data lacks a character table, shows the hide root, the
        // default frame, no enchant text and no runes.
        if (m_pCharInvenData == null || m_pCharInvenData.pCHT == null)
        {
            NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
            m_ShowRoot.SetActive(false);
            m_HideRoot.SetActive(true);
            m_GradeBG.spriteName = "box_1grade";
            if (m_EnchantOptionLabel != null)
            {
                m_EnchantOptionLabel.text = string.Empty;
            }
            if (m_RuneSlots[0] != null)
            {
                for (int i = 0; i < (int)eCH_RUNE.eMAX; i++)
                {
                    m_RuneSlots[i].gameObject.SetActive(false);
                }
            }
            return;
        }

        m_GradeBG.spriteName = string.Format("new_box_{0}grade", (int)m_pCharInvenData.m_CurGrade);
        switch (m_pCharInvenData.pCHT.m_ArmyType)
        {
            case (int)eARMY_TYPE.eARMY_TYPE_KNIGHT:
                m_ArmyTypeIcon.spriteName = "card_job_knight";
                break;
            case (int)eARMY_TYPE.eARMY_TYPE_ARCHER:
                m_ArmyTypeIcon.spriteName = "card_job_archer";
                break;
            case (int)eARMY_TYPE.eARMY_TYPE_WIZARD:
                m_ArmyTypeIcon.spriteName = "card_job_wizard";
                break;
            case (int)eARMY_TYPE.eARMY_TYPE_HEALER:
                m_ArmyTypeIcon.spriteName = "card_job_healer";
                break;
        }

        m_LevelLabel.text = string.Format("Lv.{0}", Main.m_CharacterManager.GetLevel((int)m_pCharInvenData.m_CurExp));
        m_CharSprite.spriteName = string.Format("{0}", m_pCharInvenData.pCHT.m_FaceSpriteName);
        m_CharNameLabel.text = string.Format("{0}", m_pCharInvenData.pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex]);

        // The grade is padded to two digits, so grade 3 gives "ui_star03".
        m_StarSprite.spriteName = string.Format("ui_star{0:00}",m_pCharInvenData.m_CurGrade);

        m_ShowRoot.SetActive(true);
        m_HideRoot.SetActive(false);
        // The in-use mark is only updated in Inven mode; in other modes it keeps its last state.
        if (m_InnCharListSlotOpenType == InnCharListSlotOpenType.Inven)
        {
            if (Main.m_CharacterManager.isExistSelectedChar((int)m_pCharInvenData.m_UniqueIndex))
            {
                m_UseMarkObj.SetActive(true);
            }
            else
            {
                m_UseMarkObj.SetActive(false);
            }
        }
        // Shows the gain over the base grade: current 5 with base 3 gives "(+2)", and no gain
        // gives a blank label.
        if ((int)m_pCharInvenData.m_CurGrade > (int)m_pCharInvenData.pCHT.m_DefaultGrade)
            m_UpgradeCntLabel.text = string.Format("(+{0})", (int)m_pCharInvenData.m_CurGrade - (int)m_pCharInvenData.pCHT.m_DefaultGrade);
        else
            m_UpgradeCntLabel.text = string.Empty;
        SetCharImage();

        if (m_EnchantOptionLabel != null)
        {
            // Each active option adds value/RangeMax, and the sum is divided by the total option
            // count, not the active count. With 2 options where only one holds 50 of a 100 range,
            // that gives 0.5/2*100 = "25%", with N0 rounding to whole percent.
            float Value = 0;
            bool isBuffing = false;
            for (int i = 0; i < (int)eENCHANTMAX.eENCHANTMAX_OPTION; i++)
            {
                if (m_pCharInvenData.m_BuffIndex[i] != (Int16)(-1))
                {
                    isBuffing = true;
                    // An option whose buff table is missing still counts as buffing but adds
                    // nothing to the sum.
                    BuffTable pTable = Main.m_GameTableManager.m_BUF[m_pCharInvenData.m_BuffIndex[i]]; ;
                    if (pTable != null)
                    {
                        Value += (float)((int)m_pCharInvenData.m_BuffValue[i]) / (float)pTable.m_RangeMax;
                    }
                }
            }
            if (isBuffing)
            {
                m_EnchantOptionLabel.text = String.Format("{0:N0}%", (float)(Value / (float)((int)eENCHANTMAX.eENCHANTMAX_OPTION) * (float)100.0f));
            }
            else
            {
                m_EnchantOptionLabel.text = string.Empty;
            }
        }

        if (m_ElementTypeIcon != null)
        {
            switch (m_pCharInvenData.pCHT.m_Elements)
            {
                case (int)eELEMENT.eELEMENT_1:
                    m_ElementTypeIcon.spriteName = "ui_attribute_1";
                    break;
                case (int)eELEMENT.eELEMENT_2:
                    m_ElementTypeIcon.spriteName = "ui_attribute_2";
                    break;
                case (int)eELEMENT.eELEMENT_3:
                    m_ElementTypeIcon.spriteName = "ui_attribute_3";
                    break;
                case (int)eELEMENT.eELEMENT_4:
                    m_ElementTypeIcon.spriteName = "ui_attribute_4";
                    break;
                case (int)eELEMENT.eELEMENT_5:
                    m_ElementTypeIcon.spriteName = "ui_attribute_5";
                    break;
            }
        }

        if(m_RuneSlots[0] != null)
        {
            for (int i = 0; i < (int)eCH_RUNE.eMAX; i++)
            {
                // Every rune slot is passed its lookup result, and then a rune index of -2 hides
                // that slot.
                RuneTable pTable = Main.m_GameTableManager.Find_RNT_Table((int)m_pCharInvenData.m_RuneIndexes[i]);
                m_RuneSlots[i].SetData(pTable);
                if ((int)m_pCharInvenData.m_RuneIndexes[i] == -2)
                {
                    m_RuneSlots[i].gameObject.SetActive(false);
                }
                else
                {
                    m_RuneSlots[i].gameObject.SetActive(true);
                }
            }
        }

        if (m_EnchantLevelLabel != null)
        {
            if (m_pCharInvenData.m_EnchantLevel > 0)
            {
                m_EnchantLevelLabel.text = String.Format("+{0}", m_pCharInvenData.m_EnchantLevel);
            }
            else
            {
                m_EnchantLevelLabel.text = string.Empty;
            }
        }
    }

    public void ClickShowInfo()
    {
        Main.m_CharCardWindow.OpenWindow(m_pCharInvenData, false);
    }
    /// <summary>
    /// SelectedCharSlot passes this slot to the deck manager before unfocusing all slots, so only
    /// this one stays focused. Inn mode unfocuses first and only selects and focuses when data
    /// exists. Lobby opens the card window, and other types do nothing.
    /// </summary>
    public void ClickChar()
    {
        switch (m_InnCharListSlotOpenType)
        {
            case InnCharListSlotOpenType.SelectedCharSlot:
                Main.m_DeckWindowManager.ClickDeckChar(this);
                Main.m_DeckWindowManager.UnFocusAllSlot();
                m_FocusObj.SetActive(true);
                break;
            case InnCharListSlotOpenType.InnSelectedCharSlot:
                Main.m_INNWindowManager.UnFocusAllSlot();
                if (m_pCharInvenData != null)
                {
                    Main.m_INNWindowManager.SetCurSelectedCharUniqueIndex((int)m_pCharInvenData.m_UniqueIndex);
                    Main.m_INNWindowManager.UpdateCharInfo(m_pCharInvenData);
                    m_FocusObj.SetActive(true);
                }
                break;
            case InnCharListSlotOpenType.Lobby:
                Main.m_CharCardWindow.OpenWindow(m_pCharInvenData, false);
                break;
        }
    }
    void ClickChangeBtn()
    {
        Main.m_INNWindowManager.ClickChangeCharBtn(this);
    }

    /// <summary>
    /// Clears the old model, then loads the prefab named by the character table from Resources. It
    /// turns off root motion so the animation cannot move it, applies the weapon and sets every
    /// child to the NGUI layer. It relies on pCHT being set, which UpdateWindow checks first.
    /// </summary>
    public void SetCharImage()
    {
        NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
        GameObject NewObj = null;
        NewObj = (GameObject)GameObject.Instantiate(Resources.Load(m_pCharInvenData.pCHT.m_ModelName));
        Animator _Ani = NewObj.GetComponentInChildren<Animator>();
        if (_Ani != null)
            _Ani.applyRootMotion = false;
      
        Main.m_CharacterManager.SetWeaponImg(NewObj, m_pCharInvenData);

        NGUITools.SetChildLayer(NewObj.transform, LayerMask.NameToLayer("NGUI"));

        if (NewObj != null)
        {
            Transform tempTransform = NewObj.transform;
            // Assigning the parent this way keeps the world position, so the local position,
            // rotation and scale are reset to sit the model at the controller's origin.
            tempTransform.parent = m_InGUICharSortingController.gameObject.transform;
            tempTransform.localPosition = Vector3.zero;
            tempTransform.localRotation = Quaternion.identity;
            tempTransform.localScale = Vector3.one;
            // After the children were put on the NGUI layer, the root takes the controller's own
            // layer.
            tempTransform.gameObject.layer = m_InGUICharSortingController.gameObject.layer;
        }

        // The controller is initialised only after the model is parented under it.
        m_InGUICharSortingController.Init();
    }

    public void SetOpenType(InnCharListSlotOpenType _InnCharListSlotOpenType)
    {

        m_InnCharListSlotOpenType = _InnCharListSlotOpenType;
    }

    public void SetData(CharInvenData _pCharInvenData)
    {
        // A new character hides any bubble left from the previous one; its start delay is left as
        // it was.
        if (TalkObj != null)
        {
            TalkObj.SetActive(false);
            TalkBoxShowLeftTime = 0.0f;
        }
        m_pCharInvenData = _pCharInvenData;

        UpdateWindow();
    }
}
