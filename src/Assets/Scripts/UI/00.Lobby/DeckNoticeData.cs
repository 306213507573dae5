/*
 * Plain data holder for one deck notice: poster, rating, message, like count, server and the
 * poster's packed character info.
 */
using UnityEngine;

public class DeckNoticeData
{
    public int m_ID;
    public string m_UserID;
    public string m_UserNickName;
    public int m_BattleRating;
    public long m_CreateTime;
    public string m_Message;
    public int m_likeCnt;
    public int m_ServerIndex;
    public string m_CurSelectedChar;
    public string m_Char4Infos;
}
