using UnityEngine;

public class RotTest : MonoBehaviour
{
    private float fRot = 0;
    public float m_fSpeed = 10f;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        fRot += m_fSpeed * Time.deltaTime; 
        transform.localRotation = Quaternion.EulerAngles(0, 0, fRot);
	}
}
