using UnityEngine;

public class LogoAniEvent : MonoBehaviour
{
    float fTime = 0.0f;

	// Use this for initialization
	void Start () {
	
	}
	
    public void EndLogoAniEvent()
    {
        Application.LoadLevel("jellypong");
    }
	// Update is called once per frame
	void Update () {
	
	}
}
