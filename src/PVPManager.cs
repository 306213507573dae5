/*
 * Sets up and reports PvP battles. SetEnemyInfo turns an opponent's FriendData into up to four
 * parsed characters and other group values, loads them into the battle manager, then opens the PvP
 * stage. REQ_StartPVP and REQ_EndPVP are coroutines that wait for the shared server layer to be
 * idle and post an encrypted request. RES_StartPVP and RES_EndPVP read the '&'/'`' delimited
 * replies, updating the stage start count and, after a battle, gold, jewels and the result window.
 * Each RES method returns the result code it was given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVPManager : MonoBehaviour {
    //AddData
    public void SetEnemyInfo(NewPVPCharSlot _NewPvPCharSlot)
    {
        
        // The chosen slot index is stored as the level index, which REQ_EndPVP later sends as
        // iLevelIndex.
        FriendData _FriendData = _NewPvPCharSlot.m_UserData;
        Main.m_BattleManager.m_ClientStageStartInfo.iLevelIndex = _NewPvPCharSlot.m_iSlotIndex;

        // The group values are copied from the opponent's data in this order: user name, battle
        // rating cast to int, and costume index. They are passed to SetGroupInfo below under these
        // local names.
        string tempPrincessColor = _FriendData.m_UserName;
        int tempPrincessCostumIndex = (int)_FriendData.m_CurBattleRating;
        int tempPrincessEliteKeyCnt = _FriendData.m_CurPrincessCostumIndex;
        string tempArtifactState = _FriendData.m_ArtifactState;

        int curPetIndex = _FriendData.m_iPetIndex;
        float curPetExp = _FriendData.m_fPetExp;

        CharInvenData[] tempCharList = new CharInvenData[4];

        // Characters are separated by '|' and their fields by ','. Pieces of length 0 or 1, such
        // as an empty piece after a trailing '|', are skipped.
        string[] tObjectData = _FriendData.m_strChar4Infos.Split('|');

        for (int i = 0; i < tObjectData.Length; i++)
        {
            if (tObjectData[i].Length > 1)
            {
                string[] tCharData = tObjectData[i].Split(',');
                CharInvenData tCharInvenData = new CharInvenData();
                /*0*/                    tCharInvenData.m_UniqueIndex = int.Parse(tCharData[0]);
                /*1*/                    tCharInvenData.m_CharIndex = int.Parse(tCharData[1]);
                /*2*/                    tCharInvenData.m_CurExp = int.Parse(tCharData[2]);
                /*3*/                    tCharInvenData.m_CurGrade = int.Parse(tCharData[3]);
                // Optional field groups are read by count: more than 4 fields reads the buff
                // indexes and values at 4–11, more than 12 the runes at 12–16, and then skill
                // level, special weapon, passive and enchant at 17–20 one by one. A four-field
                // entry such as "7,101,500,3" sets only the unique index, character index, exp and
                // grade.
                if (tCharData.Length > 4)
                {
                    /*4*/                    tCharInvenData.m_BuffIndex[0] = int.Parse(tCharData[4]);
                    /*5*/                    tCharInvenData.m_BuffIndex[1] = int.Parse(tCharData[5]);
                    /*6*/                    tCharInvenData.m_BuffIndex[2] = int.Parse(tCharData[6]);
                    /*7*/                    tCharInvenData.m_BuffIndex[3] = int.Parse(tCharData[7]);
                    /*8*/                    tCharInvenData.m_BuffValue[0] = int.Parse(tCharData[8]);
                    /*9*/                    tCharInvenData.m_BuffValue[1] = int.Parse(tCharData[9]);
                    /*10*/                    tCharInvenData.m_BuffValue[2] = int.Parse(tCharData[10]);
                    /*11*/                    tCharInvenData.m_BuffValue[3] = int.Parse(tCharData[11]);
                }
                if (tCharData.Length > 12)
                {
                    /*12*/                    tCharInvenData.m_RuneIndexes[0] = int.Parse(tCharData[12]);
                    /*13*/                    tCharInvenData.m_RuneIndexes[1] = int.Parse(tCharData[13]);
                    /*14*/                    tCharInvenData.m_RuneIndexes[2] = int.Parse(tCharData[14]);
                    /*15*/                    tCharInvenData.m_RuneIndexes[3] = int.Parse(tCharData[15]);
                    /*16*/                    tCharInvenData.m_RuneIndexes[4] = int.Parse(tCharData[16]);
                }
                if (tCharData.Length > 17)
                {
                    /*17*/                    tCharInvenData.m_SkillLevel = int.Parse(tCharData[17]);
                }
                if (tCharData.Length > 18)
                {
                    /*18*/                    tCharInvenData.m_SpecialWeaponIndex = int.Parse(tCharData[18]);
                }
                if (tCharData.Length > 19)
                {
                    /*19*/                    tCharInvenData.m_PassiveIndex = int.Parse(tCharData[19]);
                }
                if (tCharData.Length > 20)
                {
                    /*20*/                    tCharInvenData.m_EnchantLevel = int.Parse(tCharData[20]);
                }

                // Attaches the character table row found by the parsed character index.
                tCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(tCharInvenData.m_CharIndex);
                               
                // The slot comes from where this unique index sits in the opponent's
                // selected-character data. Indexes outside 0–3 drop the character, and slots with
                // no character stay null.
                int SlotIndex = Main.m_BattleManager.GetSelectCurCharSortIndex(tCharInvenData.m_UniqueIndex, _FriendData.m_CurSelectedChar);
                    
                if (SlotIndex >= 0 && SlotIndex < 4)
                {
                    tempCharList[SlotIndex] = tCharInvenData;
                }
            }
        }


        // The group info is cleared first so SetGroupInfo starts from an empty group.
        Main.m_BattleManager.ResetGroupInfo();
        Main.m_BattleManager.SetGroupInfo(false, 0, tempCharList, tempPrincessEliteKeyCnt, tempPrincessColor, tempPrincessCostumIndex, tempArtifactState, curPetIndex, curPetExp);


        OpenPvPStage();
    }

    void OpenPvPStage()
    {
        // The stage type is set to PvP and a fresh StageStateTable using map 15 is built, then the
        // stage opens and the PvP window closes.
        Main.m_Stage.m_StageType = StageType.PVP;
        StageStateTable tempSST = new StageStateTable();
        tempSST.m_UseMapIndex = 15;
        Main.m_Stage.m_CurSST = tempSST;
        Main.m_Stage.OpenStage(Main.m_Stage.m_CurSST);
        Main.m_PvPWindow.CloseWindow();
    }

    
    public IEnumerator REQ_StartPVP()
    {
        // Polls every 0.1 s until the shared server layer finishes any other request, since this
        // request reuses its single www slot.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "startpvp");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        
        // The whole parameter dictionary is encrypted into a single "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();
        // Suspends until the WWW request completes, then ReceivePacket runs on the response.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
            
        }
    }
    public string RES_StartPVP(string _Result, string _text)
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
                // Records are split on '&' and their fields on '`'.
                string[] Datas = _text.Split('&');
                string[][] DataInfo = new string[Datas.Length][];

                for (int i = 0; i < Datas.Length; i++)
                {
                    DataInfo[i] = Datas[i].Split('`');
                }

                // The loop stops before the last record, the piece after the final '&'. Example:
                // "a`42&" splits into "a`42" and "", so only 42 is read as the stage start count.
                for (int i = 0; i < DataInfo.Length - 1; i++)
                {
                    Main.m_Stage.m_StageType = StageType.PVP; ;
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(DataInfo[i][1]);
                    Main.m_PvPWindow.m_LastPvPElapsedTime = 0.01f;
                }
                break;
        }


        return _Result;

    }

    
    public IEnumerator REQ_EndPVP()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "endpvp");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("isWin", pClientStageStartInfo.m_isClear.ToString());
        dic.Add("iLevelIndex", pClientStageStartInfo.iLevelIndex.ToString());

        dic.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());

        // Achievement 10 counts every finished battle, 11 a clear value of 1, and 12 any other
        // value. These counters update here, before the request is sent.
        Main.m_AchievementListWindow.AddAchievementCnt(10, 1);
        if ((int)pClientStageStartInfo.m_isClear == 1)
        {
            Main.m_AchievementListWindow.AddAchievementCnt(11, 1);
        }
        else
        {
            Main.m_AchievementListWindow.AddAchievementCnt(12, 1);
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
    public string RES_EndPVP(string _Result, string _text)
    {
        switch (_Result)
        {
            case "1":
                // Uses the same '&'/'`' layout as RES_StartPVP.
                string[] Datas = _text.Split('&');
                string[][] DataInfo = new string[Datas.Length][];

                for (int i = 0; i < Datas.Length; i++)
                {
                    DataInfo[i] = Datas[i].Split('`');
                }

                // Each record except the last gives stage start count, win flag, gold, ruby reward
                // and jewels at fields 1–5. Gold and jewels overwrite the stored totals rather
                // than adding to them, and the result window opens per record.
                for (int i = 0; i < DataInfo.Length - 1; i++)
                {
                    PvPWindowData tempData = new PvPWindowData();
                    
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(DataInfo[i][1]);
                    tempData.m_isWin = int.Parse(DataInfo[i][2]);


                    long tempCurGold = long.Parse(DataInfo[i][3]);
                    tempData.m_iRewardRubyCnt = int.Parse(DataInfo[i][4]);
                    long tempCurJewel = long.Parse(DataInfo[i][5]);

                    Main.m_UserData.m_JewelController.SetValue(tempCurJewel);
                    Main.m_UserData.m_GoldController.SetValue(tempCurGold);

                    Main.m_PvPResultWindow.OpenWindow(tempData);
                }
                // The background music is turned off once the records are handled.
                Main.m_SFXManager.ActiveBGM(false);
                break;
            default:
                // Any result other than "1" shows a message with the raw result code.
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_EndPVP " + _Result);
                break;
        }

        return _Result;
    }
}
