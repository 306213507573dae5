/*
 * Relays event calls on this object to the Heron set by SetParentHeron, which must be set before
 * any event fires, because m_ParentHeron starts null.
 */
using UnityEngine;

public class HeronAniEventTrigger : MonoBehaviour
{
    Heron m_ParentHeron;

	// Use this for initialization
	void Start ()
    {	
	}
    public void SetParentHeron(Heron _pParentHeron)
    {
        m_ParentHeron = _pParentHeron;
    }
    public void AttackEvent()
    {
        m_ParentHeron.AttackEvent();
    }
    public void AttackEndEvent()
    {
        m_ParentHeron.AttackEndEvent();
    }

    public void DamageEndEvent()
    {
        m_ParentHeron.AttackEndEvent();
    }
	// Update is called once per frame
	void Update () 
    {
	}
}
