/*
 * Drives the pre-battle deck screen: the player fills four ally slots from a filtered, sorted
 * character list, sees the enemies of the chosen stage, and starts that stage. OpenWindow stores
 * the stage row and type, loads the deck saved for that stage type, then UpdateWindow rebuilds
 * ally slots, enemy slots, map preview, buttons and the scrolling list in a fixed order. Slot and
 * deck edits only set the m_isChangeData flag; the deck is sent to the server once, when the
 * window closes or the sotang window opens. Every server call is a coroutine that posts an
 * AES256-encrypted form through the shared Main.m_PHPServerLayer. InitGUI must run before any
 * other member, since all widget fields are filled there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Attached to a GameObject that also hosts the four Heron sample components added in InitGUI;
/// button callbacks are bound by method-name strings, so the private Click methods are reached only
/// through those bindings.
/// </summary>
public class DeckWindowManager : MonoBehaviour
{
    /// <summary>
    /// Guard so InitGUI binds widgets and adds Heron components only once per instance.
    /// </summary>
    private bool m_InitGUI;

    public GameObject m_MainPanel;

    /// <summary>
    /// True between UpdateWindow showing the main panel and CloseWindow hiding it.
    /// </summary>
    public bool m_isVisible;

    private UIPanel m_UIScrollViewPanel;

    private UIReuseScrollView m_UIScrollView;

    private UIReuseGrid m_Grid;

    private GameObject m_SlotPrefab;

    /// <summary>
    /// Chosen comparer for UpdateCharList; any value other than Level, Grade or Multiple leaves the
    /// list in inventory order.
    /// </summary>
    private INNWindowManagerSortingType m_CurSortType;

    private INNWindowManagerFilterType m_CurFilterType;

    /// <summary>
    /// Element filter; All keeps every element, the others keep only one m_Elements value (Water 0
    /// through Dark 4).
    /// </summary>
    private INNWindowManagerElementFilterType m_CurElimentFilterType;

    /// <summary>
    /// Countdown in seconds read by Update; 1E+09 is used as an idle value so the scroll reset
    /// effectively never fires until UpdateCharList lowers it.
    /// </summary>
    private float m_UpdateInvenLefeTime = 1E+09f;

    /// <summary>
    /// Direction used by the three comparers; true puts the larger value first, as traced in each
    /// comparer.
    /// </summary>
    private bool m_UpSort = true;

    /// <summary>
    /// Dirty flag for the deck: set by every slot, deck or pet change, cleared by
    /// isChangeCharExistChange when it sends the change to the server.
    /// </summary>
    public bool m_isChangeData;

    public bool m_ClickSortBtn;

    /// <summary>
    /// Ally slot that the next ClickInvenChar fills; -1 means all four slots are occupied and list
    /// clicks are ignored.
    /// </summary>
    public int m_iEmptySlotIndex;

    private UILabel m_TitleLabel;

    /// <summary>
    /// Stage row passed to OpenWindow; supplies monster group, monster level, map index, ticket
    /// count and world map category.
    /// </summary>
    public StageStateTable m_pSST;

    /// <summary>
    /// Selects the enemy layout in UpdateEnemySlot and the entry path in ClickEnterStage.
    /// </summary>
    private StageType m_StageType;

    private UILabel m_NeedTicketCntLabel;

    private UIPanelSortOrderController m_UIPanelSortOrderController;

    private GameObject m_ElitDungeonEffectRoot;

    private UILabel m_EliteEnterResetPriceLabel;

    private GameObject m_EliteEnterResetBtnObj;

    private GameObject m_EnterBtnObj;

    private UILabel m_EnterBtnLabel;

    private UILabel m_EliteEnterResetBtnLabel;

    /// <summary>
    /// World map row for the current stage, set by UpdateBtns and UpdateDropCharCard;
    /// ClickEliteResetBtn, ClickEnterStage and REQ_resetelitedungeon read it, so UpdateWindow must
    /// run first.
    /// </summary>
    private WorldMapTable m_pWMT;

    private InnCharListSlot m_pInnCharListSlot;

    private InGUICharSortingController m_InGUICharSortingController;

    /// <summary>
    /// Pet row last drawn by UpdatePetImage, or null when the selected pet index has no table row.
    /// </summary>
    private PetTable m_CurShowPet;

    /// <summary>
    /// PVP opponent entry; UpdateEnemyPvP builds the enemy slots from its user data and
    /// ClickEnterStage passes it on.
    /// </summary>
    public NewPVPCharSlot m_pNewPVPCharSlot;

    public LogBridgeCharSlot m_pLogBridgeCharSlot;

    /// <summary>
    /// Boss row for Raid stages; UpdateEnemySlot reads its boss character index.
    /// </summary>
    public RaidBossTable m_pRaidBossTable;

    /// <summary>
    /// Toggled by ClickDeckSettingMode and reset to false on every OpenWindow.
    /// </summary>
    private bool m_isShowDeckMode;

    private GameObject m_NormalRoot;

    private GameObject m_DeckRoot;

    private GameObject m_NeedTicketObj;

    /// <summary>
    /// Deck setting id last loaded by a ClickDeck button, in the range 20 to 35.
    /// </summary>
    private int m_LastShowDeck;

    public UILabel m_BattleRatingLabel;

    public UILabel m_ElementMultipleLabel;

    private GameObject m_SotangBtnObj;

    /// <summary>
    /// Four ally slots; index i matches the character manager's slot i.
    /// </summary>
    private LobbyCharSlot[] m_AllyCharSlot = new LobbyCharSlot[4];

    public LobbyCharSlot[] m_EnemyCharSlot = new LobbyCharSlot[4];

    /// <summary>
    /// One toggle per deck button, bound to the same widget IDs as ClickDeck1 to ClickDeck16.
    /// </summary>
    private UIToggle[] m_DeckBtnToggle = new UIToggle[16];

    /// <summary>
    /// One sample Heron per ally slot, initialised from that slot's character and linked to the
    /// sotang result window.
    /// </summary>
    private Heron[] m_Herons = new Heron[4];

    /// <summary>
    /// Three pet passive text lines filled by UpdatePetImage.
    /// </summary>
    private UILabel[] m_StatLabel = new UILabel[3];

    /// <summary>
    /// Makes only the first UpdateCharList of this instance schedule the scroll reset in Update.
    /// </summary>
    private bool m_FirstScroll = true;

    private void Start()
    {
    }

    /// <summary>
    /// Looks up every widget by its numeric NGUI_IDManager ID and binds buttons to method names on
    /// this GameObject; renaming a Click method without changing its string here silently breaks
    /// that button.
    /// </summary>
    public void InitGUI()
    {
        if (this.m_InitGUI)
        {
            return;
        }
        this.m_InitGUI = true;
        this.m_MainPanel = NGUI_IDManager.FindInID<Transform>(14500).gameObject;
        NGUI_IDManager.SetButtonEvent(14502, base.gameObject, "CloseWindow");
        this.m_TitleLabel = NGUI_IDManager.FindInID<UILabel>(14503);
        this.m_NeedTicketCntLabel = NGUI_IDManager.FindInID<UILabel>(14504);
        // Ally slots use consecutive IDs 14511 to 14514, and each slot's index must equal its
        // array position because SetCharacter and GetCharacter are keyed by that index.
        for (int i = 0; i < 4; i++)
        {
            this.m_AllyCharSlot[i] = NGUI_IDManager.FindInID<LobbyCharSlot>(14511 + i);
            this.m_AllyCharSlot[i].m_CharSlotIndex = i;
            this.m_AllyCharSlot[i].SetOpenType(InnCharListSlotOpenType.SelectedCharSlot);
        }
        for (int j = 0; j < 4; j++)
        {
            // Enemy slots use IDs 14515 to 14518, right after the ally slots.
            this.m_EnemyCharSlot[j] = NGUI_IDManager.FindInID<LobbyCharSlot>(14515 + j);
            this.m_EnemyCharSlot[j].m_CharSlotIndex = j;
            this.m_AllyCharSlot[j].SetOpenType(InnCharListSlotOpenType.SelectedCharSlot);
        }
        this.m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(14505);
        // Awake is called directly here so the scroll view is set up before the grid and panel are
        // used below.
        this.m_UIScrollView.Awake();
        this.m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(14505);
        this.m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>(14506);
        this.m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(14599).gameObject;
        // The slot template is hidden; only the grid's cells are shown.
        this.m_SlotPrefab.SetActive(false);
        NGUI_IDManager.SetButtonEvent(14520, base.gameObject, "ClickSortAll");
        NGUI_IDManager.SetButtonEvent(14521, base.gameObject, "ClickSortKnight");
        NGUI_IDManager.SetButtonEvent(14522, base.gameObject, "ClickSortArcher");
        NGUI_IDManager.SetButtonEvent(14523, base.gameObject, "ClickSortMagician");
        NGUI_IDManager.SetButtonEvent(14524, base.gameObject, "ClickSortHealer");
        NGUI_IDManager.SetButtonEvent(14525, base.gameObject, "ClickEnterStage");
        this.m_UIPanelSortOrderController = NGUI_IDManager.FindInID<UIPanelSortOrderController>(14526);
        this.m_ElitDungeonEffectRoot = NGUI_IDManager.FindInID<Transform>(14528).gameObject;
        NGUI_IDManager.SetButtonEvent(14529, base.gameObject, "ClickEliteResetBtn");
        this.m_EliteEnterResetPriceLabel = NGUI_IDManager.FindInID<UILabel>(14530);
        this.m_EliteEnterResetBtnObj = NGUI_IDManager.FindInID<Transform>(14529).gameObject;
        this.m_EnterBtnObj = NGUI_IDManager.FindInID<Transform>(14525).gameObject;
        this.m_EnterBtnLabel = NGUI_IDManager.FindInID<UILabel>(14531);
        this.m_EliteEnterResetBtnLabel = NGUI_IDManager.FindInID<UILabel>(14532);
        this.m_pInnCharListSlot = NGUI_IDManager.FindInID<InnCharListSlot>(14533);
        this.m_ElementMultipleLabel = NGUI_IDManager.FindInID<UILabel>(14534);
        this.m_InGUICharSortingController = NGUI_IDManager.FindInID<InGUICharSortingController>(14560);
        NGUI_IDManager.SetButtonEvent(14561, base.gameObject, "ClickLeftBtn");
        NGUI_IDManager.SetButtonEvent(14562, base.gameObject, "ClickRightBtn");
        NGUI_IDManager.SetButtonEvent(14565, base.gameObject, "ClickSortElementAll");
        NGUI_IDManager.SetButtonEvent(14566, base.gameObject, "ClickSortElementWater");
        NGUI_IDManager.SetButtonEvent(14567, base.gameObject, "ClickSortElementFire");
        NGUI_IDManager.SetButtonEvent(14568, base.gameObject, "ClickSortElementWind");
        NGUI_IDManager.SetButtonEvent(14569, base.gameObject, "ClickSortElementLight");
        NGUI_IDManager.SetButtonEvent(14570, base.gameObject, "ClickSortElementDark");
        NGUI_IDManager.SetButtonEvent(14571, base.gameObject, "ClickSortLevel");
        NGUI_IDManager.SetButtonEvent(14572, base.gameObject, "ClickSortGrade");
        NGUI_IDManager.SetButtonEvent(14573, base.gameObject, "ClickSortUp");
        NGUI_IDManager.SetButtonEvent(14574, base.gameObject, "ClickSortDown");
        NGUI_IDManager.SetButtonEvent(14575, base.gameObject, "ClickDeckSettingMode");
        this.m_NormalRoot = NGUI_IDManager.FindInID<Transform>(14576).gameObject;
        this.m_DeckRoot = NGUI_IDManager.FindInID<Transform>(14577).gameObject;
        this.m_NeedTicketObj = NGUI_IDManager.FindInID<Transform>(14578).gameObject;
        this.m_BattleRatingLabel = NGUI_IDManager.FindInID<UILabel>(14579);
        // Deck toggles take IDs 14580 to 14595, the same IDs bound to ClickDeck1 to ClickDeck16
        // below.
        for (int k = 0; k < 16; k++)
        {
            this.m_DeckBtnToggle[k] = NGUI_IDManager.FindInID<UIToggle>(14580 + k);
        }
        NGUI_IDManager.SetButtonEvent(14580, base.gameObject, "ClickDeck1");
        NGUI_IDManager.SetButtonEvent(14581, base.gameObject, "ClickDeck2");
        NGUI_IDManager.SetButtonEvent(14582, base.gameObject, "ClickDeck3");
        NGUI_IDManager.SetButtonEvent(14583, base.gameObject, "ClickDeck4");
        NGUI_IDManager.SetButtonEvent(14584, base.gameObject, "ClickDeck5");
        NGUI_IDManager.SetButtonEvent(14585, base.gameObject, "ClickDeck6");
        NGUI_IDManager.SetButtonEvent(14586, base.gameObject, "ClickDeck7");
        NGUI_IDManager.SetButtonEvent(14587, base.gameObject, "ClickDeck8");
        NGUI_IDManager.SetButtonEvent(14588, base.gameObject, "ClickDeck9");
        NGUI_IDManager.SetButtonEvent(14589, base.gameObject, "ClickDeck10");
        NGUI_IDManager.SetButtonEvent(14590, base.gameObject, "ClickDeck11");
        NGUI_IDManager.SetButtonEvent(14591, base.gameObject, "ClickDeck12");
        NGUI_IDManager.SetButtonEvent(14592, base.gameObject, "ClickDeck13");
        NGUI_IDManager.SetButtonEvent(14593, base.gameObject, "ClickDeck14");
        NGUI_IDManager.SetButtonEvent(14594, base.gameObject, "ClickDeck15");
        NGUI_IDManager.SetButtonEvent(14595, base.gameObject, "ClickDeck16");
        this.m_SotangBtnObj = NGUI_IDManager.FindInID<Transform>(14596).gameObject;
        NGUI_IDManager.SetButtonEvent(14596, base.gameObject, "ClickSotang");
        // Each Heron is added as a component on this GameObject and marked as a sample so
        // UpdateAllySlot can feed it slot characters.
        for (int l = 0; l < 4; l++)
        {
            this.m_Herons[l] = new Heron();
            this.m_Herons[l] = base.gameObject.AddComponent<Heron>();
            this.m_Herons[l].m_isSample = true;
        }
        for (int m = 0; m < 3; m++)
        {
            // Pet stat labels use IDs 14550 to 14552.
            this.m_StatLabel[m] = NGUI_IDManager.FindInID<UILabel>(14550 + m);
        }
        NGUI_IDManager.SetButtonEvent(14597, base.gameObject, "ClickSortMultiple");
    }

    /// <summary>
    /// Sends any pending deck change first, so the sotang window works with the deck the server
    /// also holds.
    /// </summary>
    private void ClickSotang()
    {
        this.isChangeCharExistChange();
        Main.m_SotangWindow.OpenWindow(this.m_pSST);
    }

    /// <summary>
    /// Each sort and filter button only stores its choice and rebuilds the list; filters and sort
    /// direction combine with the previous choices.
    /// </summary>
    private void ClickSortLevel()
    {
        this.m_CurSortType = INNWindowManagerSortingType.Level;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortGrade()
    {
        this.m_CurSortType = INNWindowManagerSortingType.Grade;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortMultiple()
    {
        this.m_CurSortType = INNWindowManagerSortingType.Multiple;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortUp()
    {
        this.m_UpSort = true;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortDown()
    {
        this.m_UpSort = false;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    /// <summary>
    /// Flips between normal and deck-setting mode; entering deck mode hides the normal root.
    /// </summary>
    private void ClickDeckSettingMode()
    {
        this.m_isShowDeckMode = !this.m_isShowDeckMode;
        if (this.m_isShowDeckMode)
        {
            this.ShowDeckRoot();
        }
        else
        {
            this.ShowNormalRoot();
        }
    }

    private void ShowNormalRoot()
    {
        this.m_NormalRoot.SetActive(true);
    }

    private void ShowDeckRoot()
    {
        this.m_NormalRoot.SetActive(false);
    }

    /// <summary>
    /// Moves the selected pet to the nearest lower category that has an unlocked max-level pet;
    /// e.g. current category 5 checks 4, 3, 2, 1, 0 and stops at the first hit. With no current pet
    /// the start is 0, the loop does not run and the selection stays.
    /// </summary>
    private void ClickLeftBtn()
    {
        this.m_isChangeData = true;
        PetTable petTable = Main.m_GameTableManager.Find_PET_Table(Main.m_UserData.iSelectedPetIndex);
        int num = 0;
        if (petTable != null)
        {
            num = petTable.m_Category;
        }
        for (int i = num - 1; i >= 0; i--)
        {
            PetTable maxLevelPet_Category = Main.m_PetWindow.GetMaxLevelPet_Category(i);
            if (maxLevelPet_Category != null && maxLevelPet_Category.m_isUnlock == 1)
            {
                Main.m_UserData.iSelectedPetIndex = maxLevelPet_Category.m_iIndex;
                break;
            }
        }
        this.UpdatePetImage();
    }

    /// <summary>
    /// Searches upward for the next category with an unlocked max-level pet, up to category 12;
    /// with no current pet the start is -1, so the search begins at category 0.
    /// </summary>
    private void ClickRightBtn()
    {
        this.m_isChangeData = true;
        PetTable petTable = Main.m_GameTableManager.Find_PET_Table(Main.m_UserData.iSelectedPetIndex);
        int num = -1;
        if (petTable != null)
        {
            num = petTable.m_Category;
        }
        for (int i = num + 1; i < 13; i++)
        {
            PetTable maxLevelPet_Category = Main.m_PetWindow.GetMaxLevelPet_Category(i);
            if (maxLevelPet_Category != null && maxLevelPet_Category.m_isUnlock == 1)
            {
                Main.m_UserData.iSelectedPetIndex = maxLevelPet_Category.m_iIndex;
                break;
            }
        }
        this.UpdatePetImage();
    }

    /// <summary>
    /// Redraws the selected pet: removes the previous model under the sorting controller, blanks
    /// the three stat labels, then, if the pet row exists, spawns its model and fills the passive
    /// lines.
    /// </summary>
    private void UpdatePetImage()
    {
        PetTable petTable = Main.m_GameTableManager.Find_PET_Table(Main.m_UserData.iSelectedPetIndex);
        this.m_CurShowPet = petTable;
        NGUI_IDManager.ClearSubObj(this.m_InGUICharSortingController.gameObject);
        for (int i = 0; i < 3; i++)
        {
            this.m_StatLabel[i].text = string.Empty;
        }
        if (petTable != null)
        {
            GameObject gameObject = null;
            // The model is loaded from Resources by the pet row's model name; disabling root
            // motion keeps the animated model at the position set below.
            gameObject = (UnityEngine.Object.Instantiate(Resources.Load(petTable.m_PetModelName)) as GameObject);
            Animator componentInChildren = gameObject.GetComponentInChildren<Animator>();
            if (componentInChildren != null)
            {
                componentInChildren.applyRootMotion = false;
            }
            // Moves the model onto the NGUI layer so the UI camera renders it among the widgets.
            NGUITools.SetChildLayer(gameObject.transform, LayerMask.NameToLayer("NGUI"));
            if (gameObject != null)
            {
                Transform transform = gameObject.transform;
                transform.parent = this.m_InGUICharSortingController.gameObject.transform;
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
                transform.gameObject.layer = this.m_InGUICharSortingController.gameObject.layer;
            }
            // Init runs after the model is parented so the sorting controller sees the new child.
            this.m_InGUICharSortingController.Init();
            // The buff text for the player's language holds one comma-separated template per
            // passive slot; slot j uses piece j, with {0} filled by the passive value and {1} by
            // TempValue[3 + j].
            string[] array = petTable.m_BuffString[(int)Main.m_UserData.m_SelectedLanguageIndex].Split(new char[]
            {
                ','
            });
            for (int j = 0; j < 3; j++)
            {
                // A passive type of -1 marks an unused slot, which stays blank.
                if (petTable.m_PassiveType[j] != -1)
                {
                    this.m_StatLabel[j].text = string.Format("- " + array[j], petTable.m_PassiveValue[j], petTable.TempValue[3 + j]);
                }
                else
                {
                    this.m_StatLabel[j].text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Allows five elite resets per day; at the limit a notice is shown, otherwise a confirmation
    /// box of type EliteDungeonReset is queued, whose answer is handled outside this class.
    /// </summary>
    private void ClickEliteResetBtn()
    {
        if (this.m_pWMT.m_TodayEliteDungeonResetCnt >= 5)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "하루 5회 제한입니다.");
            return;
        }
        Main.m_MessageBoxManager.Add_Message(GameMessageType.EliteDungeonReset, "정예던전을 초기화 하시겠습니까?");
    }

    /// <summary>
    /// Starts the current stage by its type; each branch checks its own entry cost or condition,
    /// and a failed check shows a message and returns without entering.
    /// </summary>
    public void ClickEnterStage()
    {
        int num = 0;
        string text = string.Empty;
        switch (this.m_StageType)
        {
            case StageType.PVP:
                // PVP entry stops when the PVP window's m_FindMyID check returns true.
                if (Main.m_PvPWindow.m_FindMyID())
                {
                    return;
                }
                Main.m_PvPWindow.ClickEnterBattle(this.m_pNewPVPCharSlot);
                break;
            case StageType.Raid:
                Main.m_DefenseTownWindow.ClickEnterBattle();
                break;
            case StageType.Normal:
                // Elite dungeons allow ten entries per day; at ten the click does nothing, and
                // UpdateBtns has already swapped the enter button for the reset button.
                if (Main.m_Stage.m_isEliteDungeon)
                {
                    if (this.m_pWMT.m_TodayEliteDungeonEnterCnt >= 10)
                    {
                        return;
                    }
                    Main.m_StageListWindow.ClickEnterStage(this.m_pSST);
                }
                else
                {
                    Main.m_StageListWindow.ClickEnterStage(this.m_pSST);
                }
                break;
            case StageType.Azit:
                // A clan index of -1 means the player has no clan; both clan checks must pass
                // before the attack request starts.
                if (Main.m_UserData.m_UserInfo.m_MyClanIndex == -1)
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(169));
                    return;
                }
                // Gold is checked against the azit window's attack price.
                if (!Main.m_UserData.m_GoldController.isEnoughValue(Main.m_AzitInfoWindow.m_iAttackPrice))
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
                    return;
                }
                base.StartCoroutine(Main.m_AzitInfoWindow.REQ_startazit(Main.m_AzitInfoWindow.m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
                break;
            case StageType.GuildBoss:
                if (Main.m_UserData.m_UserInfo.m_MyClanIndex == -1)
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(169));
                    return;
                }
                // The guild boss branch checks gold against the same azit attack price.
                if (!Main.m_UserData.m_GoldController.isEnoughValue(Main.m_AzitInfoWindow.m_iAttackPrice))
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
                    return;
                }
                base.StartCoroutine(Main.m_GuildBossWindow.REQ_startguildboss(Main.m_UserData.m_UserInfo.m_MyClanIndex));
                break;
            case StageType.LogBridge:
                Main.m_LogBridgeManager.OpenLogBridgeStage();
                break;
            case StageType.InfinityDungeon:
                {
                    // Jewel cost grows by 100 per earlier attack and includes the current one,
                    // e.g. m_AttackCnt 2 costs 100 * 3 = 300; if affordable, a confirmation box of
                    // type EnterInfinityDungeon is shown instead of entering directly.
                    num = 100 * (Main.m_InfinityDungeonWindow.m_InfinityDungeonBossData.m_AttackCnt + 1);
                    if (!Main.m_UserData.m_JewelController.isEnoughValue(num))
                    {
                        string errorText = string.Format(ErrorList.GetErrorText(181), num);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, errorText);
                        return;
                    }
                    string text2 = string.Format(ErrorList.GetErrorText(182), num);
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.EnterInfinityDungeon, text2);
                    break;
                }
            case StageType.DayDungeon:
                {
                    // Day dungeon entry always goes through a confirmation box.
                    string errorText2 = ErrorList.GetErrorText(179);
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.EnterDayDungeon, errorText2);
                    break;
                }
            case StageType.RubyDungeon:
                {
                    // Ruby dungeon entry needs 3 medals before the start request is sent.
                    num = 3;
                    if (!Main.m_UserData.m_MedalController.isEnoughValue(num))
                    {
                        string errorText3 = string.Format("메달이 부족합니다.");
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, errorText3);
                        return;
                    }
                    base.StartCoroutine(Main.m_RubyDungeonWindow.REQ_StartRubyDungeon());
                    break;
                }
            case StageType.TestAzit:
                Main.m_AzitInfoWindow.ClickTestAttackBtn2();
                break;
            case StageType.ServerBattle:
                // Server battle needs both a clan and an existing registration.
                if (Main.m_UserData.m_UserInfo.m_MyClanIndex == -1 || !Main.m_ServerBattleInfoWindow.isExistReg())
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(318));
                    return;
                }
                base.StartCoroutine(Main.m_ServerBattleInfoWindow.REQ_startazit(Main.m_ServerBattleInfoWindow.m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
                break;
            case StageType.PrivateAzit:
                {
                    base.StartCoroutine(Main.m_PrivateAzitInfoWindow.REQ_startazit(Main.m_PrivateAzitInfoWindow.m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
                    break;
                }
            case StageType.Server5WinBattle:
                {
                    Main.m_Server5WinBattleInfoWindow.ClickAttackBtn();
                    break;
                }
            case StageType.TestTower:
                {
                    Main.m_TestTowerWindow.ClickStartTestTower2();
                    break;
                }
            case StageType.MaxDPSBattle:
                {
                    // Cost is 100 jewels per earlier attack without the extra one, so the first
                    // attack (m_AttackCnt 0) costs 0; if affordable, a confirmation box is shown.
                    num = 100 * Main.m_MaxDPSBattleWindow.m_MaxDPSBattleBossData.m_AttackCnt;
                    if (!Main.m_UserData.m_JewelController.isEnoughValue(num))
                    {
                        string errorText4 = string.Format(ErrorList.GetErrorText(326), num);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, errorText4);
                        return;
                    }
                    string text3 = string.Format(ErrorList.GetErrorText(327), num);
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.EnterMaxDPSBattle, text3);
                    break;
                }
            case StageType.AvgDPSBattle:
                {
                    // Same cost rule as the max DPS branch, with its own confirmation text and
                    // type.
                    num = 100 * Main.m_AvgDPSBattleWindow.m_AvgDPSBattleBossData.m_AttackCnt;
                    if (!Main.m_UserData.m_JewelController.isEnoughValue(num))
                    {
                        string errorText5 = string.Format(ErrorList.GetErrorText(326), num);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, errorText5);
                        return;
                    }
                    string text4 = string.Format(ErrorList.GetErrorText(328), num);
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.EnterAvgDPSBattle, text4);
                    break;
                }
            case StageType.WorldBoss:
                {
                    // Same cost rule again, using the world boss attack count.
                    num = 100 * Main.m_WorldBossWindow.m_WorldBossData.m_AttackCnt;
                    if (!Main.m_UserData.m_JewelController.isEnoughValue(num))
                    {
                        string errorText6 = string.Format(ErrorList.GetErrorText(326), num);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, errorText6);
                        return;
                    }
                    string text5 = string.Format(ErrorList.GetErrorText(364), num);
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.EnterWorldBoss, text5);
                    break;
                }
        }
    }

    /// <summary>
    /// Army type filter: Knight keeps m_ArmyType 0, Archer 1, Magician 2, Healer 3; All keeps every
    /// type.
    /// </summary>
    private void ClickSortAll()
    {
        this.m_CurFilterType = INNWindowManagerFilterType.All;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortKnight()
    {
        this.m_CurFilterType = INNWindowManagerFilterType.Knight;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortArcher()
    {
        this.m_CurFilterType = INNWindowManagerFilterType.Archer;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortMagician()
    {
        this.m_CurFilterType = INNWindowManagerFilterType.Magician;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortHealer()
    {
        this.m_CurFilterType = INNWindowManagerFilterType.Healer;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortElementAll()
    {
        this.m_CurElimentFilterType = INNWindowManagerElementFilterType.All;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortElementWater()
    {
        this.m_CurElimentFilterType = INNWindowManagerElementFilterType.Water;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortElementFire()
    {
        this.m_CurElimentFilterType = INNWindowManagerElementFilterType.Fire;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortElementWind()
    {
        this.m_CurElimentFilterType = INNWindowManagerElementFilterType.Wind;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortElementLight()
    {
        this.m_CurElimentFilterType = INNWindowManagerElementFilterType.Light;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    private void ClickSortElementDark()
    {
        this.m_CurElimentFilterType = INNWindowManagerElementFilterType.Dark;
        this.m_ClickSortBtn = true;
        this.UpdateCharList();
    }

    /// <summary>
    /// Sends the deck to the server only when something changed; the flag is cleared before the
    /// coroutine starts, so repeated calls send one request.
    /// </summary>
    public void isChangeCharExistChange()
    {
        if (this.m_isChangeData)
        {
            this.m_isChangeData = false;
            base.StartCoroutine(this.REQ_ChangeSelectedChar());
        }
    }

    /// <summary>
    /// Empties the clicked ally slot and makes it the target for the next list click, then redraws
    /// the slots and the list cells.
    /// </summary>
    public void ClickDeckChar(LobbyCharSlot _pInnCharListSlot)
    {
        this.m_isChangeData = true;
        Main.m_CharacterManager.SetCharacter((int)_pInnCharListSlot.m_CharSlotIndex, null, true);
        this.m_iEmptySlotIndex = (int)_pInnCharListSlot.m_CharSlotIndex;
        this.UpdateAllySlot();
        this.m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Picks the first ally slot with no character, moves the focus marker to it, and leaves -1
    /// when all four are full; e.g. slots 0 and 1 filled, 2 empty gives index 2.
    /// </summary>
    private void FindEmptySlot()
    {
        this.m_iEmptySlotIndex = -1;
        for (int i = 0; i < 4; i++)
        {
            if (this.m_AllyCharSlot[i].m_pCharInvenData == null)
            {
                this.m_iEmptySlotIndex = (int)this.m_AllyCharSlot[i].m_CharSlotIndex;
                this.UnFocusAllSlot();
                this.m_AllyCharSlot[i].m_FocusObj.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Puts the clicked inventory character into the target slot, then searches again, so repeated
    /// clicks fill slots left to right until the deck is full.
    /// </summary>
    public void ClickInvenChar(int _CardUniqueIndex)
    {
        if (this.m_iEmptySlotIndex == -1)
        {
            return;
        }
        CharInvenData charInvenData = Main.m_CharacterManager.FindInvenChar(_CardUniqueIndex);
        Main.m_CharacterManager.SetCharacter((int)this.m_AllyCharSlot[this.m_iEmptySlotIndex].m_CharSlotIndex, charInvenData, true);
        this.UpdateAllySlot();
        this.m_isChangeData = true;
        this.FindEmptySlot();
        this.m_Grid.UpdateAllCellData();
    }

    public void UnFocusAllSlot()
    {
        for (int i = 0; i < 4; i++)
        {
            this.m_AllyCharSlot[i].m_FocusObj.SetActive(false);
        }
    }

    public void SetData(StageStateTable _pSST, WorldMapTable _pWMT)
    {
    }

    /// <summary>
    /// Builds the PVP opponent's four enemy slots from m_strChar4Infos: entries split on '|',
    /// fields on ','.
    /// </summary>
    private void UpdateEnemyPvP()
    {
        FriendData userData = this.m_pNewPVPCharSlot.m_UserData;
        // Records which PVP slot is being fought in the client stage start info.
        Main.m_BattleManager.m_ClientStageStartInfo.iLevelIndex = this.m_pNewPVPCharSlot.m_iSlotIndex;
        string userName = userData.m_UserName;
        int num = (int)userData.m_CurBattleRating;
        int curPrincessCostumIndex = userData.m_CurPrincessCostumIndex;
        string curKnightCostumIndexs = userData.m_ArtifactState;
        int iPetIndex = userData.m_iPetIndex;
        float fPetExp = userData.m_fPetExp;
        CharInvenData[] array = new CharInvenData[4];
        string[] array2 = userData.m_strChar4Infos.Split(new char[]
        {
            '|'
        });
        for (int i = 0; i < array2.Length; i++)
        {
            // Entries of length 0 or 1 are treated as empty and skipped.
            if (array2[i].Length > 1)
            {
                string[] array3 = array2[i].Split(new char[]
                {
                    ','
                });
                CharInvenData charInvenData = new CharInvenData();
                // Fields 0 to 3 are unique index, character index, exp and grade; a bad number
                // makes int.Parse throw a FormatException.
                charInvenData.m_UniqueIndex = int.Parse(array3[0]);
                charInvenData.m_CharIndex = int.Parse(array3[1]);
                charInvenData.m_CurExp = int.Parse(array3[2]);
                charInvenData.m_CurGrade = int.Parse(array3[3]);
                // More than four fields means the entry carries fields 4 to 11: four buff indexes
                // followed by four buff values.
                if (array3.Length > 4)
                {
                    charInvenData.m_BuffIndex[0] = int.Parse(array3[4]);
                    charInvenData.m_BuffIndex[1] = int.Parse(array3[5]);
                    charInvenData.m_BuffIndex[2] = int.Parse(array3[6]);
                    charInvenData.m_BuffIndex[3] = int.Parse(array3[7]);
                    charInvenData.m_BuffValue[0] = int.Parse(array3[8]);
                    charInvenData.m_BuffValue[1] = int.Parse(array3[9]);
                    charInvenData.m_BuffValue[2] = int.Parse(array3[10]);
                    charInvenData.m_BuffValue[3] = int.Parse(array3[11]);
                }
                // Later fields are optional and read by count: 12 to 16 rune indexes, 17 skill
                // level, 18 special weapon, 19 passive, 20 enchant level.
                if (array3.Length > 12)
                {
                    charInvenData.m_RuneIndexes[0] = int.Parse(array3[12]);
                    charInvenData.m_RuneIndexes[1] = int.Parse(array3[13]);
                    charInvenData.m_RuneIndexes[2] = int.Parse(array3[14]);
                    charInvenData.m_RuneIndexes[3] = int.Parse(array3[15]);
                    charInvenData.m_RuneIndexes[4] = int.Parse(array3[16]);
                }
                if (array3.Length > 17)
                {
                    charInvenData.m_SkillLevel = int.Parse(array3[17]);
                }
                if (array3.Length > 18)
                {
                    charInvenData.m_SpecialWeaponIndex = int.Parse(array3[18]);
                }
                if (array3.Length > 19)
                {
                    charInvenData.m_PassiveIndex = int.Parse(array3[19]);
                }
                if (array3.Length > 20)
                {
                    charInvenData.m_EnchantLevel = int.Parse(array3[20]);
                }
                charInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(charInvenData.m_CharIndex);
                // Slot position comes from the character's place in the opponent's
                // selected-character list; positions outside 0 to 3 are dropped.
                int selectCurCharSortIndex = Main.m_BattleManager.GetSelectCurCharSortIndex(charInvenData.m_UniqueIndex, userData.m_CurSelectedChar);
                if (selectCurCharSortIndex >= 0 && selectCurCharSortIndex < 4)
                {
                    array[selectCurCharSortIndex] = charInvenData;
                }
            }
        }
        // All four slots are shown; positions no entry claimed get null data.
        for (int j = 0; j < 4; j++)
        {
            this.m_EnemyCharSlot[j].gameObject.SetActive(true);
            this.m_EnemyCharSlot[j].SetData(array[j]);
        }
    }

    /// <summary>
    /// Hides and clears all four enemy slots, fills them for the current stage type, then updates
    /// the ticket label or PVP enemies and the element label.
    /// </summary>
    public void UpdateEnemySlot()
    {
        for (int i = 0; i < 4; i++)
        {
            this.m_EnemyCharSlot[i].gameObject.SetActive(false);
            this.m_EnemyCharSlot[i].m_pCharInvenData = null;
        }
        CharInvenData charInvenData = new CharInvenData();
        int monsterLevel = 0;
        switch (this.m_StageType)
        {
            // Raid shows only the boss, in slot 0.
            case StageType.Raid:
                charInvenData = new CharInvenData();
                charInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(this.m_pRaidBossTable.m_BossCHTIndex);
                charInvenData.m_CharIndex = charInvenData.pCHT.m_Index;
                charInvenData.m_CurGrade = charInvenData.pCHT.m_DefaultGrade;
                charInvenData.m_UniqueIndex = -1;
                monsterLevel = this.m_pSST.m_iMonsterLevel;
                // Characters whose fourth skill index is set are shown two levels higher; e.g.
                // monster level 10 takes exp from level 12, otherwise from level 10.
                if (charInvenData.pCHT.m_SkillIndexs[3] != -1)
                {
                    CharLevelTable charLevelTable = Main.m_GameTableManager.Find_LVT_Table(monsterLevel + 2);
                    charInvenData.m_CurExp = charLevelTable.m_iMinExp;
                }
                else
                {
                    CharLevelTable charLevelTable2 = Main.m_GameTableManager.Find_LVT_Table(monsterLevel);
                    charInvenData.m_CurExp = charLevelTable2.m_iMinExp;
                }
                if (charInvenData.pCHT != null)
                {
                    this.m_EnemyCharSlot[0].gameObject.SetActive(true);
                    this.m_EnemyCharSlot[0].SetData(charInvenData);
                }
                break;
            case StageType.Normal:
            case StageType.Azit:
            case StageType.InfinityDungeon:
            case StageType.DayDungeon:
            case StageType.TestAzit:
            case StageType.ServerBattle:
            case StageType.PrivateAzit:
            case StageType.Server5WinBattle:
            case StageType.TestTower:
            case StageType.GuildBoss:
            case StageType.RubyDungeon:
            case StageType.MaxDPSBattle:
            case StageType.AvgDPSBattle:
            case StageType.WorldBoss:
                {
                    // Gathers distinct monster indexes from the stage's monster group line by
                    // line, keeping at most four; duplicates and any monster past the fourth
                    // distinct one are skipped.
                    List<StageListExSlotEnemyIndex> list = new List<StageListExSlotEnemyIndex>();
                    MonsterGroupTable monsterGroupTable = Main.m_GameTableManager.Find_MGT_Table(this.m_pSST.m_iMGT_Index);
                    for (int j = 0; j < monsterGroupTable.m_MonsterLines.Count; j++)
                    {
                        for (int k = 0; k < monsterGroupTable.m_MonsterLines[j].m_MonsterIndexes.Count; k++)
                        {
                            StageListExSlotEnemyIndex pTemp = new StageListExSlotEnemyIndex();
                            pTemp.m_MonsterIndex = monsterGroupTable.m_MonsterLines[j].m_MonsterIndexes[k];
                            // In world boss stages every monster index is replaced by the current
                            // boss, so the list ends with a single entry.
                            if (this.m_StageType == StageType.WorldBoss)
                            {
                                WorldBossTable worldBossTable = Main.m_GameTableManager.Find_WBT_Table(Main.m_WorldBossWindow.m_WorldBossLevel);
                                if (worldBossTable != null)
                                {
                                    pTemp.m_MonsterIndex = worldBossTable.m_BossIndex;
                                }
                            }
                            StageListExSlotEnemyIndex stageListExSlotEnemyIndex = list.Find((StageListExSlotEnemyIndex rdm) => rdm.m_MonsterIndex == pTemp.m_MonsterIndex);
                            if (stageListExSlotEnemyIndex == null && list.Count < 4)
                            {
                                list.Add(pTemp);
                            }
                        }
                    }
                    int num = 0;
                    for (int l = 0; l < list.Count; l++)
                    {
                        charInvenData = new CharInvenData();
                        charInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(list[l].m_MonsterIndex);
                        charInvenData.m_CharIndex = charInvenData.pCHT.m_Index;
                        charInvenData.m_CurGrade = charInvenData.pCHT.m_DefaultGrade;
                        charInvenData.m_UniqueIndex = -1;
                        // Level starts from the stage value for each monster, so elite bonuses are
                        // not added twice.
                        monsterLevel = this.m_pSST.m_iMonsterLevel;
                        if (Main.m_Stage.m_isEliteNormalDungeon)
                        {
                            // Elite normal dungeons add 1.9 times the level, truncated, plus the
                            // battle manager's extra level; e.g. level 10 with extra 3 becomes 10
                            // + 19 + 3 = 32.
                            monsterLevel += (int)((double)monsterLevel * 1.9) + (int)Main.m_BattleManager.m_EleteDungeonAddLevel;
                        }
                        if (Main.m_Stage.m_isEliteDungeon)
                        {
                            monsterLevel += 5;
                        }
                        if (charInvenData.pCHT.m_SkillIndexs[3] != -1)
                        {
                            CharLevelTable charLevelTable3 = Main.m_GameTableManager.Find_LVT_Table(monsterLevel + 2);
                            charInvenData.m_CurExp = charLevelTable3.m_iMinExp;
                        }
                        else
                        {
                            CharLevelTable charLevelTable4 = Main.m_GameTableManager.Find_LVT_Table(monsterLevel);
                            charInvenData.m_CurExp = charLevelTable4.m_iMinExp;
                        }
                        // Slots are filled in order, so distinct monsters occupy slots 0 upward.
                        if (charInvenData.pCHT != null && num < this.m_EnemyCharSlot.Length)
                        {
                            this.m_EnemyCharSlot[num].gameObject.SetActive(true);
                            this.m_EnemyCharSlot[num].SetData(charInvenData);
                            num++;
                        }
                    }
                    break;
                }
        }
        // PVP has no case in the switch above; its enemies come from UpdateEnemyPvP here, after
        // the slots were cleared.
        switch (this.m_StageType)
        {
            case StageType.Normal:
                this.m_NeedTicketCntLabel.text = string.Format("{0}", this.m_pSST.m_NeedTicketCnt);
                break;
            case StageType.PVP:
                this.UpdateEnemyPvP();
                break;
        }
        this.UpdateElementMultipleLabel();
    }

    /// <summary>
    /// Shows the average dealt and received element multipliers for the current teams, one decimal
    /// each, on two lines.
    /// </summary>
    private void UpdateElementMultipleLabel()
    {
        this.m_ElementMultipleLabel.text = string.Format("주는 데미지 x{0:F1}\n받는 데미지 x{1:F1}",this.GetCurAttackElementMultiple(), this.GetCurDefenceElementMultiple());
    }

    /// <summary>
    /// Element multiplier for an attacker against a target; it returns 1 for every pair.
    /// </summary>
    public static float GetElementX(int _AttackerElement, int _TargetElement)
    {
        return 1f;
    }

    /// <summary>
    /// Averages GetElementX over every ally–enemy pair whose enemy has a fourth skill index; e.g. 3
    /// allies and 2 such enemies give 6 pairs. With no pairs the sum is 0 and 1 is returned instead
    /// of dividing by zero.
    /// </summary>
    private float GetCurAttackElementMultiple()
    {
        float num = 0f;
        int num2 = 0;
        for (int i = 0; i < 4; i++)
        {
            CharInvenData pCharInvenData = this.m_AllyCharSlot[i].m_pCharInvenData;
            if (pCharInvenData != null)
            {
                for (int j = 0; j < 4; j++)
                {
                    CharInvenData pCharInvenData2 = this.m_EnemyCharSlot[j].m_pCharInvenData;
                    if (pCharInvenData2 != null)
                    {
                        if (pCharInvenData2.pCHT.m_SkillIndexs[3] != -1)
                        {
                            num2++;
                            num += DeckWindowManager.GetElementX((int)pCharInvenData.pCHT.m_Elements, (int)pCharInvenData2.pCHT.m_Elements);
                        }
                    }
                }
            }
        }
        if (num == 0f)
        {
            return 1f;
        }
        return num / (float)num2;
    }

    /// <summary>
    /// Same averaging as the attack multiplier with attacker and target swapped, so enemies attack
    /// allies.
    /// </summary>
    private float GetCurDefenceElementMultiple()
    {
        float num = 0f;
        int num2 = 0;
        for (int i = 0; i < 4; i++)
        {
            CharInvenData pCharInvenData = this.m_AllyCharSlot[i].m_pCharInvenData;
            if (pCharInvenData != null)
            {
                for (int j = 0; j < 4; j++)
                {
                    CharInvenData pCharInvenData2 = this.m_EnemyCharSlot[j].m_pCharInvenData;
                    if (pCharInvenData2 != null)
                    {
                        if (pCharInvenData2.pCHT.m_SkillIndexs[3] != -1)
                        {
                            num2++;
                            num += DeckWindowManager.GetElementX((int)pCharInvenData2.pCHT.m_Elements, (int)pCharInvenData.pCHT.m_Elements);
                        }
                    }
                }
            }
        }
        if (num == 0f)
        {
            return 1f;
        }
        return num / (float)num2;
    }

    /// <summary>
    /// Copies the character manager's four slots into the ally slots, links a Heron per filled slot
    /// (or null) to the sotang result window, then recomputes the battle rating and shows it with
    /// thousands separators.
    /// </summary>
    public void UpdateAllySlot()
    {
        for (int i = 0; i < 4; i++)
        {
            this.m_AllyCharSlot[i].SetData(Main.m_CharacterManager.GetCharacter(i));
            if (Main.m_CharacterManager.GetCharacter(i) == null)
            {
                Main.m_SotangResultWindow.LinkStateWindow(null, i);
            }
            else
            {
                this.m_Herons[i].InitSimple(Main.m_CharacterManager.GetCharacter(i), true, 0, false);
                Main.m_SotangResultWindow.LinkStateWindow(this.m_Herons[i], i);
            }
        }
        Main.m_CharacterManager.UpdateMyBattleRating();
        this.m_BattleRatingLabel.text = string.Format("{0:N0}", Main.m_UserData.m_UserInfo.m_BattleRating);
        this.UpdateElementMultipleLabel();
    }

    /// <summary>
    /// Replaces the map preview with the prefab named from the stage's map index, e.g. index 3
    /// loads BattleMap3, then re-sorts panels under the controller.
    /// </summary>
    private void UpdateMap()
    {
        NGUI_IDManager.ClearSubObj(this.m_UIPanelSortOrderController.gameObject);
        string str = string.Format("BattleMap{0}", this.m_pSST.m_UseMapIndex);
        GameObject gameObject = null;
        gameObject = (UnityEngine.Object.Instantiate(Resources.Load(str)) as GameObject);
        NGUITools.SetChildLayer(gameObject.transform, LayerMask.NameToLayer("NGUI"));
        if (gameObject != null)
        {
            Transform transform = gameObject.transform;
            transform.parent = this.m_UIPanelSortOrderController.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            transform.gameObject.layer = this.m_UIPanelSortOrderController.gameObject.layer;
        }
        this.m_UIPanelSortOrderController.Sort();
    }

    /// <summary>
    /// Entry point for the window; the deck for this stage type and subtype is loaded before
    /// REQ_SetSelectedChar starts, and the coroutine runs up to its first yield inside
    /// StartCoroutine, so it reads the freshly loaded selection.
    /// </summary>
    public void OpenWindow(StageStateTable _pSST, string _TitleString, StageType _StageType, int _SubIndex = 0)
    {
        this.m_pSST = _pSST;
        this.m_ClickSortBtn = true;
        this.m_StageType = _StageType;
        Main.m_CharacterManager.LoadDeckStageTypeAndSubType(this.m_StageType, _SubIndex);
        base.StartCoroutine(this.REQ_SetSelectedChar());
        this.m_TitleLabel.text = _TitleString;
        this.UpdateWindow();
        this.UpdatePetImage();
        this.m_isShowDeckMode = false;
        this.ShowNormalRoot();
        // Stage types other than Normal reset all four item drop counters on both server and
        // client start info.
        if (_StageType != StageType.Normal)
        {
            for (int i = 0; i < 4; i++)
            {
                Main.m_BattleManager.m_ServerStageStartInfo.m_ItemDropCnt[i] = 0;
                Main.m_BattleManager.m_ClientStageStartInfo.m_ItemDropCnt[i] = 0;
            }
        }
        // The sotang button shows only for normal stages that are not elite normal dungeons.
        if (_StageType == StageType.Normal && !Main.m_Stage.m_isEliteNormalDungeon)
        {
            this.m_SotangBtnObj.SetActive(true);
        }
        else
        {
            this.m_SotangBtnObj.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters: ally slots before FindEmptySlot, which reads them; enemies after allies,
    /// since the element label needs both; UpdateBtns sets m_pWMT for later clicks.
    /// </summary>
    private void UpdateWindow()
    {
        this.UpdateAllySlot();
        this.FindEmptySlot();
        this.UpdateEnemySlot();
        this.UpdateMap();
        this.UpdateDropCharCard();
        this.UpdateBtns();
        this.m_MainPanel.SetActive(true);
        this.m_isVisible = true;
        this.UpdateCharList();
        this.UpdateCharList();
        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.DECKSETTING, false);
    }

    /// <summary>
    /// Refreshes the world map row and the enter, reset and ticket widgets; elite dungeons show
    /// counts out of 10 entries and 5 resets, e.g. 10/10 swaps the enter button for the reset
    /// button.
    /// </summary>
    private void UpdateBtns()
    {
        this.m_pWMT = Main.m_GameTableManager.Find_WMT_Table(this.m_pSST.m_WMTCategory);
        if (Main.m_Stage.m_isEliteDungeon)
        {
            this.m_ElitDungeonEffectRoot.SetActive(true);
            this.m_EnterBtnLabel.text = string.Format("Start ({0}/{1})", this.m_pWMT.m_TodayEliteDungeonEnterCnt, 10);
            this.m_EliteEnterResetBtnLabel.text = string.Format("Reset ({0}/{1})", this.m_pWMT.m_TodayEliteDungeonResetCnt, 5);
            if (this.m_pWMT.m_TodayEliteDungeonEnterCnt >= 10)
            {
                this.m_EliteEnterResetBtnObj.SetActive(true);
                this.m_EnterBtnObj.SetActive(false);
            }
            else
            {
                this.m_EnterBtnObj.SetActive(true);
                this.m_EliteEnterResetBtnObj.SetActive(false);
            }
        }
        else
        {
            this.m_EnterBtnLabel.text = string.Format(ErrorList.GetErrorText(20404));
            this.m_EliteEnterResetBtnObj.SetActive(false);
            this.m_EnterBtnObj.SetActive(true);
            this.m_ElitDungeonEffectRoot.SetActive(false);
        }
        // The ticket cost widget shows only for normal, non-elite stages.
        if (this.m_StageType == StageType.Normal)
        {
            if (Main.m_Stage.m_isEliteDungeon || Main.m_Stage.m_isEliteNormalDungeon)
            {
                this.m_NeedTicketObj.SetActive(false);
            }
            else
            {
                this.m_NeedTicketObj.SetActive(true);
            }
        }
        else
        {
            this.m_NeedTicketObj.SetActive(false);
        }
    }

    /// <summary>
    /// Elite dungeons preview the world map's drop card as a fresh grade-default card with unique
    /// index -1; other stages hide that slot.
    /// </summary>
    private void UpdateDropCharCard()
    {
        if (Main.m_Stage.m_isEliteDungeon)
        {
            this.m_pWMT = Main.m_GameTableManager.Find_WMT_Table(this.m_pSST.m_WMTCategory);
            CharTable charTable = Main.m_GameTableManager.Find_CHT_Table(this.m_pWMT.m_DropCardIndex);
            if (charTable != null)
            {
                CharInvenData pCharInvenData = new CharInvenData
                {
                    m_CharIndex = (int)charTable.m_Index,
                    m_CurExp = 0,
                    m_CurGrade = (int)charTable.m_DefaultGrade,
                    m_UniqueIndex = -1,
                    pCHT = charTable
                };
                this.m_pInnCharListSlot.SetData(pCharInvenData);
            }
            this.m_pInnCharListSlot.gameObject.SetActive(true);
        }
        else
        {
            this.m_pInnCharListSlot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Saves the auto toggle string to a file, sends any pending deck change, refreshes the lobby
    /// character panel, then hides the window.
    /// </summary>
    public void CloseWindow()
    {
        Main.m_FileIO.writeStringToFile(Main.m_OptionWindow.GetAutoToggleString(), "AutoToggle");
        this.isChangeCharExistChange();
        Main.m_LobbyWindowManager.UpdateCharStateWindow();
        this.m_MainPanel.SetActive(false);
        this.m_isVisible = false;
    }

    /// <summary>
    /// Waits in 0.1 second steps while another request is in flight, then posts the selected
    /// characters, deck, pet deck, deck index, battle rating and pet index as one encrypted field.
    /// </summary>
    public IEnumerator REQ_ChangeSelectedChar()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }
        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "changeselectedchar");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ChangeSelectedCharString", Main.m_CharacterManager.GetCurSelectedCharString());
        dic.Add("Deck", Main.m_CharacterManager.GetCurDeckString());
        dic.Add("PetDeck", Main.m_CharacterManager.GetCurPetDeckString());
        dic.Add("CurSelectedDeckIndex", Main.m_CharacterManager.m_CurSelectedDeckIndex.ToString());
        dic.Add("CurBattleRating", Main.m_UserData.m_UserInfo.m_BattleRating.ToString());
        dic.Add("iSelectedPetIndex", Main.m_UserData.iSelectedPetIndex.ToString());
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        // Yielding the WWW object suspends until the download finishes, before the reply is read.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();
        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// Handles the deck change reply: "0" shows a message box, "1" splits the text into records on
    /// '&amp;' and fields on '`', visiting all records but the last; e.g. "a`1&amp;b`2&amp;" gives
    /// three records and visits two.
    /// </summary>
    public string RES_ChangeSelectedChar(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                {
                    string[] array = _text.Split(new char[]
                    {
                        '&'
                    });
                    string[][] array2 = new string[array.Length][];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array2[i] = array[i].Split(new char[]
                        {
                            '`'
                        });
                    }
                    for (int j = 0; j < array2.Length - 1; j++)
                    {
                        string text = array2[j][1];
                    }
                    break;
                }
        }
        return _Result;
    }

    /// <summary>
    /// Sends the selection loaded by OpenWindow, with battle rating and pet index but without the
    /// deck strings that REQ_ChangeSelectedChar also sends.
    /// </summary>
    public IEnumerator REQ_SetSelectedChar()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }
        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "setselectedchar");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ChangeSelectedCharString", Main.m_CharacterManager.GetCurSelectedCharString());
        dic.Add("CurBattleRating", Main.m_UserData.m_UserInfo.m_BattleRating.ToString());
        dic.Add("iSelectedPetIndex", Main.m_UserData.iSelectedPetIndex.ToString());
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();
        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// Same reply format as RES_ChangeSelectedChar: records on '&amp;', fields on '`', last record
    /// not visited.
    /// </summary>
    public string RES_SetSelectedChar(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                {
                    string[] array = _text.Split(new char[]
                    {
                        '&'
                    });
                    string[][] array2 = new string[array.Length][];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array2[i] = array[i].Split(new char[]
                        {
                            '`'
                        });
                    }
                    for (int j = 0; j < array2.Length - 1; j++)
                    {
                        string text = array2[j][1];
                    }
                    break;
                }
        }
        return _Result;
    }

    /// <summary>
    /// Orders by exp plus grade; with m_UpSort the larger sum comes first, e.g. 500 + 3 = 503 sorts
    /// before 400 + 5 = 405. Equal sums return 0, and List.Sort does not keep their input order.
    /// </summary>
    public int ListLevelSort(CharInvenData p1, CharInvenData p2)
    {
        if (this.m_UpSort)
        {
            if (p1.m_CurExp + p1.m_CurGrade < p2.m_CurExp + p2.m_CurGrade)
            {
                return 1;
            }
            if (p1.m_CurExp + p1.m_CurGrade > p2.m_CurExp + p2.m_CurGrade)
            {
                return -1;
            }
        }
        else
        {
            if (p1.m_CurExp + p1.m_CurGrade < p2.m_CurExp + p2.m_CurGrade)
            {
                return -1;
            }
            if (p1.m_CurExp + p1.m_CurGrade > p2.m_CurExp + p2.m_CurGrade)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Grade weighs 100 and exp 1, so grade decides and exp only breaks ties; e.g. with m_UpSort,
    /// grade 4 exp 100 against grade 5 exp 50 gives -1 + 100 = 99, placing the grade 5 card first.
    /// </summary>
    public int ListGradeSort(CharInvenData p1, CharInvenData p2)
    {
        int num = 0;
        // Both branches of this exp part give the same signs, so equal-grade cards keep higher exp
        // first in either direction.
        if (this.m_UpSort)
        {
            if (p1.m_CurExp < p2.m_CurExp)
            {
                num++;
            }
            if (p1.m_CurExp > p2.m_CurExp)
            {
                num += -1;
            }
        }
        else
        {
            if (p1.m_CurExp < p2.m_CurExp)
            {
                num = num + 1;
            }
            if (p1.m_CurExp > p2.m_CurExp)
            {
                num = num + -1;
            }
        }
        if (this.m_UpSort)
        {
            if (p1.m_CurGrade < p2.m_CurGrade)
            {
                num += 100;
            }
            if (p1.m_CurGrade > p2.m_CurGrade)
            {
                num += -100;
            }
        }
        else
        {
            if (p1.m_CurGrade < p2.m_CurGrade)
            {
                num += -100;
            }
            if (p1.m_CurGrade > p2.m_CurGrade)
            {
                num += 100;
            }
        }
        return num;
    }

    /// <summary>
    /// Compares m_SkillMultiple twice; with m_UpSort both parts agree (±101) and the larger
    /// multiple comes first, otherwise the ±100 part outweighs the ±1 part, e.g. 1.5 against 2.0
    /// gives 1 - 100 = -99 and the smaller comes first.
    /// </summary>
    public int ListMultipleSort(CharInvenData p1, CharInvenData p2)
    {
        int num = 0;
        if (this.m_UpSort)
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple)
            {
                num = num + 1;
            }
            if (p1.m_SkillMultiple > p2.m_SkillMultiple)
            {
                num = num + -1;
            }
        }
        else
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple)
            {
                num = num + 1;
            }
            if (p1.m_SkillMultiple > p2.m_SkillMultiple)
            {
                num = num + -1;
            }
        }
        if (this.m_UpSort)
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple)
            {
                num = num + 100;
            }
            if (p1.m_SkillMultiple > p2.m_SkillMultiple)
            {
                num = num + -100;
            }
        }
        else
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple)
            {
                num = num + -100;
            }
            if (p1.m_SkillMultiple > p2.m_SkillMultiple)
            {
                num = num + 100;
            }
        }
        return num;
    }

    /// <summary>
    /// Empties the grid data and hides any cell GameObjects that remain from the previous fill.
    /// </summary>
    private void ClearList()
    {
        this.m_Grid.ClearItem(false);
        if (this.m_Grid.m_cellList != null)
        {
            for (int i = 0; i < this.m_Grid.m_cellList.Length; i++)
            {
                if (this.m_Grid.m_cellList[i].gameObject != null)
                {
                    this.m_Grid.m_cellList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the scrolling list from the whole inventory: applies the army and element filters,
    /// drops cards whose m_isLock is 2, sorts, then adds one grid cell per remaining card in that
    /// order.
    /// </summary>
    public void UpdateCharList()
    {
        Main.m_LobbyWindowManager.UpdateHeroCntLabel();
        List<CharInvenData> list = new List<CharInvenData>();
        for (int i = 0; i < Main.m_CharacterManager.m_CharInven.Count; i++)
        {
            CharInvenData charInvenData = Main.m_CharacterManager.m_CharInven[i];
            switch (this.m_CurFilterType)
            {
                case INNWindowManagerFilterType.Knight:
                    if (charInvenData.pCHT.m_ArmyType != 0)
                    {
                        continue;
                    }
                    break;
                case INNWindowManagerFilterType.Archer:
                    if (charInvenData.pCHT.m_ArmyType != 1)
                    {
                        continue;
                    }
                    break;
                case INNWindowManagerFilterType.Magician:
                    if (charInvenData.pCHT.m_ArmyType != 2)
                    {
                        continue;
                    }
                    break;
                case INNWindowManagerFilterType.Healer:
                    if (charInvenData.pCHT.m_ArmyType != 3)
                    {
                        continue;
                    }
                    break;
            }
            switch (this.m_CurElimentFilterType)
            {
                case INNWindowManagerElementFilterType.Water:
                    if (charInvenData.pCHT.m_Elements != 0)
                    {
                        continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Fire:
                    if (charInvenData.pCHT.m_Elements != 1)
                    {
                        continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Wind:
                    if (charInvenData.pCHT.m_Elements != 2)
                    {
                        continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Light:
                    if (charInvenData.pCHT.m_Elements != 3)
                    {
                        continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Dark:
                    if (charInvenData.pCHT.m_Elements != 4)
                    {
                        continue;
                    }
                    break;
            }
            // A lock value of 2 keeps a card out of the deck list whatever the filters.
            if (charInvenData.m_isLock == 2)
            {
                continue;
            }
            list.Add(charInvenData);
        }
        switch (this.m_CurSortType)
        {
            case INNWindowManagerSortingType.Level:
                list.Sort(new Comparison<CharInvenData>(this.ListLevelSort));
                break;
            case INNWindowManagerSortingType.Grade:
                list.Sort(new Comparison<CharInvenData>(this.ListGradeSort));
                break;
            case INNWindowManagerSortingType.Multiple:
                list.Sort(new Comparison<CharInvenData>(this.ListMultipleSort));
                break;
        }
        this.ClearList();
        for (int k = 0; k < list.Count; k++)
        {
            CharInvenData charInvenData2 = list[k];
            ItemCellData itemCellData = new ItemCellData();
            // Each cell takes the grid's MaxCellData value as its index at the moment it is added.
            itemCellData.m_Index = this.m_Grid.MaxCellData;
            itemCellData.m_pCharInvenData = charInvenData2;
            itemCellData.m_InnCharListSlotOpenType = InnCharListSlotOpenType.DeckCharList;
            this.m_Grid.AddItem(itemCellData, false);
        }
        this.m_Grid.UpdateAllCellData();
        // Only the first rebuild schedules the scroll reset, 0.1 seconds later in Update.
        if (this.m_FirstScroll)
        {
            this.m_FirstScroll = false;
            this.m_UpdateInvenLefeTime = 0.1f;
        }
    }

    /// <summary>
    /// When the countdown passes zero it is set back to the idle value, then the panel alpha and
    /// scrollbar are nudged to another value and back so both register a change and the list is
    /// left at its start.
    /// </summary>
    private void Update()
    {
        this.m_UpdateInvenLefeTime -= Time.deltaTime;
        if (this.m_UpdateInvenLefeTime < 0f)
        {
            this.m_UpdateInvenLefeTime = 1E+09f;
            this.m_UIScrollViewPanel.alpha = 0.999f;
            this.m_UIScrollViewPanel.alpha = 1f;
            if (this.m_UIScrollView.horizontalScrollBar != null)
            {
                this.m_UIScrollView.horizontalScrollBar.value = 0.01f;
            }
            if (this.m_UIScrollView.horizontalScrollBar != null)
            {
                this.m_UIScrollView.horizontalScrollBar.value = 0f;
            }
            this.m_UIScrollView.UpdateScrollbars(true);
            if (this.m_UIScrollView.horizontalScrollBar != null)
            {
                this.m_UIScrollView.horizontalScrollBar.value = 0f;
            }
        }
    }

    /// <summary>
    /// Unlike the other requests this one does not wait: if a request is already in flight it ends
    /// at once and the reset click is lost.
    /// </summary>
    public IEnumerator REQ_resetelitedungeon()
    {
        if (Main.m_PHPServerLayer.isSending())
        {
            yield break;
        }
        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "resetelitedungeon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("WMTIndex", this.m_pWMT.m_Index.ToString());
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();
        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// For each record but the last, field 1 is a world map index whose entry count goes to 0 and
    /// reset count up by 1; the buttons, a notice and the stage list are refreshed once per such
    /// record.
    /// </summary>
    public string RES_resetelitedungeon(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                {
                    string[] array = _text.Split(new char[]
                    {
                        '&'
                    });
                    string[][] array2 = new string[array.Length][];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array2[i] = array[i].Split(new char[]
                        {
                            '`'
                        });
                    }
                    for (int j = 0; j < array2.Length - 1; j++)
                    {
                        int index = int.Parse(array2[j][1]);
                        WorldMapTable worldMapTable = Main.m_GameTableManager.Find_WMT_Table(index);
                        worldMapTable.m_TodayEliteDungeonEnterCnt = 0;
                        worldMapTable.m_TodayEliteDungeonResetCnt++;
                        this.UpdateBtns();
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(189));
                        Main.m_StageListWindow.UpdateList();
                    }
                    break;
                }
        }
        return _Result;
    }

    /// <summary>
    /// Deck buttons map to deck settings 20 to 35, ClickDeckN loading N + 19; each marks the deck
    /// dirty and redraws the ally slots from the loaded setting.
    /// </summary>
    private void ClickDeck1()
    {
        this.m_isChangeData = true;
        int num = 20;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck2()
    {
        this.m_isChangeData = true;
        int num = 21;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck3()
    {
        this.m_isChangeData = true;
        int num = 22;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck4()
    {
        this.m_isChangeData = true;
        int num = 23;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck5()
    {
        this.m_isChangeData = true;
        int num = 24;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck6()
    {
        this.m_isChangeData = true;
        int num = 25;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck7()
    {
        this.m_isChangeData = true;
        int num = 26;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck8()
    {
        this.m_isChangeData = true;
        int num = 27;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck9()
    {
        this.m_isChangeData = true;
        int num = 28;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck10()
    {
        this.m_isChangeData = true;
        int num = 29;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck11()
    {
        this.m_isChangeData = true;
        int num = 30;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck12()
    {
        this.m_isChangeData = true;
        int num = 31;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck13()
    {
        this.m_isChangeData = true;
        int num = 32;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck14()
    {
        this.m_isChangeData = true;
        int num = 33;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck15()
    {
        this.m_isChangeData = true;
        int num = 34;
        this.m_LastShowDeck = num;
        Main.m_CharacterManager.LoadDeckSetting(num);
        this.UpdateAllySlot();
    }

    private void ClickDeck16()
    {
        this.m_isChangeData = true;
        int num2 = 35;
        this.m_LastShowDeck = num2;
        Main.m_CharacterManager.LoadDeckSetting(num2);
        this.UpdateAllySlot();
    }
}
