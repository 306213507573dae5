/// <summary>
/// Requires implementers to expose a readable and writable integer Index property.
/// </summary>
public interface IReuseCellData
{
	int Index
	{
		get;
		set;
	}
}
