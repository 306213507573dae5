/*
 * Fills one friend row for raid helper selection: name, clan, rating, and up to four character
 * slots parsed from a packed string. Each '|'-separated entry is a comma list of integers, turned
 * into a CharInvenData. Each entry is then placed at the slot index the battle manager returns for
 * the friend's selected characters. The clan name is highlighted yellow when it matches the
 * player's own clan, and the checkbox is cleared on every fill. A click hands this row to the raid
 * friend list window.
 */
using System;
using UnityEngine;

public class RaidFriendListSlot : MonoBehaviour 
{
	[HideInInspector] public bool m_isUse = false;
	public UILabel m_ClanNameLabel;
	public UILabel m_FriendNameLabel;
	public UILabel m_BattleRatingLabel;

	public FriendData m_pFriendData;
	public UIToggle m_CheckBox;
	public UILabel m_MessageLabel;

	public InnCharListSlot[] m_FriendMasterCharSlot = new InnCharListSlot[4];
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ClickCheckBtn()
	{
		Main.m_RaidFriendListWindow.ClickCheckbtn(this);
	}


	public void SetData(FriendData _pFriendData)
	{
		m_pFriendData = _pFriendData;
		m_FriendNameLabel.text = string.Format("{0}", m_pFriendData.m_UserName);
		m_ClanNameLabel.text = string.Format("{0}", m_pFriendData.m_ClanName);

		m_BattleRatingLabel.text = string.Format(ErrorList.GetErrorText(221), m_pFriendData.m_CurBattleRating);

		// All four slots are cleared first, so characters from a previous friend don't remain when
		// this friend has fewer entries.
		for(int i = 0; i < 4; i++)
		{
			m_FriendMasterCharSlot[i].SetData(null);
		}

		string[] strData = _pFriendData.m_strChar4Infos.Split('|');

		for(int i = 0; i < strData.Length; i++)
		{
			// Entries of length 0 or 1 are skipped, such as the empty piece after a trailing '|'.
			if(strData[i].Length > 1)
			{
				string[] strData2 = strData[i].Split(',');

				CharInvenData tempCharData = new CharInvenData();

				// Fields 0 to 3 are required. A missing field throws IndexOutOfRangeException, and
				// a non-numeric one throws FormatException.
				tempCharData.m_UniqueIndex = int.Parse(strData2[0]);
				tempCharData.m_CharIndex = int.Parse(strData2[1]);
				tempCharData.m_CurExp = int.Parse(strData2[2]);
				tempCharData.m_CurGrade = int.Parse(strData2[3]);
				// Optional groups are read by field count. More than 4 fields means buffs at
				// fields 4 to 11. More than 12 means runes at 12 to 16. Then skill level, special
				// weapon, passive and enchant are read one by one at fields 17 to 20.
				if(strData2.Length > 4)
				{
					tempCharData.m_BuffIndex[0] = int.Parse(strData2[4]);
					tempCharData.m_BuffIndex[1] = int.Parse(strData2[5]);
					tempCharData.m_BuffIndex[2] = int.Parse(strData2[6]);
					tempCharData.m_BuffIndex[3] = int.Parse(strData2[7]);

					tempCharData.m_BuffValue[0] = int.Parse(strData2[8]);
					tempCharData.m_BuffValue[1] = int.Parse(strData2[9]);
					tempCharData.m_BuffValue[2] = int.Parse(strData2[10]);
					tempCharData.m_BuffValue[3] = int.Parse(strData2[11]);
				}

				if(strData2.Length > 12)
				{
					tempCharData.m_RuneIndexes[0] = int.Parse(strData2[12]);
					tempCharData.m_RuneIndexes[1] = int.Parse(strData2[13]);
					tempCharData.m_RuneIndexes[2] = int.Parse(strData2[14]);
					tempCharData.m_RuneIndexes[3] = int.Parse(strData2[15]);
					tempCharData.m_RuneIndexes[4] = int.Parse(strData2[16]);
				}

				if(strData2.Length > 17)
				{
					tempCharData.m_SkillLevel = int.Parse(strData2[17]);
				}

				if(strData2.Length > 18)
				{
					tempCharData.m_SpecialWeaponIndex = int.Parse(strData2[18]);
				}
				if(strData2.Length > 19)
				{
					tempCharData.m_PassiveIndex = int.Parse(strData2[19]);
				}
				if(strData2.Length > 20)
				{
					tempCharData.m_EnchantLevel = int.Parse(strData2[20]);
				}



				tempCharData.pCHT = Main.m_GameTableManager.Find_CHT_Table(tempCharData.m_CharIndex);

				int iSlotIndex = Main.m_BattleManager.GetSelectCurCharSortIndex(tempCharData.m_UniqueIndex, _pFriendData.m_CurSelectedChar);
				// A slot index outside 0 to 3 leaves this character unshown.
				if(iSlotIndex >= 0 && iSlotIndex < 4)
				{
					m_FriendMasterCharSlot[iSlotIndex].SetData(tempCharData);
				}
			}
		}

		if(m_pFriendData.m_ClanName == Main.m_UserData.m_UserInfo.m_MyClanName)
		{
			m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
		}
		else
		{
			m_ClanNameLabel.color = new Color32(255, 255, 255, 255);
		}

		m_CheckBox.value = false;
	}
}
