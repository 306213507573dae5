using UnityEngine;

/// <summary>
/// Helpers the windows share.
/// </summary>
public class CommonFuctions
{
	public static void ActiveSubBtnState(UIButton _Btn) { throw new System.NotImplementedException("SKELETON"); }
	public static Color GetLevelDiffEnemyLevelColor(int _EnemyLevel) { throw new System.NotImplementedException("SKELETON"); }
	public static string GetRuneFullName(RuneTable _RuneTable) { throw new System.NotImplementedException("SKELETON"); }
	public static string GetRuneExpName(RuneTable _RuneTable) { throw new System.NotImplementedException("SKELETON"); }
	public static string GetServerName(int _ServerIndex) { throw new System.NotImplementedException("SKELETON"); }
	public static bool isContainBadMent(string _Text) { throw new System.NotImplementedException("SKELETON"); }
	public static bool isContainBadMentID(string _Text) { throw new System.NotImplementedException("SKELETON"); }
	public static int strToTime(string _Time) { throw new System.NotImplementedException("SKELETON"); }
}
