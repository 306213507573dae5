/*
 * Runs the inn window. The window shows a scrollable list of the player's owned characters that
 * can be filtered and sorted, four selected-character slots, sixteen deck toggles and a detail
 * card, and it sends the server requests that change those characters. InitGUI must run before any
 * other member, because it looks up every widget and binds every button. Button handlers change
 * the sort, filter or deck state, then rebuild the list through UpdateCharList or the four slots
 * through UpdateCharSlot. Changes to the selected characters are flagged in m_isChangeData and
 * sent by REQ_ChangeSelectedChar when deck mode is left or the window closes, and also when a deck
 * toggle is clicked. Each REQ_ coroutine posts an encrypted form through the shared
 * Main.m_PHPServerLayer, and each RES_ method splits the reply on '&' and '`' and writes the
 * returned values into user and character data.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour, so Unity calls Update every frame. The UI wiring, however, happens only when
/// something calls InitGUI, not in Start.
/// </summary>
public class INNWindowManager : MonoBehaviour
{
   /// <summary>
   /// Guard that makes InitGUI run its lookups and bindings only once. A second call returns
   /// immediately, so widgets are never looked up or bound twice.
   /// </summary>
   private bool m_InitGUI = false;	// 초기화 되있는지 확인 
   /// <summary>
   /// The panel that OpenWindow brings in and CloseWindow dismisses.
   /// </summary>
   private NGUI_MyPanelManager m_MainPanel;

   // 기본 세팅 UI
   public  bool m_isVisible;					
   /// <summary>
   /// The same scroll-view object is also looked up as a UIPanel, so that Update can change its
   /// alpha.
   /// </summary>
   private UIPanel m_UIScrollViewPanel;
   private UIReuseScrollView m_UIScrollView;
   private UIReuseGrid m_Grid;
   /// <summary>
   /// The template for pooled list slots. InitGUI deactivates it, so only clones made in
   /// GetEmptySlot are visible.
   /// </summary>
   private GameObject m_SlotPrefab;
   public  CharCardInfoSlot m_CharCardInfoSlot;

   /// <summary>
   /// Pool of list slots created by GetEmptySlot. Entries are reused by their m_isUse flag instead
   /// of being destroyed.
   /// </summary>
   List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();
   /// <summary>
   /// Second slot pool. UnFocusAllSlot clears focus in it only in deck mode, and ClearList2 hides
   /// its used entries.
   /// </summary>
   List<InnCharListSlot> m_SlotList2 = new List<InnCharListSlot>();

   /// <summary>
   /// The four selected-character slots. Each slot's m_CharSlotIndex is set in InitGUI to its
   /// position here, 0 to 3.
   /// </summary>
   LobbyCharSlot[] m_CurCharSlot = new LobbyCharSlot[4];

   /// <summary>
   /// Unique index of the character waiting to be placed into a selected slot. -1 means none is
   /// waiting.
   /// </summary>
   public  int m_CurSelectedCharUniqueIndex = -1;

   /// <summary>
   /// Countdown in seconds for the one-time scroll reset in Update. The value 1e9 is about 31
   /// years, so the reset effectively never fires until UpdateCharList sets it to 0.1.
   /// </summary>
   private float m_UpdateInvenLefeTime = 1000000000;

   INNWindowManagerSortingType m_CurSortType = INNWindowManagerSortingType.Level;
   INNWindowManagerFilterType m_CurFilterType = INNWindowManagerFilterType.All;
   INNWindowManagerElementFilterType m_CurElimentFilterType = INNWindowManagerElementFilterType.All;
   /// <summary>
   /// Set by deck clicks, slot changes and ShowDeckRoot. isChangeCharExistChange sends
   /// REQ_ChangeSelectedChar only while this is true, then clears it.
   /// </summary>
   public bool m_isChangeData = false;							// char에 관한 변경사항이 생겼는지.
   /// <summary>
   /// Set by every sort and filter click and by OpenWindow. Nothing in this class reads it back.
   /// </summary>
   public bool m_ClickSortBtn = false;
   
   // 덱편성.
    CharInvenData m_pCharInfoCharInvenData = null;
    /// <summary>
    /// Direction flag shared by the three sort comparers. When true, each comparer puts larger
    /// values first.
    /// </summary>
    bool m_UpSort = true;

   /// <summary>
   /// One toggle per deck. Toggle i stands for deck index 20 + i.
   /// </summary>
   private UIToggle[] m_DeckBtnToggle = new UIToggle[16];
   /// <summary>
   /// The deck index shown last, within 20 to 35. ShowDeckRoot subtracts 20 from it to pick the
   /// toggle, so a value outside that range would index past m_DeckBtnToggle.
   /// </summary>
   int m_LastShowDeck = 20;
   /// <summary>
   /// True until UpdateCharList first adds a character. Then the first character of that list is
   /// loaded into the detail card once.
   /// </summary>
   bool isFirstOpen = true;
   /// <summary>
   /// Lets only the first UpdateCharList call arm the Update scroll reset.
   /// </summary>
   bool m_FirstScroll = true;

    /// <summary>
    /// Deck-mode switch flipped by ClickDeckSettingMode. This is separate from isShowDeck, which
    /// ShowDeckRoot and ShowNormalRoot set.
    /// </summary>
    public bool m_isShowDeckMode = false;

     GameObject m_NormalRoot;
    GameObject m_DeckRoot;

   public UILabel m_BattleRatingLabel;

     void Start()
    {
    }

   /// <summary>
   /// Must run once before the window is used. It finds each widget by its UI_INNSlot id and binds
   /// each button by handler name; every other method relies on the fields it fills.
   /// </summary>
   public void InitGUI()
   {
      // Sets the guard before any lookup. If a lookup below throws, a later call will still not
      // retry.
      if (m_InitGUI == true)
         return;
      else
      {
         m_InitGUI = true;
      }

	  // Every widget here is found by the integer value of its UI_INNSlot id, so each id must
	  // match an object in the scene.
	  m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)UI_INNSlot.InnPanel);
     
      // 창 닫기 버튼
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.CloseBtn,gameObject, "CloseWindow");

      // 캐릭터 선택
      for (int i = 0; i < 4; ++i)
      {
          // Relies on the ids CharSlot0 to CharSlot0 + 3 being consecutive. For example, i = 2
          // looks up CharSlot0 + 2.
          m_CurCharSlot[i] = NGUI_IDManager.FindInID<LobbyCharSlot>((int)UI_INNSlot.CharSlot0 + i);  
          // Stores the slot's position, which ClickChangeCharBtn passes to SetCharacterEx as the
          // target slot.
          m_CurCharSlot[i].m_CharSlotIndex = i;
          m_CurCharSlot[i].SetOpenType(InnCharListSlotOpenType.InnSelectedCharSlot);
      }
      // Handlers are bound by string, and each string matches a method name in this class.
      // Renaming a Click method means changing its string here as well.
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.MasterCharBtn, gameObject, "ClickMasterCharBtn");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.ChangeCharBtn, gameObject, "ClickChangeCharBtn");
       
      // 슬롯 스크롤뷰 설정
      m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>((int)UI_INNSlot.ScrollView);
      // The same id as the line above. The scroll view and its panel sit on one object.
      m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>((int)UI_INNSlot.ScrollView);

      m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>((int)UI_INNSlot.Grid);
      // The prefab is a live scene object found by id and hidden at once, so it never shows as a
      // list entry itself.
      m_SlotPrefab = NGUI_IDManager.FindInID<Transform>((int)UI_INNSlot.InnSlotPrefab).gameObject;
      // Clones made from the prefab in GetEmptySlot are activated explicitly there, so hiding the
      // template here does not hide them.
      m_SlotPrefab.SetActive(false);

      // 캐릭터 정렬하기
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortLevelBtn, gameObject, "ClickSortLevel");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortGradeBtn, gameObject, "ClickSortGrade");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortAllBtn, gameObject, "ClickSortAll");

      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortKnightBtn, gameObject, "ClickSortKnight");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortArcherBtn, gameObject, "ClickSortArcher");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortMagicianBtn, gameObject, "ClickSortMagician");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortHealerBtn, gameObject, "ClickSortHealer");

      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SellCharBtn, gameObject, "ClickSellHero");

      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortUpBtn, gameObject, "ClickSortUp");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortDownBtn, gameObject, "ClickSortDown");

      // 인형 확장하기
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.ExtendBtn, gameObject, "ClickAddInvenSlot");

      // 인형 카드
      m_CharCardInfoSlot = NGUI_IDManager.FindInID<CharCardInfoSlot>((int)UI_INNSlot.CharCardInfoSlot);

      // 보유 인형 
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.StoreHouseBtn, gameObject, "ClickStoreHouse");


      // 덱 추천
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot._RecomDeckBtn, gameObject, "ClickShowRecomDeck");
      // The two deck-advice buttons only open other windows and change no state here.
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot._DeckBtn, gameObject, "ClickDeckRecom");

      // 속성별 정렬하기
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortElementAllBtn, gameObject, "ClickSortElementAll");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortElementWaterBtn, gameObject, "ClickSortElementWater");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortElementFireBtn, gameObject, "ClickSortElementFire");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortElementWindBtn, gameObject, "ClickSortElementWind");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortElementLightBtn, gameObject, "ClickSortElementLight");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortElementDarkBtn, gameObject, "ClickSortElementDark");

      // 덱 편집하기
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.DeckSettingModeBtn,gameObject, "ClickDeckSettingMode");
       // The normal-mode and deck-mode roots are stored here. ShowNormalRoot and ShowDeckRoot do
       // not use them.
       m_NormalRoot = NGUI_IDManager.FindInID<Transform>((int)UI_INNSlot.NormalRoot).gameObject;
      m_DeckRoot = NGUI_IDManager.FindInID<Transform>((int)UI_INNSlot.DeckRoot).gameObject;

      // 덱 토글들
      for (int i = 0; i < 16; ++i)
      {
          // Relies on Deck1 to Deck16 being consecutive ids. Toggle i matches deck index 20 + i.
          m_DeckBtnToggle[i] = NGUI_IDManager.FindInID<UIToggle>((int)UI_INNSlot.Deck1 + i);
      }

      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck1, gameObject, "ClickDeck1");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck2, gameObject, "ClickDeck2");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck3, gameObject, "ClickDeck3");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck4, gameObject, "ClickDeck4");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck5, gameObject, "ClickDeck5");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck6, gameObject, "ClickDeck6");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck7, gameObject, "ClickDeck7");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck8, gameObject, "ClickDeck8");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck9, gameObject, "ClickDeck9");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck10, gameObject, "ClickDeck10");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck11, gameObject, "ClickDeck11");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck12, gameObject, "ClickDeck12");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck13, gameObject, "ClickDeck13");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck14, gameObject, "ClickDeck14");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck15, gameObject, "ClickDeck15");
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.Deck16, gameObject, "ClickDeck16");

      // Starts each session on the first deck, index 20, which maps to toggle 0.
      m_LastShowDeck = 20;

      // 캐릭터 정렬하기
      NGUI_IDManager.SetButtonEvent((int)UI_INNSlot.SortMultipleBtn, gameObject, "ClickSortMultiple");

       // Battle-rating label looked up once here and exposed publicly.
       m_BattleRatingLabel = NGUI_IDManager.FindInID<UILabel>((int)UI_INNSlot._BattleRatingLabel);
   }

    /// <summary>
    /// Each click flips deck mode. Turning it on reloads the last deck. Turning it off sends any
    /// pending selection change to the server.
    /// </summary>
    void ClickDeckSettingMode()
    {
       
        // A single flag toggled per click, so two clicks return to the starting mode.
        m_isShowDeckMode = !m_isShowDeckMode;
        if (m_isShowDeckMode == true)
        {
            ShowDeckRoot();
        }
        else
        {
            ShowNormalRoot();
            // Leaving deck mode is one of the points where the flagged change is pushed to the
            // server, along with CloseWindow.
            isChangeCharExistChange();
        }
    }

    public bool isShowDeck = false;
    /// <summary>
    /// Only clears isShowDeck, which stops UnFocusAllSlot from touching m_SlotList2.
    /// </summary>
    void ShowNormalRoot()
    {
        isShowDeck = false;
    }

    /// <summary>
    /// Enters deck display. It reloads the deck stored in m_LastShowDeck and checks its toggle.
    /// </summary>
    void ShowDeckRoot()
    {
        isShowDeck = true;

        // 덱 개체창 켰을 때 리셋하기.

        m_isChangeData = true;
        // The character manager's current deck index must be set before LoadDeckSetting, which is
        // called with that same field.
        Main.m_CharacterManager.m_CurSelectedDeckIndex = m_LastShowDeck;

        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);

        // Maps the deck index back to its toggle. For example, deck index 24 selects
        // m_DeckBtnToggle[4], the fifth deck.
        m_DeckBtnToggle[m_LastShowDeck - 20].value = true;
    }


    void ClickShowRecomDeck()
    {
        Main.m_DeckNoticeWindow.OpenWindow();
   }
   void ClickDeckRecom()
   {
        Main.m_DeckMessageWindow.OpenWindow();
   }
    void ClickStoreHouse()
    {
        Main.m_StoreHouseWindow.OpenWindow();
    }

    /// <summary>
    /// The sixteen ClickDeck handlers differ only in the deck index they set: ClickDeckN uses 19 +
    /// N, so ClickDeck1 uses 20 and ClickDeck16 uses 35.
    /// </summary>
    void ClickDeck1()
    {
        m_isChangeData = true;
        // Started before the index changes below. A coroutine runs up to its first yield inside
        // StartCoroutine, so if the server layer is idle, the request is built from the previous
        // deck's selection and index. If the layer is busy, the request reads the values later,
        // after this method has switched decks.
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 20;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        // Loads the chosen deck into the character manager. UpdateCharSlot then redraws the four
        // slots from it and recalculates the battle rating.
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck2()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 21;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck3()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 22;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck4()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 23;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck5()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 24;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck6()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 25;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck7()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 26;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck8()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 27;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck9()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 28;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck10()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 29;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck11()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 30;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck12()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 31;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck13()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 32;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck14()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 33;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck15()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 34;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }
    void ClickDeck16()
    {
        m_isChangeData = true;
        StartCoroutine(REQ_ChangeSelectedChar());

        Main.m_CharacterManager.m_CurSelectedDeckIndex = 35;
        m_LastShowDeck = Main.m_CharacterManager.m_CurSelectedDeckIndex;
        Main.m_CharacterManager.LoadDeckSetting(Main.m_CharacterManager.m_CurSelectedDeckIndex);
        UpdateCharSlot();
    }

    /// <summary>
    /// Called by OpenWindow and has no body, so it changes nothing.
    /// </summary>
    public void FocusCurDeckToggle()
    {
    }

    // InnRoom Slot 추가
    void ClickAddInvenSlot()
    {
        // Upper limit on purchased inn slots. At 200 or more, only message 138 is shown and
        // nothing else happens.
        if (Main.m_UserData.m_AddInnSlot >= 200)
        {
            string errStr = string.Format(ErrorList.GetErrorText((int)138));
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, errStr);
            return;
        }

        // The extension costs 500 jewels. isEnoughValue(500) is checked before any prompt is
        // shown.
        if (Main.m_UserData.m_JewelController.isEnoughValue(500) == false)
        {
            string errStr = string.Format(ErrorList.GetErrorText((int)126), 500);
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, errStr);
            return;
        }

        // This method sends no request. It only queues a message of type ExpandINN with the 500
        // cost formatted into text 127.
        string str = string.Format(ErrorList.GetErrorText((int)127), 500);
        Main.m_MessageBoxManager.Add_Message(GameMessageType.ExpandINN, str);
    }

    void ClickSellHero()
    {
        Main.m_SellCharWindow.OpenWindow();
    }

    /// <summary>
    /// Sets descending order (larger first) for whichever sort is active, then rebuilds the list.
    /// </summary>
    void ClickSortUp()
    {
        m_UpSort = true;
        m_ClickSortBtn = true;
        UpdateCharList();
    }

    /// <summary>
    /// Sets ascending order (smaller first) for whichever sort is active, then rebuilds the list.
    /// </summary>
    void ClickSortDown()
    {
        m_UpSort = false;
        m_ClickSortBtn = true;
        UpdateCharList();
    }

    /// <summary>
    /// Sort and filter clicks all follow the same pattern: store the new criterion, set
    /// m_ClickSortBtn, rebuild with UpdateCharList. Class, element and sort settings combine,
    /// because each is kept in its own field.
    /// </summary>
    void ClickSortLevel()
    {
        m_CurSortType = INNWindowManagerSortingType.Level;
        m_ClickSortBtn = true;
        UpdateCharList();
    }

    void ClickSortGrade()
    {
        m_CurSortType = INNWindowManagerSortingType.Grade;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortMultiple()
    {
        m_CurSortType = INNWindowManagerSortingType.Multiple;
        m_ClickSortBtn = true;
        UpdateCharList();
    }

    void ClickSortAll()
    {
        m_CurFilterType = INNWindowManagerFilterType.All;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortKnight()
    {
        m_CurFilterType = INNWindowManagerFilterType.Knight;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortArcher()
    {
        m_CurFilterType = INNWindowManagerFilterType.Archer;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortMagician()
    {
        m_CurFilterType = INNWindowManagerFilterType.Magician;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortHealer()
    {
        m_CurFilterType = INNWindowManagerFilterType.Healer;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortElementAll()
    {
        m_CurElimentFilterType = INNWindowManagerElementFilterType.All;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortElementWater()
    {
        m_CurElimentFilterType = INNWindowManagerElementFilterType.Water;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortElementFire()
    {
        m_CurElimentFilterType = INNWindowManagerElementFilterType.Fire;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortElementWind()
    {
        m_CurElimentFilterType = INNWindowManagerElementFilterType.Wind;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortElementLight()
    {
        m_CurElimentFilterType = INNWindowManagerElementFilterType.Light;
        m_ClickSortBtn = true;
        UpdateCharList();
    }
    void ClickSortElementDark()
    {
        m_CurElimentFilterType = INNWindowManagerElementFilterType.Dark;
        m_ClickSortBtn = true;
        UpdateCharList();
    }

    /// <summary>
    /// Sends the selection to the server only when something changed. The flag is cleared before
    /// the coroutine starts, so repeated calls do not send twice.
    /// </summary>
    public void isChangeCharExistChange()
    {
        if (m_isChangeData == true)
        {
            m_isChangeData = false;
            StartCoroutine(REQ_ChangeSelectedChar());
        }
    }

    /// <summary>
    /// Redraws the detail card from the character stored by the overload below.
    /// </summary>
    public void UpdateCharInfo()
    {
        m_CharCardInfoSlot.SetData(m_pCharInfoCharInvenData);
    }
    /// <summary>
    /// Remembers the character so that the parameterless overload can redraw the same card later.
    /// </summary>
    public void UpdateCharInfo(CharInvenData _pCharInvenData)
    {
        m_pCharInfoCharInvenData = _pCharInvenData;
        m_CharCardInfoSlot.SetData(_pCharInvenData);
    }

    /// <summary>
    /// Handles a click on one of the four selected slots. A waiting character, if there is one, is
    /// placed into the clicked slot and the change is flagged for the server. The clicked slot's
    /// own character then becomes the waiting one, and the list and focus are refreshed.
    /// </summary>
    public void ClickChangeCharBtn(LobbyCharSlot _Slot)
    {
        // 이전에 등록되어있는게 있다면
        if (m_CurSelectedCharUniqueIndex != -1)
        {
            // Clicking the slot that already holds the waiting character resets the waiting index
            // to -1 and hides that slot's change button.
            if (_Slot.m_pCharInvenData != null && m_CurSelectedCharUniqueIndex == _Slot.m_pCharInvenData.m_UniqueIndex)
            {
                m_CurSelectedCharUniqueIndex = -1;
                _Slot.m_ChangeBtn.gameObject.SetActive(false);
            }

            // 셀렉션 캐릭터 설정해주기
            CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(m_CurSelectedCharUniqueIndex);
            // Writes into slot m_CharSlotIndex, 0 to 3, of the current selection. This local
            // change is what m_isChangeData later sends to the server.
            Main.m_CharacterManager.SetCharacterEx(_Slot.m_CharSlotIndex, _pCharInvenData, true);
            UpdateCharSlot();
            m_isChangeData = true;
        }

        // 새로 만들어진다.
        if (_Slot.m_pCharInvenData != null)
        {
            // The clicked slot's character becomes the waiting one, which also relabels all four
            // change buttons. An empty slot leaves the index as the branch above set it.
            SetCurSelectedCharUniqueIndex(_Slot.m_pCharInvenData.m_UniqueIndex);
        }
        
        UpdateCharList();

        // Clears focus everywhere first, so that only the clicked slot is left focused.
        UnFocusAllSlot();
        _Slot.m_FocusObj.SetActive(true);
    }

   /// <summary>
   /// Stores the waiting character and relabels the change button on all four selected slots. The
   /// label text and colour depend on whether that character is already selected and whether the
   /// slot holds it.
   /// </summary>
   public void SetCurSelectedCharUniqueIndex(int _CardUniqueIndex)	// 캐릭터 인벤 인덱스가 넘어옴
   {

       m_CurSelectedCharUniqueIndex = _CardUniqueIndex;

       for (int i = 0; i < m_CurCharSlot.Length; ++i)
       {
           m_CurCharSlot[i].m_ChangeBtn.gameObject.SetActive(true);
           // This default colour is replaced by one of the branches below.
           m_CurCharSlot[i].m_ChangeBtnLabel.effectColor = new Color32(187,77,18,80);//#BB4D12FF
         
           // The same check is repeated for every slot, because it depends only on the character,
           // not on the slot.
           if (Main.m_CharacterManager.isExistSelectedChar(_CardUniqueIndex) == true)
           {
          
               m_CurCharSlot[i].m_ChangeBtnLabel.text = ErrorList.GetErrorText((int)20408);//"인벤 포함하기!";
               m_CurCharSlot[i].m_ChangeBtnLabel.effectColor = new Color32(0,174,239,80);//#00AEEFFF
            
           }
           else
           {   
               m_CurCharSlot[i].m_ChangeBtnLabel.text = ErrorList.GetErrorText((int)20409);//인벤에서 빼기";
               m_CurCharSlot[i].m_ChangeBtnLabel.effectColor = new Color32(168,100,168,80);//#A864A8FF
           }

           // This test runs after the branch above, so on the slot that holds the waiting
           // character, text 20410 and its colour replace whichever label was just set.
           if (m_CurCharSlot[i].m_pCharInvenData != null && m_CurCharSlot[i].m_pCharInvenData.m_UniqueIndex == _CardUniqueIndex)
           {//#F06EAAFF
               m_CurCharSlot[i].m_ChangeBtnLabel.text = ErrorList.GetErrorText((int)20410);//"전투 제외하기";
               m_CurCharSlot[i].m_ChangeBtnLabel.effectColor = new Color32(240, 110, 170, 80);
               m_CurCharSlot[i].m_ChangeBtn.gameObject.SetActive(true);
           }
       }
   }
	
   /// <summary>
   /// Hides the focus marker on every grid cell, every pooled slot in use, the four selected slots
   /// and, in deck mode, every used slot of the second pool.
   /// </summary>
   public void UnFocusAllSlot()
    {
        // Assumes m_Grid.m_cellList is not null. ClearList checks it, but this loop does not.
        for (int i = 0; i < m_Grid.m_cellList.Length; ++i)
        {
            // A cell without an InnCharListSlot child is skipped.
            InnCharListSlot _pCharSlot = m_Grid.m_cellList[i].GetComponentInChildren<InnCharListSlot>();
            if (_pCharSlot != null)
            {
               _pCharSlot.m_FocusObj.SetActive(false); 
            }
        }

        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse)
            {
                m_SlotList[i].m_FocusObj.SetActive(false);
            }
        }

        for (int i = 0; i < 4;++i )
        {
            m_CurCharSlot[i].m_FocusObj.SetActive(false);
        }

     if (isShowDeck == true)
     {

    	for (int i = 0; i < m_SlotList2.Count; ++i)
            {
                if (m_SlotList2[i].m_isUse)
                {
                    m_SlotList2[i].m_FocusObj.SetActive(false);
                }
            }
     }

    }

    // 현재 셀렉팅된 캐릭터 
   public void UpdateCharSlot()
   {
      // Fixed at four, matching the length of m_CurCharSlot and the ids bound in InitGUI.
      for (int i = 0; i < 4; ++i)
      {
          m_CurCharSlot[i].SetData( Main.m_CharacterManager.GetCharacter(i));
      }

       // 현재 장착중인 전투력 계산하
       Main.m_CharacterManager.UpdateMyBattleRating();
   }

   // 인벤 오픈
   public void OpenWindow()
   {
       // Shows the window with no character waiting on the change buttons. It refreshes the slots
       // and the deck, then rebuilds the list.
       m_ClickSortBtn = true;

       // The change buttons stay hidden until SetCurSelectedCharUniqueIndex shows them again.
       for (int i = 0; i < m_CurCharSlot.Length; ++i)
       {
           m_CurCharSlot[i].m_ChangeBtn.gameObject.SetActive(false);
       }

       UpdateCharSlot();
       FocusCurDeckToggle();
      
       m_MainPanel.BringIn();
       m_isVisible = true;

       Main.m_OptionWindow.ShowTutorialTalk(TutorialType.INN, false);

        // 기던 모드 바꿔주기.
       m_isShowDeckMode = false;
       ShowDeckRoot();
        // Rebuilding the list last means it reflects the deck and selection loaded just above.
        UpdateCharList();
   }
  
   // 인벤 닫기.
   public void CloseWindow()
   {
        // The value from GetAutoToggleString is written to the file named "AutoToggle" on every
        // close.
        Main.m_FileIO.writeStringToFile(Main.m_OptionWindow.GetAutoToggleString(), "AutoToggle");

      // 인벤토리에 변경된 정보를 업데이트 RES_ChangeSelectedChar
      isChangeCharExistChange();

      Main.m_LobbyWindowManager.UpdateCharStateWindow();

      m_MainPanel.Dismiss();
      m_isVisible = false;
   }

    #region INN 서버 통신
    /// <summary>
    /// Sends the current selection, deck string, deck index and battle rating under
    /// select=changeselectedchar. Each value is read when the dictionary is built, which happens
    /// after any wait for the server layer.
    /// </summary>
    IEnumerator REQ_ChangeSelectedChar()
    {
        while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();

        // php에서 어떤 종류인지 판단할 
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "changeselectedchar");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The dictionary keys are the field names the server reads. Dictionary.Add throws if a key
        // is added twice.
        dic.Add("ChangeSelectedCharString", Main.m_CharacterManager.GetCurSelectedCharString());
      dic.Add("Deck", Main.m_CharacterManager.GetCurDeckString());
        dic.Add("CurSelectedDeckIndex", Main.m_CharacterManager.m_CurSelectedDeckIndex.ToString());

       dic.Add("CurBattleRating", Main.m_UserData.m_UserInfo.m_BattleRating.ToString());

        
        // The whole dictionary is encrypted into a single "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));
    
        // The request is stored on the shared server layer, which SentPacket, ReceivePacket and
        // ParseDownloadData then use in that order.
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }
    /// <summary>
    /// Takes the result code and reply text for changeselectedchar and returns the code unchanged.
    /// Code "0" queues a message with empty text, and "2" does nothing.
    /// </summary>
    public string RES_ChangeSelectedChar(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":

            break;
            case "1":
                // 결과문 다 파싱 
                string[] allData = _text.Split('&');
                string[][] slotData = new string[allData.Length][];
                
                // 캐릭터의 수만큼 데이터를 넣어 준다.
                for (int i = 0; i < allData.Length; ++i)
                {
                    slotData[i] = allData[i].Split ('`');
                }

                // 슬롯 데이터
                for (int i = 0; i < slotData.Length - 1;++i )
                {

                    string _SellSlot = slotData[i][1];
                }
                break;
        }
        return _Result;
    }

    /// <summary>
    /// Hides every used slot in m_SlotList2 and marks it free. Unused slots are left as they are.
    /// </summary>
    void ClearList2()
    {
        for (int i = 0; i < m_SlotList2.Count; ++i)
        {
            if (m_SlotList2[i].m_isUse)
            {
                m_SlotList2[i].m_isUse = false;
                m_SlotList2[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns a slot from the pool. It reuses the first one whose m_isUse is false; otherwise it
    /// clones the prefab under the grid and adds the clone to m_SlotList.
    /// </summary>
    InnCharListSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                // A reused slot is marked as in use and activated before being returned, so the
                // caller gets a visible slot.
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        // NGUITools.AddChild clones the prefab as a child of the grid object.
        GameObject _go =NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel pPanel = _go.GetComponent<UIPanel>();
        // Removes a UIPanel component from the clone if the prefab carries one.
        if (pPanel)
            Destroy(pPanel);

        InnCharListSlot _pInnCharListSlot = _go.GetComponent<InnCharListSlot>();
        // If the prefab has no InnCharListSlot, this returns null, and the new clone is neither
        // pooled nor destroyed.
        if (_pInnCharListSlot != null)
        {
            _pInnCharListSlot.m_isUse = true;
            _pInnCharListSlot.gameObject.SetActive(true);

            // 상점에서 모자라서 Scale 키워준다.
            _pInnCharListSlot.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0);
            _pInnCharListSlot.SetOpenType(InnCharListSlotOpenType.Inven);
            m_SlotList.Add(_pInnCharListSlot);
        }

        return _pInnCharListSlot;
    }

    // 캐릭터 정보 레벨 정렬함수
    public int ListLevelSort(CharInvenData p1, CharInvenData p2)
    {// 오름차순 정렬
        if (m_UpSort == true)
        {
            if (p1.m_CurExp + p1.m_CurGrade < p2.m_CurExp + p2.m_CurGrade) return 1;
            else if (p1.m_CurExp + p1.m_CurGrade > p2.m_CurExp + p2.m_CurGrade) return -1;
        }
        else
        {
            if (p1.m_CurExp + p1.m_CurGrade < p2.m_CurExp + p2.m_CurGrade) return -1;
            else if (p1.m_CurExp + p1.m_CurGrade > p2.m_CurExp + p2.m_CurGrade) return 1;
        }

        // Equal sums return 0. List.Sort is not stable, so characters with equal sums may end up
        // in any order.
        return 0;
    }

    // 캐릭터 정보 등급 정렬함수 
    public int ListGradeSort(CharInvenData p1, CharInvenData p2)
    {
        // The two partial scores are summed, and only the sign of the total matters to List.Sort.
        int retValue = 0;
        if (m_UpSort == true)
        {
            if (p1.m_CurExp < p2.m_CurExp) retValue++;
            else if (p1.m_CurExp > p2.m_CurExp) retValue += -1;
        }
        else
        {
            if (p1.m_CurExp < p2.m_CurExp) retValue++;
            else if (p1.m_CurExp > p2.m_CurExp) retValue += -1;
        }

        if (m_UpSort == true)
        {
            if (p1.m_CurGrade < p2.m_CurGrade) retValue += 100;

            else if (p1.m_CurGrade > p2.m_CurGrade) retValue += -100;
        }
        else
        {
            if (p1.m_CurGrade < p2.m_CurGrade) retValue += -100;
            else if (p1.m_CurGrade > p2.m_CurGrade) retValue += 100;
        }

        return retValue;
    }

    /// <summary>
    /// Comparer on m_SkillMultiple. The ±100 step decides the sign: with m_UpSort true, p1 smaller
    /// gives 1 + 100 = 101, so larger values come first; with it false, 1 - 100 = -99, so smaller
    /// values come first.
    /// </summary>
    public int ListMultipleSort(CharInvenData p1, CharInvenData p2)
    {
        int result = 0;
        if (m_UpSort == true)
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple) result += 1;
            else if (p1.m_SkillMultiple > p2.m_SkillMultiple) result += -1;
        }
        else
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple) result += 1;
            else if (p1.m_SkillMultiple > p2.m_SkillMultiple) result += -1;
        }
            
        if (m_UpSort == true)
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple) result += 100;
            else if (p1.m_SkillMultiple > p2.m_SkillMultiple) result += -100;
        }
        else
        {
            if (p1.m_SkillMultiple < p2.m_SkillMultiple) result += -100;
            else if (p1.m_SkillMultiple > p2.m_SkillMultiple) result += 100;
        }

        return result;
    }
    void Clear()
    {
    }

    /// <summary>
    /// Empties the grid's item data and deactivates every existing cell object, leaving the pooled
    /// cells in place for reuse.
    /// </summary>
    void ClearList()
    {
        m_Grid.ClearItem(false);
        // m_cellList may be null before the grid has built any cells.
        if (m_Grid.m_cellList != null)
        {
            for (int i = 0; i < m_Grid.m_cellList.Length; ++i)
            {
                if (m_Grid.m_cellList[i].gameObject != null)
                    m_Grid.m_cellList[i].gameObject.SetActive(false);
            }
        }
    }
    // 캐릭터 정보 리스트 업데이트
   public void UpdateCharList()
   {
       // Refreshes the lobby's character count label before the list is built.
       Main.m_LobbyWindowManager.UpdateHeroCntLabel();
       // 정렬 시키기
       List<CharInvenData> _ListData = new List<CharInvenData>();

	   for (int i = 0; i < Main.m_CharacterManager.m_CharInven.Count; ++i)
	   {
           CharInvenData pCharData = Main.m_CharacterManager.m_CharInven[i];
		   // 확인 종류가 All이 아니라면
           switch (m_CurFilterType)
           {
               case INNWindowManagerFilterType.All:
                   break;
               case INNWindowManagerFilterType.Knight:
                   {
                       // The class filters compare pCHT.m_ArmyType with fixed codes: Knight 0,
                       // Archer 1, Magician 2, Healer 3. With the All filter, nothing is skipped.
                       if (pCharData.pCHT.m_ArmyType != 0)
                           continue;
                   }
                   break;
               case INNWindowManagerFilterType.Archer:
                   {
                       if (pCharData.pCHT.m_ArmyType != 1)
                           continue;
                   }
                   break;
               case INNWindowManagerFilterType.Magician:
                   {
                       if (pCharData.pCHT.m_ArmyType != 2)
                           continue;
                   }
                   break;
               case INNWindowManagerFilterType.Healer:
                   {
                       if (pCharData.pCHT.m_ArmyType != 3)
                           continue;
                   }
                   break;
           }

            switch (m_CurElimentFilterType)
            {
                case INNWindowManagerElementFilterType.All:
                    break;
                case INNWindowManagerElementFilterType.Water:
                    {
                        // The element filters compare pCHT.m_Elements with fixed codes: Water 0,
                        // Fire 1, Wind 2, Light 3, Dark 4.
                        if (pCharData.pCHT.m_Elements != 0)
                            continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Fire:
                    {
                        if (pCharData.pCHT.m_Elements != 1)
                            continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Wind:
                    {
                        if (pCharData.pCHT.m_Elements != 2)
                            continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Light:
                    {
                        if (pCharData.pCHT.m_Elements != 3)
                            continue;
                    }
                    break;
                case INNWindowManagerElementFilterType.Dark:
                    {
                        if (pCharData.pCHT.m_Elements != 4)
                            continue;
                    }
                    break;
            }

            // Characters with m_isLock 2 never appear here. RES_setcharstore rebuilds this list
            // when a character changes to that value.
            if ((int)pCharData.m_isLock == 2)
            {
                continue;
            }

			_ListData.Add(pCharData);
	   }     

       // If the sort type has no case here, the list keeps its inventory order.
       switch(m_CurSortType)// 
       {
           case INNWindowManagerSortingType.Level:
                _ListData.Sort(ListLevelSort);
               break;
           case INNWindowManagerSortingType.Grade:
               _ListData.Sort(ListGradeSort);
               break;
           case INNWindowManagerSortingType.Multiple:
               _ListData.Sort(ListMultipleSort);
               break;
       }

       // The grid is cleared only after filtering and sorting, just before it is refilled.
       ClearList();

	   for (int i = 0; i < _ListData.Count; ++i)
	   {
           CharInvenData pCharData = _ListData[i];

           ItemCellData _Item = new ItemCellData();
           // Each item takes the grid's current MaxCellData as its index, which makes items follow
           // the sorted order as they are added.
           _Item.m_Index = m_Grid.MaxCellData;
           _Item.m_pCharInvenData = pCharData;
         
           _Item.m_InnCharListSlotOpenType = InnCharListSlotOpenType.Inven;
           m_Grid.AddItem(_Item, false);

           // On the first call that adds at least one character, that first sorted character is
           // loaded into the detail card. If the first call has an empty list, the flag stays set
           // for the next call.
           if (isFirstOpen)
           {
               isFirstOpen = false;
               if (i == 0)
               {
                   UpdateCharInfo(pCharData);
               }
           }
	   }
       // Refreshes all grid cells once after every item has been added, instead of once per
       // AddItem.
       m_Grid.UpdateAllCellData();

       if (m_FirstScroll)
       {
           m_FirstScroll = false;
           // Arms the one-time reset in Update to fire about 0.1 s after the first list build.
           m_UpdateInvenLefeTime = 0.1f;
       }
   }

   /// <summary>
   /// Counts down m_UpdateInvenLefeTime. When it drops below zero, it resets the timer to the 1e9
   /// sentinel and resets the scroll view once.
   /// </summary>
   void Update()
   {
       // 최초 1회만 
       
       m_UpdateInvenLefeTime -= Time.deltaTime;

       if (m_UpdateInvenLefeTime < 0)
       {
           // Resetting to the sentinel first makes this block run once per arming.
           m_UpdateInvenLefeTime = 1000000000;

            // Sets the alpha to 0.999 and then back to 1, so the panel sees an alpha change but
            // ends fully opaque.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1;

            // The scrollbar value moves to 0.01 and then to 0, so it changes even if it was
            // already 0.
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.01f;

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0;

            // Updates the scrollbars immediately, and then sets the value to 0 once more in case
            // that update moved it.
            m_UIScrollView.UpdateScrollbars(true);

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0;
       }

   }

  

   #endregion

   // 인벤토리 확장
   public IEnumerator REQ_ExpandInn()
   {
       while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "expandinn");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);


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
   /// On "1", applies the jewel balance and purchased slot count sent by the server, refreshes the
   /// count label and shows text 253. Any other code shows a message containing the code.
   /// </summary>
   public string RES_ExpandInn(string _Result, string _text)
   {
      switch (_Result)
      {
          case "1":
              string[] allData = _text.Split('&');
              string[][] charTData = new string[allData.Length][];
              for (int i = 0; i < allData.Length; ++i)
              {
                  charTData[i] = allData[i].Split('`');
              }

              // The loop stops at Length - 1, so the piece after the last '&' is skipped. For
              // example, "u`450`10&" splits into "u`450`10" and "", and only the first is applied.
              for (int i = 0; i < charTData.Length - 1; ++i)
              {
                  string name = charTData[i][0];
                  // Uses long.Parse, which throws on empty or non-numeric text. Field 1 is the
                  // jewel balance, field 2 the slot count.
                  long jewel = long.Parse(charTData[i][1]);
                  int AddInnSlot = int.Parse(charTData[i][2]);

                  // Values from the server replace the local totals instead of being added to
                  // them.
                  Main.m_UserData.m_JewelController.SetValue(jewel);
                  Main.m_UserData.m_AddInnSlot = AddInnSlot;
              }

              string _DrawCostStr = string.Format(ErrorList.GetErrorText((int)253));
              Main.m_LobbyWindowManager.UpdateHeroCntLabel();
              Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, _DrawCostStr);

              break;
          default:
              Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_ExpandInn " + _Result);
            break;
      }
      return _Result;
   }


   // 캐릭터 잠금 
   public IEnumerator REQ_setcharlock(int _isLock, int _UniqueIndex)
   {
       while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "setcharlock");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
     
       dic.Add("isLock", _isLock.ToString());
       dic.Add("UniqueIndex", _UniqueIndex.ToString());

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
   /// For each record, the fields are name, unique index and lock value. The lock value goes on the
   /// matching character if it is found, and the detail card is redrawn for each record.
   /// </summary>
   public string RES_setcharlock(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] charTData = new string[allData.Length][];
               for (int i = 0; i < allData.Length; ++i)
               {
                   charTData[i] = allData[i].Split('`');
               }

               for (int i = 0; i < charTData.Length - 1; ++i)
               {
                   string name = charTData[i][0];
                   // int.Parse throws on empty or non-numeric fields.
                   int _UniqueIndex = int.Parse(charTData[i][1]);
                   int _isLock = int.Parse(charTData[i][2]);

                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_UniqueIndex);
                   // A character that is not found is skipped, but the detail card is still
                   // updated.
                   if (_pCharInvenData != null)
                   {
                       _pCharInvenData.m_isLock = _isLock;
                   }

                   // 현재 정보보기에 있다면 처리
                   m_CharCardInfoSlot.UpdateWindow();
               }
               break;
       }
       return _Result;
   }


   /// <summary>
   /// Sends a skill level-up for the character currently shown on the detail card, with the slot's
   /// level-up value and price. m_CharCardInfoSlot.m_pCharInvenData must not be null at this point.
   /// </summary>
   public IEnumerator REQ_skilllevelup(SkillLevelUpSlot _pSkillLevelUpSlot)
   {
       while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "skilllevelup");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

       dic.Add("LevelUpValue", _pSkillLevelUpSlot.m_LevelUpValue.ToString());
       dic.Add("NeedPrice", _pSkillLevelUpSlot.m_LevelUpPrice.ToString());
       dic.Add("TargetCharUniqueIndex", m_CharCardInfoSlot.m_pCharInvenData.m_UniqueIndex.ToString());
       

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
   /// For each record, reads the inventory index, the new skill level and the gold total. Gold is
   /// set first, and the skill level is then applied to the character if it is found.
   /// </summary>
   public string RES_skilllevelup(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] charTData = new string[allData.Length][];
               for (int i = 0; i < allData.Length; ++i)
               {
                   charTData[i] = allData[i].Split('`');
               }

               for (int i = 0; i < charTData.Length - 1; ++i)
               {
                   string name = charTData[i][0];
                   int _InvenIndex = int.Parse(charTData[i][1]);
                   int _SkillLevel = int.Parse(charTData[i][2]);
                   long gold = long.Parse(charTData[i][3]);

                   // The server's gold total replaces the local value.
                   Main.m_UserData.m_GoldController.SetValue(gold);

                   // 필요한 정보 얻고 갱신
                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_InvenIndex);
                   if (_pCharInvenData != null)
                   {
                       _pCharInvenData.m_SkillLevel = _SkillLevel;
                   }

                   m_CharCardInfoSlot.UpdateWindow();
               }
               break;
       }
       return _Result;
   }

   // 캐릭터 숨김 
   public IEnumerator REQ_setcharstore(int _isLock, int _UniqueIndex)
   {
       while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "setcharstore");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
     
       dic.Add("isLock", _isLock.ToString());
       dic.Add("UniqueIndex", _UniqueIndex.ToString());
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
   /// Applies the returned state to the character, then refreshes whichever list the new value
   /// affects, and redraws the detail card.
   /// </summary>
   public string RES_setcharstore(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] charTData = new string[allData.Length][];
               for (int i = 0; i < allData.Length; ++i)
               {
                   charTData[i] = allData[i].Split('`');
               }
               for (int i = 0; i < charTData.Length - 1; ++i)
               {
                   string name = charTData[i][0];
                   int _UniqueIndex = int.Parse(charTData[i][1]);
                   int _isLock = int.Parse(charTData[i][2]);

                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_UniqueIndex);
                   if (_pCharInvenData != null)
                   {
                       _pCharInvenData.m_isLock = _isLock;
                   }


                   // Value 2 is the state that UpdateCharList leaves out, so the inn list is
                   // rebuilt through the global manager to drop the character.
                   if (_isLock == 2)
                   {
                       Main.m_INNWindowManager.UpdateCharList();
                       Main.m_INNWindowManager.m_ClickSortBtn = true;
                   }
                   // Value 1 causes the storehouse window's list to be rebuilt instead.
                   if (_isLock == 1)
                   {
                       Main.m_StoreHouseWindow.UpdateCharList();
                       Main.m_StoreHouseWindow.m_ClickSortBtn = true;
                   }

                   // 현재 정보보기에 있다면 처리
                   m_CharCardInfoSlot.UpdateWindow();

               }
               break;
       }
       return _Result;
   }


   /// <summary>
   /// The passive requests return at once, without sending, when the server layer is busy, unlike
   /// the other REQ_ methods, which wait. A click during another request therefore does nothing.
   /// </summary>
   public IEnumerator REQ_passiveopen(CharInvenData _pInvenData)
   {
       if (Main.m_PHPServerLayer.isSending()) yield break;

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "passiveopen");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

       // Sends class, base grade and unique index of the character under select=passiveopen.
       dic.Add("ArmyType", _pInvenData.pCHT.m_ArmyType.ToString());
       dic.Add("DefaultGrade", _pInvenData.pCHT.m_DefaultGrade.ToString());
       dic.Add("UniqueIndex", _pInvenData.m_UniqueIndex.ToString());
      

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
   /// For each record, reads the inventory index, the new passive index and the jewel total. Jewels
   /// and the character's passive are set, then the detail card and card window are redrawn.
   /// </summary>
   public string RES_passiveopen(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] slotData = new string[allData.Length][];

               // 캐릭터의 수만큼 데이터를 넣어 준다.
               for (int i = 0; i < allData.Length; ++i)
               {
                   slotData[i] = allData[i].Split('`');
               }

               // 슬롯 데이터
               for (int i = 0; i < slotData.Length - 1; ++i)
               {
                   string name = slotData[i][0];
                   int _InvenIndex = int.Parse(slotData[i][1]);
                   int _PassiveIndex = int.Parse(slotData[i][2]);
                   // The jewel total is parsed as int here, while RES_ExpandInn and
                   // RES_passiverubyreset parse theirs as long.
                   int _Jewel = int.Parse(slotData[i][3]);

                   Main.m_UserData.m_JewelController.SetValue(_Jewel);

                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_InvenIndex);
                    if (_pCharInvenData != null)
                    {
                        _pCharInvenData.m_PassiveIndex = _PassiveIndex;
                    }
                    m_CharCardInfoSlot.UpdateWindow();
                    Main.m_CharCardWindow.UpdateWindow();
               }
               break;
       }
       return _Result;
   }

   /// <summary>
   /// Requests a passive reset paid with character pieces, sending the card index and piece count
   /// along with the character's class, base grade and unique index.
   /// </summary>
   public IEnumerator REQ_passivereset(CharInvenData _pInvenData, int _iCharCardIndex, int _iNeedPieceCnt)
   {
       if (Main.m_PHPServerLayer.isSending()) yield break;

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "passivereset");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

       dic.Add("ArmyType", _pInvenData.pCHT.m_ArmyType.ToString());
       dic.Add("DefaultGrade", _pInvenData.pCHT.m_DefaultGrade.ToString());
       dic.Add("UniqueIndex", _pInvenData.m_UniqueIndex.ToString());
       dic.Add("iCharCardIndex", _iCharCardIndex.ToString());
       dic.Add("iNeedPieceCnt", _iNeedPieceCnt.ToString());
      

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
   /// For each record, subtracts the returned piece count from the card table's m_CharCardCnt and
   /// sets the character's passive to -1.
   /// </summary>
   public string RES_passivereset(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] slotData = new string[allData.Length][];

               // 캐릭터의 수만큼 데이터를 넣어 준다.
               for (int i = 0; i < allData.Length; ++i)
               {
                   slotData[i] = allData[i].Split('`');
               }

               // 슬롯 데이터
               for (int i = 0; i < slotData.Length - 1; ++i)
               {
                   string name = slotData[i][0];
                   int _InvenIndex = int.Parse(slotData[i][1]);
                   int _CharCardIndex = int.Parse(slotData[i][2]);
                   int _NeedPieceCnt = int.Parse(slotData[i][3]);

                   CharTable _pCHT = Main.m_GameTableManager.Find_CHT_Table(_CharCardIndex);
                   if (_pCHT != null)
                   {
                       // A subtraction, not an assignment. For example, 12 owned pieces with 5
                       // returned leaves 7.
                       _pCHT.m_CharCardCnt -= _NeedPieceCnt;
                   }


                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_InvenIndex);
                    if (_pCharInvenData != null)
                    {
                        // -1 is the value these handlers store for a character with no passive.
                        _pCharInvenData.m_PassiveIndex = -1;
                    }
                    m_CharCardInfoSlot.UpdateWindow();
                    Main.m_CharCardWindow.UpdateWindow();
               }
               break;
       }
       return _Result;
   }



   /// <summary>
   /// Same fields as REQ_passivereset, but sent under select=passiverubyreset. Its reply carries a
   /// jewel total instead of a piece count.
   /// </summary>
   public IEnumerator REQ_passiverubyreset(CharInvenData _pInvenData, int _iCharCardIndex, int _iNeedPieceCnt)
   {
       if (Main.m_PHPServerLayer.isSending()) yield break;

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "passiverubyreset");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

       dic.Add("ArmyType", _pInvenData.pCHT.m_ArmyType.ToString());
       dic.Add("DefaultGrade", _pInvenData.pCHT.m_DefaultGrade.ToString());
       dic.Add("UniqueIndex", _pInvenData.m_UniqueIndex.ToString());
       dic.Add("iCharCardIndex", _iCharCardIndex.ToString());
       dic.Add("iNeedPieceCnt", _iNeedPieceCnt.ToString());
     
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
   /// For each record, replaces the jewel total with the server's value and sets the character's
   /// passive to -1. Card piece counts are not changed.
   /// </summary>
   public string RES_passiverubyreset(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] slotData = new string[allData.Length][];

               // 캐릭터의 수만큼 데이터를 넣어 준다.
               for (int i = 0; i < allData.Length; ++i)
               {
                   slotData[i] = allData[i].Split('`');
               }

               // 슬롯 데이터
               for (int i = 0; i < slotData.Length - 1; ++i)
               {
                   string name = slotData[i][0];
                   int _InvenIndex = int.Parse(slotData[i][1]);
                   int _CharCardIndex = int.Parse(slotData[i][2]);
                   long _Jewel = long.Parse(slotData[i][3]);

                   Main.m_UserData.m_JewelController.SetValue(_Jewel);

                   // 필요한 정보 얻고 갱신
                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_InvenIndex);
                    if (_pCharInvenData != null)
                    {
                        _pCharInvenData.m_PassiveIndex = -1;
                    }
                    m_CharCardInfoSlot.UpdateWindow();
                    Main.m_CharCardWindow.UpdateWindow();
               }
               break;
       }
       return _Result;
   }

   /// <summary>
   /// Requests a new passive for the character, sending class, base grade and unique index under
   /// select=changepassive.
   /// </summary>
   public IEnumerator REQ_changepassive(CharInvenData _pInvenData)
   {
       if (Main.m_PHPServerLayer.isSending()) yield break;

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "changepassive");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

       dic.Add("ArmyType", _pInvenData.pCHT.m_ArmyType.ToString());
       dic.Add("DefaultGrade", _pInvenData.pCHT.m_DefaultGrade.ToString());
       dic.Add("UniqueIndex", _pInvenData.m_UniqueIndex.ToString());
      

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
   /// Reads inventory index, passive index and jewel total per record, then applies them in the
   /// same way as RES_passiveopen.
   /// </summary>
   public string RES_changepassive(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] slotData = new string[allData.Length][];

               // 캐릭터의 수만큼 데이터를 넣어 준다.
               for (int i = 0; i < allData.Length; ++i)
               {
                   slotData[i] = allData[i].Split('`');
               }

               // 슬롯 데이터
               for (int i = 0; i < slotData.Length - 1; ++i)
               {
                   string name = slotData[i][0];
                   int _InvenIndex = int.Parse(slotData[i][1]);
                   int _PassiveIndex = int.Parse(slotData[i][2]);
                   int _Jewel = int.Parse(slotData[i][3]);

                   Main.m_UserData.m_JewelController.SetValue(_Jewel);

                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_InvenIndex);
                    if (_pCharInvenData != null)
                    {
                        _pCharInvenData.m_PassiveIndex = _PassiveIndex;
                    }
                    m_CharCardInfoSlot.UpdateWindow();
                    Main.m_CharCardWindow.UpdateWindow();

               }
               break;
       }
       return _Result;
   }


   /// <summary>
   /// Requests a passive upgrade, sending only the character's class and unique index under
   /// select=passiveupgrade.
   /// </summary>
   public IEnumerator REQ_passiveupgrade(CharInvenData _pInvenData)
   {
       if (Main.m_PHPServerLayer.isSending()) yield break;

       WWWForm form = new WWWForm();

       // php에서 어떤 종류인지 판단할 
       Dictionary<string, string> dic = new Dictionary<string, string>();
       dic.Add("select", "passiveupgrade");
       dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

       dic.Add("ArmyType", _pInvenData.pCHT.m_ArmyType.ToString());
       dic.Add("UniqueIndex", _pInvenData.m_UniqueIndex.ToString());
      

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
   /// Reads inventory index, passive index and jewel total per record. It sets the jewels and the
   /// character's passive, then redraws the detail card and the card window.
   /// </summary>
   public string RES_passiveupgrade(string _Result, string _text)
   {
       switch (_Result)
       {
           case "0":
               //"로그인정보가 없습니다.
               break;
           case "1":
               // 결과문 다 파싱 
               string[] allData = _text.Split('&');
               string[][] slotData = new string[allData.Length][];

               // 캐릭터의 수만큼 데이터를 넣어 준다.
               for (int i = 0; i < allData.Length; ++i)
               {
                   slotData[i] = allData[i].Split('`');
               }

               // 슬롯 데이터
               for (int i = 0; i < slotData.Length - 1; ++i)
               {
                   string name = slotData[i][0];
                   int _InvenIndex = int.Parse(slotData[i][1]);
                   int _PassiveIndex = int.Parse(slotData[i][2]);
                   int _Jewel = int.Parse(slotData[i][3]);

                   Main.m_UserData.m_JewelController.SetValue(_Jewel);

                   CharInvenData _pCharInvenData = Main.m_CharacterManager.FindInvenChar(_InvenIndex);
                    if (_pCharInvenData != null)
                    {
                        _pCharInvenData.m_PassiveIndex = _PassiveIndex;
                    }
                    m_CharCardInfoSlot.UpdateWindow();
                    Main.m_CharCardWindow.UpdateWindow();
               }
               break;
       }
       return _Result;
   }
}
