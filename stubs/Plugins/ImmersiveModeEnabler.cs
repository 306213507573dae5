// Stand-in for the immersive-mode plug-in (Android full screen): nothing to hide here.
using UnityEngine;

public class ImmersiveModeEnabler : MonoBehaviour
{
	public void ModeOn()
	{
	}
}
