/// <summary>
/// Four friend kinds numbered 0 to 3, with Friend as 0.
/// </summary>
public enum FriendType
{
	Friend,
	RequestFriend,
	ClanMember,
	ClanWantJoinUser
}
