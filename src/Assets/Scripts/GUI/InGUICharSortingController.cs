using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The holder of hero models shown in the GUI: Init draws the models under it above the panel they sit in;
/// ChangeMaterial / ResetMaterial give them another look and take it back.
/// </summary>
public class InGUICharSortingController : MonoBehaviour
{
	public int m_CurRenderQueue = 3000;
	public int m_CurSortOrder = 0;

	List<Renderer> m_RendererList = new List<Renderer>();
	List<Color> m_OriginalColorList = new List<Color>();

	public void Init()
	{
		Stop();
		foreach (Renderer pRenderer in GetComponentsInChildren<Renderer>(true))
		{
			pRenderer.material.renderQueue = m_CurRenderQueue;
			pRenderer.sortingOrder = m_CurSortOrder;
			m_RendererList.Add(pRenderer);
			m_OriginalColorList.Add(pRenderer.material.color);
		}
	}

	public void Stop()
	{
		m_RendererList.Clear();
		m_OriginalColorList.Clear();
	}

	public void ChangeMaterial(Material _Material)
	{
		for (int i = 0; i < m_RendererList.Count; i++)
		{
			if (m_RendererList[i] != null)
				m_RendererList[i].material.color = _Material.color;
		}
	}

	public void ResetMaterial()
	{
		for (int i = 0; i < m_RendererList.Count; i++)
		{
			if (m_RendererList[i] != null)
				m_RendererList[i].material.color = m_OriginalColorList[i];
		}
	}
}
