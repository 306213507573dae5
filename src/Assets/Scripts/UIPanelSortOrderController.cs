using UnityEngine;

public class UIPanelSortOrderController : MonoBehaviour
{
	public int m_CurSortOrder = 0;

	public void Sort()
	{
		// Runs only when Sort is called, adding m_CurSortOrder to every child UIPanel, inactive
		// included.
		UIPanel[] panels = GetComponentsInChildren<UIPanel>( true );
		if (panels != null) {
			foreach(UIPanel child in panels)
			{
				if ( child != null )
				{
					// Example: offset 3 moves a panel at 2 to 5, and a second Sort moves it to 8.
					child.sortingOrder = child.sortingOrder + m_CurSortOrder;
				}
			}
		}
	}
}
