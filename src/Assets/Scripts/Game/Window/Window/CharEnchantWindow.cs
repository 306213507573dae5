/*
 * Runs an enchant screen in which one target character gains experience by consuming up to five
 * other characters from the player's inventory. InitGUI must run first because it binds every
 * widget and button, and OpenWindow then sets the target, resets the chosen materials and builds
 * the scrollable list of candidates. Adding or removing a material rebuilds both the candidate
 * list and the material slots, which also recompute the gained experience, the gold price and
 * whether the enchant button is enabled. The enchant button sends an encrypted request through the
 * shared PHP server layer, and RES_EnchantChar applies the server's reply to gold, user info, the
 * character and other windows before reopening this one. A second request and reply pair does the
 * same enchant for a given character using a black feather count instead of material characters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharEnchantWindow : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
        // Counts down a one-shot timer that UpdateCharList arms at 0.1 seconds. While it is idle
        // it holds a huge value, so it never reaches zero on its own.
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0.0f)
        {
            // Disarms the timer right away so the refresh below runs once per arming and not on
            // every frame.
            m_UpdateInvenLefeTime = 999999999.0f;
            // 스크롤 뷰 강제 갱신
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            // Sets the bar to 0.01 before setting it to 0, so the assignment of 0 is a real change
            // even when the bar already reads 0.
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            

            // Makes NGUI recompute the scroll bounds from the regrown grid before the bar is set
            // to the top again below.
            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();
            
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            
        }
    }

    /// <summary>
    /// Guards InitGUI so that widget lookups and button bindings happen only once, even if InitGUI
    /// is called repeatedly.
    /// </summary>
    private bool m_InitGUI = false;
    private NGUI_MyPanelManager m_MainPanel;

    [HideInInspector]
    public bool m_isVisible = false;

    private UIPanel m_UIScrollViewPanel;
    private UIScrollView m_UIScrollView;
    private UIGrid m_Grid;

    private List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();

    private GameObject m_SlotPrefab;

    /// <summary>
    /// Starts far in the future, so nothing refreshes until UpdateCharList arms the timer.
    /// </summary>
    private float m_UpdateInvenLefeTime = 1000000000.0f;

    /// <summary>
    /// Resolves each widget through NGUI_IDManager by its UIIndex ID. The handlers are bound by
    /// method-name strings, so renaming CloseWindow, ClickSortLevel, ClickSortGrade,
    /// ClickEnchantBtn or ClickAutoCollectResource also requires changing those strings.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)UIIndex.마법부여_메인_패널);
        NGUI_IDManager.SetButtonEvent((int)UIIndex.마법부여_닫기버튼, gameObject, "CloseWindow");

        // The 20 material slots use consecutive IDs after the start ID, and each slot stores its
        // own position so that it knows which place it fills.
        for (int i = 0; i < m_ResourceCharsSlot.Length; ++i)
        {
            m_ResourceCharsSlot[i] = NGUI_IDManager.FindInID<InnCharListSlot>((int)UIIndex.마법부여_캐릭터리스트슬롯_시작 + i);
            m_ResourceCharsSlot[i].m_CharSlotIndex = i;
            m_ResourceCharsSlot[i].SetOpenType(InnCharListSlotOpenType.EnchantResource);
        }
        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>((int)UIIndex.마법부여_스크롤뷰);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>((int)UIIndex.마법부여_스크롤뷰);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>((int)UIIndex.마법부여_그리드);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>((int)UIIndex.마법부여_슬롯프리팹).gameObject;
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent((int)UIIndex.마법부여_정렬_레벨, gameObject, "ClickSortLevel");
        NGUI_IDManager.SetButtonEvent((int)UIIndex.마법부여_정렬_등급, gameObject, "ClickSortGrade");

        m_BeforeCharSlot = NGUI_IDManager.FindInID<BeforeChar>((int)UIIndex.마법부여_강화전캐릭터슬롯);
        m_AfterCharSlot = NGUI_IDManager.FindInID<BeforeChar>((int)UIIndex.마법부여_강화후캐릭터슬롯);

        m_EnchantPriceLabel = NGUI_IDManager.FindInID<UILabel>((int)UIIndex.마법부여_강화비용_라벨);
        m_EnchantButton = NGUI_IDManager.FindInID<UIButton>((int)UIIndex.마법부여_강화버튼);
        NGUI_IDManager.SetButtonEvent((int)UIIndex.마법부여_강화버튼, gameObject, "ClickEnchantBtn");
        NGUI_IDManager.SetButtonEvent((int)UIIndex.마법부여_재료자동추가, gameObject, "ClickAutoCollectResource");
    }

    /// <summary>
    /// The candidate list is sorted from high to low, so walking backward from the end picks the
    /// weakest characters first. It takes only grade C or lower with zero experience, and stops
    /// when the experience cap or five materials is reached.
    /// </summary>
    public void ClickAutoCollectResource()
    {
        for (int i = m_SortingSource.Count - 1; i > 0; --i)
        {
            CharInvenData charData = m_SortingSource[i];
            if (charData.m_CurGrade <= (int)CharGrade.C && charData.m_CurExp == 0)
            {
                if (m_iNewExp >= m_iMaxExp)
                    break;
                if (m_ResourceCharList.Count >= 5)
                    break;
                m_ResourceCharList.Add(charData);
                // Recomputes m_iNewExp after each addition, so the cap check on the next pass sees
                // the running total.
                UpdateResourceCharList();
            }
        }
        // Rebuilds the candidate list only once, after the loop, so the indices into
        // m_SortingSource stay valid while the loop runs.
        UpdateCharList();
        UpdateResourceCharList();
    }

    /// <summary>
    /// Refuses a new material with message 135 once the projected experience has reached the grade
    /// cap. A material with a higher grade or more experience than the target only shows message
    /// 136 and is still added. A sixth material is dropped without any message.
    /// </summary>
    public void AddResourceChar(CharInvenData charInvenData)
    {
        if (m_iNewExp >= m_iMaxExp)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(135));
            return;
        }
        if (charInvenData.m_CurGrade > m_TargetCharInvenData.m_CurGrade)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(136));

        }
        else if (charInvenData.m_CurExp > m_TargetCharInvenData.m_CurExp)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(136));
        }
        if (m_ResourceCharList.Count >= 5)
            return;

        m_ResourceCharList.Add(charInvenData);
        UpdateCharList();

        UpdateResourceCharList();
    }

    /// <summary>
    /// Removes the entry by list equality, then rebuilds the candidates so the removed character
    /// can appear there again.
    /// </summary>
    public void RemoveResourceChar(CharInvenData charInvenData)
    {
        m_ResourceCharList.Remove(charInvenData);
        UpdateCharList();

        UpdateResourceCharList();
    }

    /// <summary>
    /// Matches by m_UniqueIndex rather than by reference, so a different CharInvenData object for
    /// the same character still counts as already chosen.
    /// </summary>
    private bool isExistResourceList(CharInvenData charInvenData)
    {
        CharInvenData pData = m_ResourceCharList.Find(
            delegate (CharInvenData rdm)
            {
                return rdm.m_UniqueIndex == charInvenData.m_UniqueIndex;
            }
            );
        if (pData != null)
            return true;

        return false;
    }


    /// <summary>
    /// There are 20 display slots, but both code paths that add materials stop at five, so only the
    /// first five slots ever receive data.
    /// </summary>
    private InnCharListSlot[] m_ResourceCharsSlot = new InnCharListSlot[20];
    private float m_fAddExp = 0;
    private int m_iNewExp = 0;
    private int m_iMaxExp = 0;
    private List<CharInvenData> m_ResourceCharList = new List<CharInvenData>();
    /// <summary>
    /// Clears every slot and then refills one slot per material. Each material adds the level
    /// table's m_iNextLevelNeedExp for a level derived from its grade, plus half of its own
    /// experience. Grade 3 gives level 21, while grade 1 gives 1 and is replaced by level 5. A
    /// grade 3 material with 40 experience therefore adds the level-21 need plus 20.
    /// </summary>
    public void UpdateResourceCharList()
    {
        m_fAddExp = 0;
        for (int i = 0; i < m_ResourceCharsSlot.Length; ++i)
            m_ResourceCharsSlot[i].SetData(null);

        for (int i = 0; i < m_ResourceCharList.Count; ++i)
        {
            CharInvenData charInvenData = m_ResourceCharList[i];

            int iLevel = (((int)charInvenData.m_CurGrade - 1) * 10) + 1;
            if (iLevel == 1) iLevel = 5;
            CharLevelTable charLevelTable = Main.m_GameTableManager.Find_LVT_Table(iLevel);

            m_ResourceCharsSlot[i].SetData(charInvenData);
            m_fAddExp += charLevelTable.m_iNextLevelNeedExp + (charInvenData.m_CurExp * 0.5f);
        }

        // Caps the projected total at m_iMaxExp, the grade cap set in OpenWindow. AddResourceChar
        // and ClickAutoCollectResource stop adding materials once this value reaches the cap.
        m_iNewExp = m_TargetCharInvenData.m_CurExp + (int)m_fAddExp;

        if (m_iNewExp >= m_iMaxExp)
            m_iNewExp = m_iMaxExp;

        m_AfterCharSlot.UpdateExp(m_iNewExp);

        int iPrice = (int)m_fAddExp;
        if (m_TargetCharInvenData.m_CurGrade >= (int)CharGrade.I)
            iPrice *= 10;

        m_EnchantPriceLabel.text = string.Format("{0:N0}", iPrice); ;

        // The button is enabled only when at least one material is chosen, the player has enough
        // gold and the target is not already at its maximum level.
        if (m_ResourceCharList.Count <= 0)
        {
            m_EnchantButton.isEnabled = false;
        }
        else
        {
            if (Main.m_UserData.m_GoldController.isEnoughValue(iPrice))
            {
                m_EnchantButton.isEnabled = true;
            }
            else
            {
                m_EnchantButton.isEnabled = false;
            }
            if (Main.m_CharacterManager.isMaxLevel(m_TargetCharInvenData))
            {
                m_EnchantButton.isEnabled = false;
            }
        }
        CommonFuctions.ActiveSubBtnState(m_EnchantButton);
    }
    private void ClickEnchantBtn()
    {
        StartCoroutine("REQ_EnchantChar");
    }

    private void ClickSortLevel()
    {
        m_CurSortType = INNWindowManagerSortingType.Level;
        UpdateCharList();
    }

    private void ClickSortGrade()
    {
        m_CurSortType = INNWindowManagerSortingType.Grade;
        UpdateCharList();
    }

    private CharInvenData m_TargetCharInvenData = null;
    /// <summary>
    /// Resets the gain and the materials, then calls UpdateResourceCharList before UpdateCharList,
    /// because the candidate filter reads the material list. m_isVisible is still false when
    /// UpdateCharList runs here, so opening the window always arms the delayed scroll refresh.
    /// </summary>
    public void OpenWindow(CharInvenData targetCharInvenData)
    {
        Main.m_INNWindowManager.isChangeCharExistChange();
        m_TargetCharInvenData = targetCharInvenData;

        m_BeforeCharSlot.SetData(m_TargetCharInvenData);
        m_AfterCharSlot.SetData(m_TargetCharInvenData);

        m_fAddExp = 0;
        m_iNewExp = 0;
        m_iMaxExp = Main.m_CharacterManager.GetThisGardeMaxExp(m_TargetCharInvenData.m_CurGrade);

        m_ResourceCharList.Clear();
        UpdateResourceCharList();

        UpdateCharList();

        m_MainPanel.BringIn();
        m_isVisible = true;

        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.LEVELUP, false);
    }

    public void CloseWindow()
    {
        m_BeforeCharSlot.CloseWindow();
        m_AfterCharSlot.CloseWindow();
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// Joins the material indices with commas and no trailing comma. For example, three materials
    /// give "12,40,7", and no materials give an empty string.
    /// </summary>
    public string GetResourceCharUniqueIndexString()
    {
        string str = string.Empty;

        for (int i = 0; i < m_ResourceCharList.Count; ++i)
        {
            str += m_ResourceCharList[i].m_UniqueIndex.ToString();

            if (i != m_ResourceCharList.Count - 1)
                str += ",";
        }

        return str;
    }

    /// <summary>
    /// Exits without sending if another request is still in flight. The achievement counter grows
    /// by the number of materials before the reply arrives, whatever that reply turns out to be.
    /// </summary>
    private IEnumerator REQ_EnchantChar()
    {
        if (Main.m_PHPServerLayer.isSending() == true)
            yield break;

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "enchantchar");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
        dic.Add("ResourceCharUniqueIndex", GetResourceCharUniqueIndexString());

        Main.m_AchievementListWindow.AddAchievementCnt((int)AchievementType.CharLevelUpCnt, m_ResourceCharList.Count);

        // The request fields travel as one encrypted value under the form key "data".
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        // The reply is handed to the server layer, which parses the downloaded data.
        Main.m_PHPServerLayer.ReceivePacket();
        Main.m_PHPServerLayer.ParseDownloadData();
    }

    /// <summary>
    /// Result "0" shows a message with empty text, and "2" does nothing. Result "1" parses rows
    /// separated by '&amp;' and columns separated by '`'. The last split row is skipped, so a reply
    /// ending in '&amp;' yields only its real rows.
    /// </summary>
    public string RES_EnchantChar(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                }
                break;
            case "2":
                {

                }
                break;
            case "1":
                {
                    string[] rowText = _text.Split('&');
                    string[][] colText = new string[rowText.Length][];

                    for (int i = 0; i < rowText.Length; ++i)
                    {
                        colText[i] = rowText[i].Split('`');
                    }

                    for (int i = 0; i < colText.Length - 1; ++i)
                    {
                        // Removes the consumed materials from the inventory using the same
                        // comma-separated indices that were sent with the request.
                        Main.m_CharacterManager.RemoveResourceChar(GetResourceCharUniqueIndexString());

                        // Column 0 is not read. Column 1 identifies the enchanted character,
                        // column 2 is its new experience and column 3 is the player's gold total.
                        int x = int.Parse(colText[i][1]);
                        int iExp = int.Parse(colText[i][2]);
                        long iGold = long.Parse(colText[i][3]);
                        float fUserExp = float.Parse(colText[i][4], System.Globalization.CultureInfo.InvariantCulture);
                        int iUserCurExpCharRandomIndex = int.Parse(colText[i][5]);
                        int iUserCurExpCharCurGrade = int.Parse(colText[i][6]);
                        int iUserCurExpCharCurLevel = int.Parse(colText[i][7]);

                        Main.m_UserData.m_UserInfo.m_Exp = fUserExp;
                        Main.m_UserData.m_UserInfo.m_CurExpCharCurGrade = iUserCurExpCharCurGrade;

                        Main.m_LobbyWindowManager.UpdateUserInfo();

                        Main.m_UserData.m_GoldController.SetValue(iGold);

                        Main.m_CharacterManager.UpdateExpInvenChar(x, iExp);

                        CharInvenData pData = Main.m_CharacterManager.FindInvenChar(x);
                        if (pData != null)
                        {
                            Main.m_CharCardWindow.OpenWindow(pData, true, false);
                        }

                        if (Main.m_INNWindowManager.m_isVisible)
                        {
                            Main.m_INNWindowManager.UpdateCharList();
                            Main.m_INNWindowManager.UpdateCharSlot();
                            Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
                        }

                        Main.m_LobbyWindowManager.UpdateCharStateWindow();

                        // Reopens this window on the updated character, which clears the material
                        // list and rebuilds every view against the new experience.
                        OpenWindow(pData);
                    }
                }
                break;
        }
        return _Result;
    }

    /// <summary>
    /// Hides used slots and marks them free instead of destroying them, so GetEmptySlot can reuse
    /// them.
    /// </summary>
    private void ClearList()
    {
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse == true)
            {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first free pooled slot. When every slot is in use, it clones the hidden prefab
    /// under the grid, sets it up for the candidate list at 0.9 scale and adds it to the pool.
    /// </summary>
    private InnCharListSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject resObj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel pScrollViewPanel = resObj.GetComponent<UIPanel>();//스크롤 뷰가 알아서 추가해 준다
        if (pScrollViewPanel)
        {
            Destroy(pScrollViewPanel);
        }
        InnCharListSlot resPet = resObj.GetComponent<InnCharListSlot>();
        if (resPet != null)
        {
            resPet.m_isUse = true;
            resPet.gameObject.SetActive(true);
            resPet.gameObject.transform.localScale = new Vector3(0.9f, 0.9f);
            resPet.SetOpenType(InnCharListSlotOpenType.EnchantResourceList);
            m_SlotList.Add(resPet);
        }
        return resPet;
    }

    private List<CharInvenData> m_SortingSource = new List<CharInvenData>();

    /// <summary>
    /// Orders candidates from high to low by the sum of m_CurExp and m_CurGrade.
    /// </summary>
    public int ListLevelSort(CharInvenData p1, CharInvenData p2)
    {
        if ((p1.m_CurExp + p1.m_CurGrade) < (p2.m_CurExp + p2.m_CurGrade)) return 1;
        if ((p1.m_CurExp + p1.m_CurGrade) > (p2.m_CurExp + p2.m_CurGrade)) return -1;
        return 0;
    }
    /// <summary>
    /// The grade difference adds ±100 and the experience difference adds ±1, so grade decides the
    /// order and experience only breaks ties within a grade. For example, grade 2 with 5 experience
    /// against grade 3 with 1 experience gives -1 + 100 = 99, which places the grade 3 character
    /// first.
    /// </summary>
    public int ListGradeSort(CharInvenData p1, CharInvenData p2)
    {
        int num = 0;
        if (p1.m_CurExp < p2.m_CurExp) num += 1;
        if (p1.m_CurExp > p2.m_CurExp) num += -1;
        if (p1.m_CurGrade < p2.m_CurGrade) num += 100;
        if (p1.m_CurGrade > p2.m_CurGrade) num += -100;
        return num;
    }
    private INNWindowManagerSortingType m_CurSortType = INNWindowManagerSortingType.Level;
    /// <summary>
    /// Lists every inventory character except those already chosen as materials, locked ones, the
    /// target itself and characters selected in another slot. It then sorts them by the current
    /// mode and fills pooled slots in that order.
    /// </summary>
    public void UpdateCharList()
    {
        ClearList();

        m_SortingSource.Clear();

        for (int i = 0; i < Main.m_CharacterManager.m_CharInven.Count; ++i)
        {
            CharInvenData charInvenData = Main.m_CharacterManager.m_CharInven[i];

            if (isExistResourceList(charInvenData))
                continue;

            // 보호 되어있는 캐릭터는 보여주지 않는다
            if (charInvenData.m_isLock >= 1)
                continue;

            // 대상 캐릭터는 보여주지 않는다
            if (m_TargetCharInvenData.m_UniqueIndex == charInvenData.m_UniqueIndex)
                continue;

            // 다른 슬롯에 이미 선택되어 있는 캐릭터는 보여주지 않는다
            if(Main.m_CharacterManager.isExistSelectedChar(charInvenData.m_UniqueIndex) == true)
                continue;

            m_SortingSource.Add(charInvenData);
        }

        switch (m_CurSortType)
        {
            case INNWindowManagerSortingType.Level:
                m_SortingSource.Sort(ListLevelSort);
                break;

            case INNWindowManagerSortingType.Grade:
                m_SortingSource.Sort(ListGradeSort);
                break;
        }

        for (int i = 0; i < m_SortingSource.Count; ++i)
        {
            CharInvenData charInvenData = m_SortingSource[i];

            InnCharListSlot charListSlot = GetEmptySlot();
            if (charListSlot != null)
            {
                charListSlot.gameObject.SetActive(true);
                charListSlot.SetData(charInvenData);
            }
        }

        // Asks the grid to lay out its children again, because slots may have been shown, hidden
        // or added.
        m_Grid.repositionNow = true;

        // 보류중이 아니면 업데이트 해준다
        if (m_isVisible == false)
            m_UpdateInvenLefeTime = 0.1f;
    }


    private BeforeChar m_BeforeCharSlot = null;
    private BeforeChar m_AfterCharSlot = null;
    private UILabel m_EnchantPriceLabel = null;
    private UIButton m_EnchantButton = null;


    /// <summary>
    /// Sends the black feather enchant for the given character index and feather count. It exits
    /// when a request is in flight and credits the achievement counter with whatever
    /// m_ResourceCharList currently holds.
    /// </summary>
    public IEnumerator REQ_EnchantCharBlackFeather(int _UniqueIndex, int _NeedBlackFeatherCnt)
	{
		if (Main.m_PHPServerLayer.isSending() == true)
			yield break;

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "enchantcharblackfeather");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("TargetCharUniqueIndex", _UniqueIndex.ToString());
		dic.Add ("NeedBlackFeatherCnt", _NeedBlackFeatherCnt.ToString () );

		Main.m_AchievementListWindow.AddAchievementCnt((int)AchievementType.CharLevelUpCnt, m_ResourceCharList.Count);

		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Uses the same result codes and row format as RES_EnchantChar. Here column 5 is a stat string
	/// that is loaded into the summon stone manager. This reply removes no material characters and
	/// does not reopen this window.
	/// </summary>
	public string RES_EnchantCharBlackFeather(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0":
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			}
			break;
		case "2":
			{

			}
			break;
		case "1":
			{
				string[] rowText = _text.Split('&');
				string[][] colText = new string[rowText.Length][];

				for (int i = 0; i < rowText.Length; ++i)
				{
					colText[i] = rowText[i].Split('`');
				}

				for (int i = 0; i < colText.Length - 1; ++i)
				{
					int x = int.Parse(colText[i][1]);
					int iExp = int.Parse(colText[i][2]);
					long iGold = long.Parse(colText[i][3]);
					int iBlackFeatherCnt = int.Parse(colText[i][4]);
					string pStatString = colText[i][5];

					Main.m_UserData.m_SummonStoneManager.LoadStatString(pStatString);

					Main.m_LobbyWindowManager.UpdateUserInfo();

					Main.m_UserData.m_GoldController.SetValue(iGold);

					Main.m_CharacterManager.UpdateExpInvenChar(x, iExp);

					CharInvenData pData = Main.m_CharacterManager.FindInvenChar(x);
					if (pData != null)
					{
						Main.m_CharCardWindow.OpenWindow(pData, true, false);
					}

					if (Main.m_INNWindowManager.m_isVisible)
					{
						Main.m_INNWindowManager.UpdateCharList();
						Main.m_INNWindowManager.UpdateCharSlot();
						Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
					}
				}
			}
			break;
		}
		return _Result;
	}
}
