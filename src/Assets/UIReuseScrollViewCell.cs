using UnityEngine;

/// <summary>
/// A cell of a UIReuseGrid: shows one item of the list.
/// </summary>
public class UIReuseScrollViewCell : MonoBehaviour
{
	public virtual void UpdateData(IReuseCellData CellData)
	{
	}
}
