using UnityEngine;

/// <summary>
/// A window's root panel.
/// </summary>
public class NGUI_MyPanelManager : MonoBehaviour
{
	public void BringIn()
	{
		gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}
}
