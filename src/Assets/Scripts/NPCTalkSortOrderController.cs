/*
 * Shifts the sorting order of every child SpriteRenderer, inactive ones included, by
 * m_CurSortOrder, first on Awake.
 */
using UnityEngine;

public class NPCTalkSortOrderController : MonoBehaviour
{
	public int m_CurSortOrder = 0;

	private void Awake()
	{
		UpdateWindow ();
	}

	public void UpdateWindow()
	{
		SpriteRenderer[] rendererList = GetComponentsInChildren<SpriteRenderer>( true );
		if (rendererList != null) {
			foreach(SpriteRenderer child in rendererList)
			{
				if ( child != null )
				{
					// Offsets accumulate: calling UpdateWindow again with 5 turns an order of 0
					// into 10.
					child.sortingOrder += m_CurSortOrder;
				}
			}
		}
	}
}
