/*
 * Every few seconds while the lobby is in its LOBBY state, picks a talk entry and plays its lines
 * on lobby characters one after another. InitGUI loads the entries once; GetRandomCTT sorts them
 * by use count and takes the least-used one whose first line matches a random character type, so
 * entries rotate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharTalkManager : MonoBehaviour
{
	private UILabel m_StageResultMessageLabel;

	[HideInInspector]
	private float m_MessageShowTime = 2.0f;

	public List<CharTalkTable>			m_pCTT = new List<CharTalkTable>();

	private float m_UpdateAutoTalkLeftTime = 0.0f;

	private bool m_InitGUI = false;
	
	public void InitGUI()
	{
		if(m_InitGUI == true) return ;
		m_InitGUI = true;
		Main.m_GameTableManager.Load_CTT_Table(m_pCTT);

	}

	public int ListSort(CharTalkTable p1, CharTalkTable p2)
	{
		if(p1.m_UseCnt < p2.m_UseCnt) return -1;
		if(p1.m_UseCnt > p2.m_UseCnt) return 1;

		return 0;
	}

	/// <summary>
	/// With -1, the least-used non-null entry is taken; otherwise only the first line's character
	/// type is compared. Returns null when nothing matches.
	/// </summary>
	CharTalkTable GetRandomCTT(int _CharType = -1)
	{
		m_pCTT.Sort(ListSort);

		for(int i = 0; i < m_pCTT.Count; i++)
		{
			if(null == m_pCTT[i]) continue;

			if(_CharType != -1)
			{
				if(m_pCTT[i].Talk.Count > 0)
				{
					if(m_pCTT[i].Talk[0].m_CharTypeIndex == _CharType)
					{
						m_pCTT[i].m_UseCnt++;
						return m_pCTT[i];
					}
				}
			}
			else
			{
				m_pCTT[i].m_UseCnt++;
				return m_pCTT[i];
			}
		}
		
		return null;
	}

	private float UpdataAutoTalk()
	{
		float fResultTime = 2.0f;
		CharTalkTable cttTable = null;

		LOBBYSTATE lobbyState = Main.m_Lobby.GetState();
		
		if(lobbyState != LOBBYSTATE.LOBBY)
		{
			return fResultTime + UnityEngine.Random.Range(2, 10);
		}

		// With int bounds the maximum is excluded, so types 0 to 4 are drawn; type 4 is routed to
		// the princess costume view.
		int iCharType = UnityEngine.Random.Range(0, 5);
		cttTable = GetRandomCTT(iCharType);
		
		if(cttTable != null)
		{
			for(int i = 0; i < cttTable.Talk.Count; i++)
			{
				if(cttTable.Talk[i].m_CharTypeIndex == 4)
				{
					LobbyPrincessCostumInfo lobbyPrincessCostumInfo = Main.m_LobbyWindowManager.m_LobbyPrincessCostumInfo;
					
					if(lobbyPrincessCostumInfo != null)
					{
						lobbyPrincessCostumInfo.SetTalk(cttTable.Talk[i].m_Message, i*m_MessageShowTime);
						fResultTime += i*m_MessageShowTime;
					}
				}
				else
				{
					LobbyCharSlot LCS = Main.m_LobbyWindowManager.GetTalkChar((ArmyType)cttTable.Talk[i].m_CharTypeIndex);
					if(LCS != null)
					{
						LCS.SetTalk(cttTable.Talk[i].m_Message, i*m_MessageShowTime);
						fResultTime += i*m_MessageShowTime;
					}
				}
			}
		}

		// Delay until the next talk: 2 s, plus i*2 s for each shown line, plus a random 2 to 9 s.
		// Three shown lines give 2+0+2+4 = 8 s plus the random part.
		fResultTime += UnityEngine.Random.Range(2, 10);

		return fResultTime;
	}
	
	void Update()
	{
		// Starts at 0, so the first talk is tried on the first frame.
		m_UpdateAutoTalkLeftTime -= Time.deltaTime;

		if(m_UpdateAutoTalkLeftTime <= 0.0f)
		{
			m_UpdateAutoTalkLeftTime = UpdataAutoTalk();
		}
	}
}
