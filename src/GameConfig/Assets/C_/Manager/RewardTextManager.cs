using UnityEngine;

/// <summary>
/// Floating reward texts.
/// </summary>
public class RewardTextManager : MonoBehaviour
{
	public void AddRewardText(string _Text) { throw new System.NotImplementedException("SKELETON"); }
	public void AddGold(int _Value) { throw new System.NotImplementedException("SKELETON"); }
	public void AddRuby(int _Value) { throw new System.NotImplementedException("SKELETON"); }
	public void AddMedal(int _Value) { throw new System.NotImplementedException("SKELETON"); }
	public void AddTicket(int _Value) { throw new System.NotImplementedException("SKELETON"); }
	public void AddPWChest(int _Value) { throw new System.NotImplementedException("SKELETON"); }
	public void AddEnchantStoneChest(int _Value) { throw new System.NotImplementedException("SKELETON"); }
	public void AddMITItem(int _MITIndex, int _Cnt) { throw new System.NotImplementedException("SKELETON"); }
}
