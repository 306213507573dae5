/*
 * Runs a versus mode against another player's team over an encrypted HTTP form.
 * GetLogbridgeEnemyInfo stores the chosen slot and enemy, then starts a coroutine that fetches the
 * enemy's characters. The REQ_ coroutines each wait for the shared server layer to be idle, post
 * one request and parse the reply. The RES_ methods take a result code and a payload made of
 * '&'-separated records with '`'-separated fields. m_AttackIndex and m_CurSelectedEnemyData must
 * be set by GetLogbridgeEnemyInfo before REQ_endlogbridge runs, because that coroutine reads both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LogBridgeManager : MonoBehaviour {

    /// <summary>
    /// Slot chosen in the last GetLogbridgeEnemyInfo call; REQ_endlogbridge later sends it as
    /// AttackIndex.
    /// </summary>
    public int m_AttackIndex;
    /// <summary>
    /// Remains null until GetLogbridgeEnemyInfo runs; REQ_endlogbridge reads its m_MaxBattleRating,
    /// so calling it first would throw.
    /// </summary>
    public FriendData m_CurSelectedEnemyData;
    public void GetLogbridgeEnemyInfo(int _iSlotIndex, FriendData _EnemyData)
    {
        m_AttackIndex = _iSlotIndex;
        m_CurSelectedEnemyData = _EnemyData;
        // The enemy's user ID is passed into the coroutine, which reads the fields above only when
        // the match ends.
        StartCoroutine(REQ_getlogbridgeenemycharinfo(_EnemyData.m_UserID));
    }

    public void OpenLogBridgeStage()
    {
        // The stage type is set before OpenStage so that the stage opens in this mode.
        Main.m_Stage.m_StageType = StageType.LogBridge;
        // The state table is newly built, with only a map index of 15 assigned, instead of being
        // looked up.
        StageStateTable tempSST = new StageStateTable();
        tempSST.m_UseMapIndex = 15;
        Main.m_Stage.m_CurSST = tempSST;

        
        Main.m_Stage.OpenStage(Main.m_Stage.m_CurSST);
    
        Main.m_LogbridgeWindow.CloseWindow();
        // The window is closed and the player's own group reset only after the stage has opened.
        Main.m_BattleManager.ResetMyGroupInfo();
    }

    #region REQ_getlogbridgeenemycharinfo
    /*
        강 상대방 캐릭터들을 받아온다.
     */
    IEnumerator REQ_getlogbridgeenemycharinfo(string _EnemyUserID)
    {
        // Polls every 0.1 seconds until the shared server layer is idle, so one request at a time
        // uses its single www slot.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "getlogbridgeenemycharinfo");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("EnemyUserID", _EnemyUserID);
 
        form.AddField("data", AES256.GetEncryptString(dic));
        // Replaces the server layer's shared www; the idle wait above keeps an in-flight request
        // from being overwritten.
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();
        // Yielding on the WWW suspends the coroutine until the download completes.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
            
        }
    }
    public string RES_getlogbridgeenemycharinfo(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                //state
                break;
            case "1":
                string[] EnemyList = _text.Split('&');
                // Jagged array: one row per record and one cell per field.
                string[][] EnemyCharInfo = new string[EnemyList.Length][];

                for (int i = 0; i < EnemyList.Length; i++)
                {
                    EnemyCharInfo[i] = EnemyList[i].Split('`');
                }

                string tempPrincessColor = string.Empty;
                int tempPrincessCostumIndex = 0;
                // These defaults stay if the payload has no header record.
                int tempPrincessAnkletGrade = 80;
                int tempPrincessNecklaceGrade = 188; 

                int tempCurPetIndex = -1;
                float tempCurPetExp = 0.0f;
                string tempArtifactState = string.Empty;

                CharInvenData[] tempCharInvenDataArray = new CharInvenData[4];
                string tempCharColor = string.Empty;

                // Stopping at Length - 1 skips the last split piece; "a`b&c`d&" splits into three
                // pieces and only the first two are read. Record 0 is a header holding princess,
                // artifact, colour and pet fields; each later record describes one character.
                for (int i = 0; i < EnemyCharInfo.Length - 1; i++)
                {
                    if (i == 0)
                    {
                        tempPrincessColor = EnemyCharInfo[i][0];
                        tempPrincessAnkletGrade = int.Parse(EnemyCharInfo[i][1]);
                        tempPrincessNecklaceGrade = int.Parse(EnemyCharInfo[i][2]);
                        tempArtifactState = EnemyCharInfo[i][3];

                        tempCharColor = EnemyCharInfo[i][4];
                        tempCurPetIndex = int.Parse(EnemyCharInfo[i][5]);
                        // The invariant culture parses "1.5" as 1.5 even on devices whose locale
                        // uses a comma as the decimal separator.
                        tempCurPetExp = float.Parse(EnemyCharInfo[i][6], System.Globalization.CultureInfo.InvariantCulture);
                
                        continue;
                    }

                    CharInvenData AddCharInvenData = new CharInvenData();
              
                    // Field 0 of a character record is not read; fields 1 to 11 fill the inventory
                    // entry.
                    AddCharInvenData.m_CharIndex = int.Parse(EnemyCharInfo[i][1]);
                    AddCharInvenData.m_UniqueIndex = int.Parse(EnemyCharInfo[i][2]); 
                    AddCharInvenData.m_CurExp = int.Parse(EnemyCharInfo[i][3]);
                    AddCharInvenData.m_CurGrade = int.Parse(EnemyCharInfo[i][4]);
                    Main.m_GameTableManager.DotSplit2(ref AddCharInvenData.m_BuffIndex, EnemyCharInfo[i][5]);
                    Main.m_GameTableManager.DotSplit2(ref AddCharInvenData.m_BuffValue, EnemyCharInfo[i][6]);
                    Main.m_GameTableManager.DotSplit2(ref AddCharInvenData.m_RuneIndexes, EnemyCharInfo[i][7]);
                    AddCharInvenData.m_SkillLevel = int.Parse(EnemyCharInfo[i][8]);
                    AddCharInvenData.m_SpecialWeaponIndex = int.Parse(EnemyCharInfo[i][9]);
                    AddCharInvenData.m_PassiveIndex = int.Parse(EnemyCharInfo[i][10]);
                    AddCharInvenData.m_EnchantLevel = int.Parse(EnemyCharInfo[i][11]);                             

                    //Add
                    AddCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(AddCharInvenData.m_CharIndex);
                 
                    // The slot comes from the battle manager using the colour string read from the
                    // header record.
                    int SlotIndex = Main.m_BattleManager.GetSelectCurCharSortIndex(AddCharInvenData.m_UniqueIndex, tempCharColor);
                    
                    // A character whose slot falls outside 0 to 3 is dropped. A later record with
                    // the same slot overwrites an earlier one.
                    if (SlotIndex >= 0 && SlotIndex < 4)
                    {
                        tempCharInvenDataArray[SlotIndex] = AddCharInvenData;
                    }
                }

                for (int i = 0; i < 4; i++)
                {
                    Main.m_DeckWindowManager.m_EnemyCharSlot[i].gameObject.SetActive(true);
                    // Slots that no record filled stay null, and SetData receives null for them.
                    Main.m_DeckWindowManager.m_EnemyCharSlot[i].SetData(tempCharInvenDataArray[i]);
                }
  
                Main.m_BattleManager.ResetGroupInfo();
                // tempPrincessCostumIndex is passed as its initial 0, since no field assigns it.
                Main.m_BattleManager.SetGroupInfo(false, 0, tempCharInvenDataArray, tempPrincessAnkletGrade, tempPrincessColor, tempPrincessCostumIndex, tempArtifactState, tempCurPetIndex, tempCurPetExp);
                break;
        }


        // The result code is returned unchanged whichever branch ran.
        return _Result;
    }
    #endregion

    #region REQ_startlogbridge
    /*
       스테이지를 시작한다. 
    */
    public IEnumerator REQ_startlogbridge()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "startlogbridge");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The locally stored start count goes with the request, and the reply overwrites it.
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("VerCheck12", "check");
        dic.Add("VerCheck13", "check");

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
            
        }
    }
    public string RES_startlogbridge(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                //state
                break;
            case "1":
                string[] Datas = _text.Split('&');
                string[][] DataInfo = new string[Datas.Length][];

                for (int i = 0; i < Datas.Length; i++)
                {
                    DataInfo[i] = Datas[i].Split('`');
                }

                // Every record except the last split piece updates the start count and the
                // remaining attack count from fields 1 and 2.
                for (int i = 0; i < DataInfo.Length - 1; i++)
                {
                    Main.m_Stage.m_StageType = StageType.LogBridge;
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(DataInfo[i][1]);

                    Main.m_LogbridgeWindow.m_LeftAttackCnt = int.Parse(DataInfo[i][2]);

                    ServerStageStartInfo NewServerStageStartInfo = new ServerStageStartInfo();
                    // A newly built ServerStageStartInfo is passed with no fields set.
                    Main.m_BattleManager.SetServerStageStartInfo(NewServerStageStartInfo);
                }
                break;
        }


        return _Result;
    }
    #endregion

   #region REQ_endlogbridge
    /*
       스테이지 끝난 정보를 서버에 전송 및 보상을 수령한다.
    */
    public IEnumerator REQ_endlogbridge()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "endlogbridge");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("AttackIndex", m_AttackIndex.ToString());
        // Throws if GetLogbridgeEnemyInfo has not set the selected enemy.
        dic.Add("EnemyMaxBR", m_CurSelectedEnemyData.m_MaxBattleRating.ToString());
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
        // The clear state is sent as its ToString text.
        dic.Add("isWin", pClientStageStartInfo.m_isClear.ToString());

        // Achievement counters are updated before the request is sent, so they change even if the
        // server later reports failure. Counter 7 or 8 is chosen by whether the clear value casts
        // to 1.
        Main.m_AchievementListWindow.AddAchievementCnt(6, 1);
        if ((int)pClientStageStartInfo.m_isClear == 1)
        {
            Main.m_AchievementListWindow.AddAchievementCnt(7, 1);
        }
        else
        {
            Main.m_AchievementListWindow.AddAchievementCnt(8, 1);
        }

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
            
        }
    }
    public string RES_endlogbridge(string _Result, string _text)
    {
        switch (_Result)
        {
            case "1":
                string[] Datas = _text.Split('&');
                string[][] DataInfo = new string[Datas.Length][];

                for (int i = 0; i < Datas.Length; i++)
                {
                    DataInfo[i] = Datas[i].Split('`');
                }

                // Each record opens the result window once. Field 1 overwrites the start count,
                // field 2 gives the win flag, and field 3 is stored as raw text.
                for (int i = 0; i < DataInfo.Length - 1; i++)
                {
                    LogbridgeWindowData tempData = new LogbridgeWindowData();
                    
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(DataInfo[i][1]);
                    tempData.m_isWin = int.Parse(DataInfo[i][2]);

                    Main.m_LogbridgeWindow.m_LogBridgeEnemyisDie = DataInfo[i][3];
                    // Ranking and points are copied from the window's current values, not read
                    // from this payload.
                    tempData.m_CurRanking = Main.m_LogbridgeWindow.m_CurRanking;
                    tempData.m_CurPoint = Main.m_LogbridgeWindow.m_CurPoint;

                    Main.m_LogbridgeResultWindow.OpenWindow(tempData);
                }
                // Background music stops after the records are handled, including when the loop
                // reads no records.
                Main.m_SFXManager.ActiveBGM(false);
                break;
            default:
                // Any code other than "1" shows a message naming the handler, e.g.
                // "RES_endlogbridge 0".
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_endlogbridge " + _Result);
                break;
        }

        return _Result;
    }
    #endregion
}
