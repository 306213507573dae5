using UnityEngine;

public class RenderQueueController2 : MonoBehaviour
{
	public int m_CurRenderQueue = 0;
	
	private void OnEnable()
	{
		// On enable, every child Renderer, inactive included, gets render queue m_CurRenderQueue
		// and its sorting order reset to 0.
		Renderer[] renderList = GetComponentsInChildren<Renderer> (true);
		if ( renderList != null )
		{
			foreach( Renderer child in renderList )
			{
				if ( child != null )
				{
					child.material.renderQueue = m_CurRenderQueue;

					// This overwrites the order instead of offsetting it.
					child.sortingOrder = 0;
				}
			}
		}
	}
}
