/*
 * Tracks one timed summon as a three-state machine and sends the summon-related server requests,
 * applying each reply to user data and the UI. InitGUI must run first, because it caches the lobby
 * widgets and particle effects that Update, SummonEnd and the reply handlers use. InitServerData,
 * or a successful start reply, loads the stone grade and start time and enters Summoning. From
 * then on, Update recomputes the remaining time from Main.m_ServerTime every frame; when it
 * reaches zero, the state switches to SummonLeftTimeEnd, which shows the arrive buttons. Requests
 * run as coroutines that wait for the shared PHP server layer to go idle before posting an
 * encrypted form, and the RES_ methods parse '&'- and '`'-delimited reply text according to the
 * result code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;


/// <summary>
/// Several methods reach members through Main.m_SummonManager instead of this, so they act on this
/// component's state only when that reference points at this same instance.
/// </summary>
public class SummonManager : MonoBehaviour
{
    //서버에서 읽어온 후
    public SummonState      m_SummonState;
    /// <summary>
    /// Table row for m_CurSummonStoneGrade, looked up in InitServerData; when a summon is active,
    /// its m_SummonTimeSecond becomes m_NeedSummonSecond.
    /// </summary>
    public SummonStoneTable m_pCurSUT;
    public int              m_CurSummonStoneGrade;      //-1이면 소환 진행중이 아님
    /// <summary>
    /// Start of the current summon on the same scale as Main.m_ServerTime; UpdateSummonLeftTime
    /// subtracts it from the server time to get elapsed seconds, and RES_SkipSummon resets it to 0.
    /// </summary>
    public double           m_SummonStartTime;
    /// <summary>
    /// Total summon duration in seconds, copied from the table; the remaining time is this value
    /// minus the elapsed time.
    /// </summary>
    public int              m_NeedSummonSecond;
    /// <summary>
    /// Remaining seconds, recomputed from server time and clamped at 0; it feeds the lobby
    /// countdown label and GetNeedGoldCnt.
    /// </summary>
    public int              m_LeftSummonTime;

    //기타
    private bool m_InitGUI = false;
    /// <summary>
    /// SetState sets this so that the new state's entry block in Update runs once on the next
    /// frame; the block clears it. Starting true means whichever state is current on the first
    /// frame also runs its entry block.
    /// </summary>
    private bool m_StateActionOnce = true;

    /// <summary>
    /// Lobby widgets cached once by InitGUI; the two arrive buttons are always shown or hidden
    /// together.
    /// </summary>
    private GameObject      m_LobbySummonArriveBtnObj;
    private UISprite        m_LobbySummonStoneSprite;
    private UILabel         m_LobbySummonLeftTimeLabel;
    private GameObject      m_SummonArriveBtnObj;       //소환 도착 버튼

    //빛 이펙트
    private ParticleSystem m_LobbyBitEffect;
    /// <summary>
    /// The bit effect plays while a summon is running; the spawn effect plays once the countdown
    /// ends.
    /// </summary>
    private ParticleSystem m_LobbySpawnEffect;


    // Use this for initialization
    public void InitGUI()
    {
        // The guard turns repeated calls into no-ops, so the widget lookups and the looping tween
        // are set up only once.
        if (m_InitGUI == true) return;
        m_InitGUI = true;

        // Widgets are fetched by numeric ID through NGUI_IDManager and dereferenced immediately,
        // so each ID must exist in the loaded UI.
        m_LobbySummonArriveBtnObj = NGUI_IDManager.FindInID<Transform>(6120).gameObject;
        m_SummonArriveBtnObj = NGUI_IDManager.FindInID<Transform>(6111).gameObject;
        m_LobbySummonStoneSprite = NGUI_IDManager.FindInID<UISprite>(6121);
        m_LobbySummonLeftTimeLabel = NGUI_IDManager.FindInID<UILabel>(6122);

        m_LobbyBitEffect = NGUI_IDManager.FindInID<ParticleSystem>(6123);
        // Both effects stay stopped until a state entry block or SummonEffectOn plays them.
        m_LobbyBitEffect.Stop();
        m_LobbySpawnEffect = NGUI_IDManager.FindInID<ParticleSystem>(6124);
        m_LobbySpawnEffect.Stop();

        
        // Everything starts hidden; the Summoning entry block in Update reveals what is needed.
        m_LobbySummonArriveBtnObj.SetActive(false);
        m_SummonArriveBtnObj.SetActive(false);
        m_LobbySummonStoneSprite.gameObject.SetActive(false);
        m_LobbySummonLeftTimeLabel.gameObject.SetActive(false);


        //소환석 위아래로 움직이게
        Hashtable moveArgs = new Hashtable();
        // The target is 5 units above the current local y. With linear easing and pingpong
        // looping, the sprite rises for 1 second and falls back, repeating forever; for example, a
        // start y of 100 bobs between 100 and 105.
        float _y = m_LobbySummonStoneSprite.gameObject.transform.localPosition.y + 5;
        moveArgs.Add("y", _y);
        moveArgs.Add("easetype", iTween.EaseType.linear);
        moveArgs.Add("time", 1.0f);
        moveArgs.Add("islocal", true);
        moveArgs.Add("delay", 0.0f);
        moveArgs.Add("looptype", "pingpong");
        iTween.MoveTo(m_LobbySummonStoneSprite.gameObject, moveArgs);
    }

    public void SummonEffectOn() {
        // Replays the bit effect only when a summon is in progress, since -1 marks no active
        // summon.
        if (m_CurSummonStoneGrade != -1) m_LobbyBitEffect.Play();
    }
	
    /// <summary>
    /// A grade of -1 means nothing is summoning: the state is left unchanged and m_NeedSummonSecond
    /// keeps its previous value.
    /// </summary>
    public void InitServerData(int _CurSummonStoneGrade, int _SummonStartTime)
    {
        m_CurSummonStoneGrade   = _CurSummonStoneGrade;
        m_SummonStartTime       = _SummonStartTime;
        // The lookup runs even for -1, but its result is dereferenced only when the grade is not
        // -1.
        m_pCurSUT               = Main.m_GameTableManager.Find_SUT_Table(m_CurSummonStoneGrade);

        if (m_CurSummonStoneGrade != -1)
        {
            m_NeedSummonSecond = m_pCurSUT.m_SummonTimeSecond;
            // Going through SetState instead of assigning the field re-arms the entry block, so
            // the stone sprites and buttons refresh even if the state was already Summoning.
            SetState(SummonState.Summoning);
        }
    }

    public void ClickArriveBtn() {
        // Sends the final summon request; its reply is handled by RES_Summon.
        Main.m_SummonManager.Summon();
    }

    private void SetState(SummonState _State)
    {
        m_SummonState = _State;    
        // Re-arming the flag makes every SetState call, even one to the current state, trigger
        // exactly one entry block.
        m_StateActionOnce = true;
    }


	// Update is called once per frame
	void Update () 
    {
        // Each case has a one-time entry block guarded by m_StateActionOnce; only Summoning also
        // does work on every frame.
        switch (m_SummonState)
        {
            case SummonState.None:
                if (m_StateActionOnce == true)
                {
                    m_StateActionOnce = false;
                    m_LobbyBitEffect.Stop();
                }
                break;
            case SummonState.Summoning:
                if (m_StateActionOnce == true)
                {
                    m_StateActionOnce = false;
                    if (m_pCurSUT != null)
                    {
                        // The sprite name is the grade plus one, so grade 2 gives
                        // "item_feather_3"; the lobby and summoning-window sprites both use it,
                        // and both are skipped when no table row was found.
                        m_LobbySummonStoneSprite.spriteName = string.Format("item_feather_{0}", m_CurSummonStoneGrade+1);
                        Main.m_SummoningWindowManager.m_SummonStoneSprite.spriteName = string.Format("item_feather_{0}",  m_CurSummonStoneGrade+1);
                    }

                    Main.m_SummoningWindowManager.m_LeftTimelabel.gameObject.SetActive(true);
                    Main.m_SummoningWindowManager.m_SummonStoneSprite.gameObject.SetActive(true);
                    m_LobbySummonStoneSprite.gameObject.SetActive(true);
                    // The arrive buttons are hidden here too, because a new summon can begin after
                    // a finished one has shown them.
                    m_LobbySummonArriveBtnObj.SetActive(false);
                    m_SummonArriveBtnObj.SetActive(false);

                    Main.m_SummonWindowManager.m_StartSummonBtn.gameObject.SetActive(false);
                    Main.m_SummoningWindowManager.m_SkipSummonBtn.gameObject.SetActive(true);

                    m_LobbySummonLeftTimeLabel.gameObject.SetActive(true);

                    m_LobbyBitEffect.Play();
                }

                // The remaining time is recomputed before the label is drawn, so the label shows
                // this frame's value. When the time hits zero, the state switches and the next
                // frame runs the SummonLeftTimeEnd entry block.
                UpdateSummonLeftTime();
                UpdateLobbyLeftTimeLabel();
                break;
            case SummonState.SummonLeftTimeEnd:
                if (m_StateActionOnce == true)
                {
                    m_StateActionOnce = false;
                    // Shows both arrive buttons, hides the skip button and both countdown labels,
                    // and plays the spawn effect once; the state then idles until SummonEnd.
                    m_LobbySummonArriveBtnObj.SetActive(true);
                    m_SummonArriveBtnObj.SetActive(true);

                    Main.m_SummoningWindowManager.m_SkipSummonBtn.gameObject.SetActive(false);
                    Main.m_SummoningWindowManager.m_LeftTimelabel.gameObject.SetActive(false);
                    m_LobbySummonLeftTimeLabel.gameObject.SetActive(false);

                    m_LobbySpawnEffect.Play();
                }
                break;
        }
	}

    void UpdateLobbyLeftTimeLabel()
    {
        // Splits the total seconds into hours, minutes and seconds: 3725 gives 62 minutes and 5
        // seconds, then 1 hour and 2 minutes, shown as "01 : 02 : 05". Hours are not capped, so
        // 100 hours or more prints three digits.
        int _TotalSecond = Main.m_SummonManager.m_LeftSummonTime;
        int _LeftMinute = _TotalSecond / 60;
        int _LeftSecond = _TotalSecond % 60;

        int _LeftHour = _LeftMinute/60;
        int _LeftLastMinute = (_LeftMinute%60);
        m_LobbySummonLeftTimeLabel.text = string.Format("{0:00} : {1:00} : {2:00}"
                                            , _LeftHour
                                            , _LeftLastMinute
                                            , _LeftSecond);
    }

    #region Request

    /// <summary>
    /// Each public request method only starts its coroutine; the matching RES_ method handles the
    /// reply.
    /// </summary>
    public void StartSummon(int _SummonstoneType)
    {
        StartCoroutine(REQ_StartSummon(_SummonstoneType));
    }

    public void SkipSummon()
    {
        StartCoroutine(REQ_SkipSummon());
    }

    public void Summon()
    {
        StartCoroutine(REQ_Summon());
    }

    /// <summary>
    /// When no element is chosen, -1 is sent to the server as the element type.
    /// </summary>
    public void InstantSummon(int _SummonstoneType, int _ElementType = -1)
    {
        StartCoroutine(REQ_InstantSummon(_SummonstoneType, _ElementType));
    }

    public void InstantSummonAll(int _SummonstoneType, int _SummonCnt)
    {
        StartCoroutine(REQ_InstantSummonAll(_SummonstoneType, _SummonCnt));
    }
    #endregion

    #region Response

    /// <summary>
    /// Returns to idle: the grade goes back to -1 so SummonEffectOn does nothing, the arrive
    /// buttons and stone sprites are hidden, the start button is shown again, and the lobby hero
    /// count is refreshed.
    /// </summary>
    public void SummonEnd()
    {
        m_CurSummonStoneGrade = -1;

        m_LobbySummonArriveBtnObj.SetActive(false);
        m_SummonArriveBtnObj.SetActive(false);

        Main.m_SummonWindowManager.m_StartSummonBtn.gameObject.SetActive(true);
        m_LobbySummonStoneSprite.gameObject.SetActive(false);
        Main.m_SummoningWindowManager.m_SummonStoneSprite.gameObject.SetActive(false);


        // Entering None stops the bit effect on the next frame through its entry block.
        SetState(SummonState.None);

        Main.m_LobbyWindowManager.UpdateHeroCntLabel();
    }

    public void OpenWindow()
    {
        Main.m_SummonWindowManager.OpenWindow();
    }

    /// <summary>
    /// Example: need 600, start 1000, server time 1250 gives 250 passed and 350 left. Once the
    /// result is 0 or less, it is clamped to 0 and the state moves to SummonLeftTimeEnd.
    /// </summary>
    public void UpdateSummonLeftTime()
    {
        // The int cast truncates the double difference toward zero.
        int _PassedSecond = (int)(Main.m_ServerTime - m_SummonStartTime);

        m_LeftSummonTime = m_NeedSummonSecond - _PassedSecond;
        if (m_LeftSummonTime <= 0)
        {
            m_LeftSummonTime = 0;
            SetState(SummonState.SummonLeftTimeEnd);
        }
    }

    public int GetNeedGoldCnt()
    {
        // Half the remaining seconds, rounded down by integer division, plus one: 125 seconds
        // gives 62 + 1 = 63, and 0 seconds still costs 1.
        int _Gold = (int)(m_LeftSummonTime/2 + 1f);
        return _Gold;
    }

    #endregion 

    #region PHP

    public string RES_StartSummon(string _Result, string _text)
    {
        // Result "0" queues a normal message box, "2" and unknown codes do nothing, and "1"
        // applies the reply text.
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
                    //서버에서 잘못된 패킷이 들어와서 방어코드로 사용 					
                    string[] raw_total = _text.Split(new char[] { '&' });
                    // The text is split into records on '&', and each record into fields on '`'.
                    // The loop below stops one short of the record count, so the segment after the
                    // last '&' is never read; field 0 of each record is also not read.
                    string[][] raw = new string[raw_total.Length][];

                    for (int i = 0; i < raw_total.Length; i++)
                    {
                        raw[i] = raw_total[i].Split(new char[] { '`' });
                    }

                    for (int i = 0; i < raw.Length - 1; i++)
                    {
                        // Fields 1 to 3 are the start time, the stone grade and the stone stat
                        // string. int.Parse throws on non-numeric text, and a record with too few
                        // fields throws when indexed.
                        int     _SummonStartTime = int.Parse(raw[i][1]);
                        int     _CurSummonStoneType = int.Parse(raw[i][2]);
                        string  _SummonStoneStat    = raw[i][3];
                        
                        //수신 데이터로 상태 초기화
                        Main.m_SummonManager.InitServerData(_CurSummonStoneType, _SummonStartTime);
                        Main.m_UserData.m_SummonStoneManager.LoadStatString(_SummonStoneStat);

                        //창관리
                        Main.m_SummonWindowManager.UpdateWindow();
                        // These refreshes run after InitServerData so they read the new grade,
                        // start time and duration. UpdateSummonLeftTime is called here so
                        // m_LeftSummonTime is current before the left-time and jewel-count labels
                        // are redrawn, without waiting for the next Update.
                        Main.m_SummoningWindowManager.m_UpdateLeftTime = 1.0f;
                        Main.m_SummonManager.UpdateSummonLeftTime();
                        Main.m_SummoningWindowManager.UpdateLeftTimeLabel();
                        Main.m_SummoningWindowManager.UpdateNeedJewelCntLabel();
                    }
                }
                break;
            default:
                break;
        }

        return _Result;
    }

    public string RES_SkipSummon(string _Result, string _text)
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
                    //서버에서 잘못된 패킷이 들어와서 방어코드로 사용 					
                    string[] raw_total = _text.Split(new char[] { '&' });
                    string[][] raw = new string[raw_total.Length][];

                    for (int i = 0; i < raw_total.Length; i++)
                    {
                        raw[i] = raw_total[i].Split(new char[] { '`' });
                    }

                    for (int i = 0; i < raw.Length - 1; i++)
                    {
                        // Field 2 of each record is passed to the gold controller. Zeroing
                        // m_SummonStartTime makes any later UpdateSummonLeftTime measure elapsed
                        // time from 0.
                        long    _JewelCnt            = long.Parse(raw[i][2]);

                        Main.m_SummonManager.m_SummonStartTime = 0;
                        Main.m_UserData.m_GoldController.SetValue(_JewelCnt);

                        Main.m_SummoningWindowManager.m_SkipSummonBtn.gameObject.SetActive(false);
                        // The skip button is hidden and the summon request is sent at once, so a
                        // successful skip chains straight into RES_Summon; that request waits
                        // while the server layer is still busy.
                        Main.m_SummonManager.Summon();
                    }
                }
                break;
            default:
                break;
        }

        return _Result;
    }

    /// <summary>
    /// 소환석을 돌려서 소환한다.
    /// </summary>
    public string RES_Summon(string _Result, string _text)
    {
        // On "1", each record produces a new character from fields 1 to 3 with zero experience;
        // the character is added to the inventory and shown on a card, and the summon is closed.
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
                    //서버에서 잘못된 패킷이 들어와서 방어코드로 사용 					
                    string[] raw_total = _text.Split(new char[] { '&' });
                    string[][] raw = new string[raw_total.Length][];

                    for (int i = 0; i < raw_total.Length; i++)
                    {
                        raw[i] = raw_total[i].Split(new char[] { '`' });
                    }

                    for (int i = 0; i < raw.Length - 1; i++)
                    {
                        CharInvenData _CharInvenData = new CharInvenData();

                        _CharInvenData.m_CharIndex = int.Parse(raw[i][1]);
                        _CharInvenData.m_UniqueIndex = int.Parse(raw[i][2]);
                        _CharInvenData.m_CurExp = 0;
                        _CharInvenData.m_CurGrade = int.Parse(raw[i][3]);

                        Main.m_CharacterManager.AddInvenChar(_CharInvenData);
                        Main.m_CharCardWindow.OpenWindow(_CharInvenData, true, true);

                        // SummonEnd already sets None; the SetState(None) below re-arms the entry
                        // flag once more with the same effect.
                        SummonEnd();
                        Main.m_CharacterManager.UpdateCharAlbum((int)_CharInvenData.m_CharIndex);
                        SetState(SummonState.None);

                        // With the auto-lock option on, characters of grade 5 or higher get a lock
                        // request by unique index, run as a coroutine on this component.
                        if (Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.AutoLock5Grade)
                           && _CharInvenData.m_CurGrade >= 5)
                        {
                            StartCoroutine(Main.m_INNWindowManager.REQ_setcharlock(1, _CharInvenData.m_UniqueIndex));
                        }
                    }
                }
                break;
            default:
                break;
        }

        return _Result;
    }

    public string RES_InstantSummon(string _Result, string _text)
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
                    //서버에서 잘못된 패킷이 들어와서 방어코드로 사용 					
                    string[] raw_total = _text.Split(new char[] { '&' });
                    string[][] raw = new string[raw_total.Length][];

                    for (int i = 0; i < raw_total.Length; i++)
                    {
                        raw[i] = raw_total[i].Split(new char[] {'`'});
                    }

                    for (int i = 0; i < raw.Length - 1; i++)
                    {
                        CharInvenData _CharInvenData = new CharInvenData();
                        // Fields 1 to 7 are the character index, unique index, grade, gold, stone
                        // stat string, jewel count and the 7-grade gauge value.
                        _CharInvenData.m_CharIndex      = int.Parse(raw[i][1]);
                        _CharInvenData.m_UniqueIndex    = int.Parse(raw[i][2]);
                        _CharInvenData.m_CurExp         = 0;
                        _CharInvenData.m_CurGrade       = int.Parse(raw[i][3]);

                        long    _Gold                   = long.Parse(raw[i][4]);
                        string  _SummonStat             = raw[i][5];
                        long    _JewelCnt               = long.Parse(raw[i][6]);

                        // The gauge is stored and its window refreshed before the album, stone
                        // stats, currencies and inventory are updated.
                        Main.m_UserData.m_7GradeFixGaugeValue = int.Parse(raw[i][7]);
                        Main.m_SpecialSummonWindow.Update7GradeFixGauge();

                        Main.m_CharacterManager.UpdateCharAlbum(_CharInvenData.m_CharIndex);
                        Main.m_UserData.m_SummonStoneManager.LoadStatString(_SummonStat);

                        Main.m_UserData.m_GoldController.SetValue(_Gold);
                        Main.m_UserData.m_JewelController.SetValue(_JewelCnt);

                        Main.m_CharacterManager.AddInvenChar(_CharInvenData);
                        Main.m_CharCardWindow.OpenWindow(_CharInvenData, true, true);
                        // m_SummonStart is cleared after each character is applied.
                        Main.m_SpecialSummonWindow.m_SummonStart = false;


                        #region 자동 판매
                        // Auto-sell runs only while the special summon window is visible and a
                        // threshold is set, with -1 meaning off. Characters at or below the
                        // threshold grade are queued, so a threshold of 3 queues grade 3 and keeps
                        // grade 4.
                        if (Main.m_SpecialSummonWindow.m_isVisible && Main.m_SpecialSummonWindow.m_AutoSellOn != -1)
                        {
                            if (_CharInvenData.m_CurGrade <= Main.m_SpecialSummonWindow.m_AutoSellOn)
                            {
                                //판매 리스트에 추가
                                Main.m_SellCharWindow.AddResourceCharSummonWindow(_CharInvenData);
                            }

                            // This count check runs whether or not this character was queued; once
                            // the queue holds five or more, m_NoOpenWindow is set before
                            // ClickEnchantBtn runs.
                            if (Main.m_SellCharWindow.m_ResourceCharList.Count >= 5)
                            {
                                //판매창 자동으로 열어서 한 번에 자동 판매하기 
                                Main.m_SellCharWindow.m_NoOpenWindow = true;
                                Main.m_SellCharWindow.ClickEnchantBtn();
                            }
                        }
                        #endregion

                        if (Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.AutoLock5Grade)
                           && _CharInvenData.m_CurGrade >= 5)
                        {
                            StartCoroutine(Main.m_INNWindowManager.REQ_setcharlock(1, _CharInvenData.m_UniqueIndex));
                        }
                    }
                }
                break;
            default:
                break;
        }

        return _Result;
    }

    public string RES_InstantSummonAll(string _Result, string _text)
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
                    //서버에서 잘못된 패킷이 들어와서 방어코드로 사용 					
                    string[] raw_total = _text.Split(new char[] { '&' });
                    // Unlike the single-summon replies, record 0 is a header whose fields 1 to 3
                    // hold jewel, gold and the stone stat string. The later records hold
                    // characters with fields starting at index 0: character index, unique index,
                    // grade.
                    string[][] raw = new string[raw_total.Length][];

                    for (int i = 0; i < raw_total.Length; i++)
                    {
                        raw[i] = raw_total[i].Split(new char[] { '`' });
                    }

                    long    _Jewel      = long.Parse(raw[0][1]);
                    long    _Gold       = long.Parse(raw[0][2]);
                    string  _SSD        = raw[0][3];

                    Main.m_UserData.m_JewelController.SetValue(_Jewel);
                    Main.m_UserData.m_GoldController.SetValue(_Gold);
                    Main.m_UserData.m_SummonStoneManager.LoadStatString(_SSD);

                    // The result list is cleared first so the window shows only this batch; it
                    // opens once after all records are added, even when the batch is empty.
                    Main.m_SummonAllResultWindow.m_SummonCharList.Clear();

                    // Text "h&c1&c2&" splits into four segments; this loop reads c1 and c2 and
                    // skips the empty trailing one.
                    for (int i = 1; i < raw.Length - 1; i++)
                    {
                        CharInvenData _CharInvenData = new CharInvenData();
                        _CharInvenData.m_CharIndex      = int.Parse(raw[i][0]);
                        _CharInvenData.m_UniqueIndex    = int.Parse(raw[i][1]);
                        _CharInvenData.m_CurExp         = 0;
                        _CharInvenData.m_CurGrade       = int.Parse(raw[i][2]);

                        Main.m_CharacterManager.UpdateCharAlbum(_CharInvenData.m_CharIndex);
                        Main.m_CharacterManager.AddInvenChar(_CharInvenData);
                        Main.m_SummonAllResultWindow.m_SummonCharList.Add(_CharInvenData);

                        if (Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.AutoLock5Grade)
                            && _CharInvenData.m_CurGrade >= 5)
                        {
                            StartCoroutine(Main.m_INNWindowManager.REQ_setcharlock(1, _CharInvenData.m_UniqueIndex));
                        }
                    }

                    Main.m_SummonAllResultWindow.OpenWindow();
                    Main.m_SpecialSummonWindow.m_SummonStart = false;
                }
                break;
            default:
                break;
        }

        return _Result;
    }
    #endregion


    #region Request Function
    /// <summary>
    /// 소환석을 돌릴 때
    /// </summary>
    IEnumerator REQ_StartSummon(int _iSummonGrade)
    {
        // Polls every 0.1 seconds until the shared server layer is idle, because every request
        // stores its WWW in the same Main.m_PHPServerLayer.www field.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "startsummon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID); 
        dic.Add("SummonGrade", _iSummonGrade.ToString());

        // The parameter dictionary is encrypted into one string and posted as the single "data"
        // form field.
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        // SentPacket and ReceivePacket bracket the transfer; yielding the WWW suspends the
        // coroutine until the response arrives.
        Main.m_PHPServerLayer.SentPacket();

        // Wait until done
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        // ParseDownloadData runs after ReceivePacket, and its return value is compared with "1".
        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }
    
    /// <summary>
    /// 남은 시간을 넘기고 즉시 소환한다.
    /// </summary>
    IEnumerator REQ_SkipSummon()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        // Only the command and the user ID are sent; the server holds the running summon.
        dic.Add("select", "skipsummon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();

        // Wait until done
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }


    /// <summary>
    /// 소환석을 돌려서 소환한다.
    /// </summary>
    IEnumerator REQ_Summon()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        // Same request pattern, sending only the command and the user ID.
        dic.Add("select", "summon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();

        // Wait until done
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    IEnumerator REQ_InstantSummon(int _SummonGrade, int _ElementType = -1)
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "instantsummon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("SummonGrade", _SummonGrade.ToString());
        dic.Add("ElementType", _ElementType.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();

        // Wait until done
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();
        // Only the instant requests check for errors: on failure, both auto-summon toggles are
        // switched off and ParseDownloadData is not called.
        if (Main.m_PHPServerLayer.www.error != null)
        {
            // HTTP error or timeout
            Main.m_SpecialSummonWindow.m_AutoSummonToggle.value = false;
            Main.m_SummonWindowManager.m_AutoSummonToggle.value = false;
        }
        else
        {
            if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
            {
            }
        }
    }

    IEnumerator REQ_InstantSummonAll(int _SummonGrade, int _SummonCnt)
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Free inn slots are 50 plus the extra slots minus the characters owned; with 5 extra
        // slots and 55 characters this is 0, and the coroutine ends without sending. Only one free
        // slot is required, and _SummonCnt is sent unchanged.
        int iLeftCnt = 50 + (int)Main.m_UserData.m_AddInnSlot - Main.m_CharacterManager.m_CharInven.Count;
        if (iLeftCnt <= 0) yield break;

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "instantsummonall");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("SummonGrade", _SummonGrade.ToString());
        dic.Add("SummonCnt", _SummonCnt.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();

        // Wait until done
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        // On error, both auto-summon toggles are switched off, as in REQ_InstantSummon, and the
        // reply is not parsed.
        if (Main.m_PHPServerLayer.www.error != null)
        {
            // HTTP error or timeout
            Main.m_SpecialSummonWindow.m_AutoSummonToggle.value = false;
            Main.m_SummonWindowManager.m_AutoSummonToggle.value = false;
        }
        else
        {
            if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
            {
            }
        }
    }
    #endregion
} 
