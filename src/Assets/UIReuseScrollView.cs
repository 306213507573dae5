using UnityEngine;

/// <summary>
/// The scroll view of a UIReuseGrid.
/// </summary>
public class UIReuseScrollView : UIScrollView
{
	public void Awake()
	{
	}
}
