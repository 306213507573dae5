using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Message boxes: a notice closed by OK, or a confirm whose OK runs what its caller prepared.
/// </summary>
public class MessageBoxManager : MonoBehaviour
{
	public string m_BanChatUserID;
	public string m_DeleteFriendUserID;
	public string m_OutMemberUserID;
	public FriendData m_ChangeNewMasterInfo;
	public FriendData m_ChangeNewCoMasterInfo;
	public CharInvenData m_ChangePassiveTargetChar;
	public CharInvenData m_UpgradePassiveTargetChar;
	public CharCardInfoSlot m_PassiveResetCharCardInfoSlot;
	public FarmSlot m_DeleteFarmSlot;
	public StageStateTable m_EnterSST;
	public int m_RuneSlotUnlockIndex;
	public RuneTable m_SettingRuneTable;
	public SpecialWeaponTable m_SettingSpecialWeaponTable;
	public RuneExplainSlot m_pRemoveRuneExplainSlot;
	public WeaponExplainSlot m_pRemoveSepcialWeaponExplainSlot;
	public ObscuredInt m_iBFNeedBlackFeatherCnt;
	public int m_iBFTargetUniqueIndex;

	public void Add_Message(GameMessageType _Type, string _Message) { throw new System.NotImplementedException("SKELETON"); }
}
