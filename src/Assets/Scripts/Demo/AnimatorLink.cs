using UnityEngine;

public class AnimatorLink : MonoBehaviour
{
	public Animator m_AnimatorLink;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
