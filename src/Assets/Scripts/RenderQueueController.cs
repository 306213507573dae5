using UnityEngine;

public class RenderQueueController : MonoBehaviour
{
	public int m_CurRenderQueue = 0;

	private void OnEnable()
	{
		// Without the true flag, renderers on inactive objects are skipped.
		Renderer[] renderList = GetComponentsInChildren<Renderer> ();
		if ( renderList != null )
		{
			foreach( Renderer child in renderList )
			{
				if ( child != null )
				{
					// When enabled, each active child Renderer's material gets m_CurRenderQueue as
					// its render queue.
					child.material.renderQueue = m_CurRenderQueue;
				}
			}
		}
	}
}
