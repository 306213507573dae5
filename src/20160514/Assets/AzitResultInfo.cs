/// <summary>
/// Plain data holder for one result: left and max HP, attacked index, conquer flag and attack
/// points.
/// </summary>
public class AzitResultInfo
{
	public long iLeftHP;
	public long iMaxHP;

	public int iAttackAzitIndex;
	public int iIsMyConqure;
	public long iAttackPoint;
}
