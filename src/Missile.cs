/*
 * Declares the state of a missile object and has no behaviour of its own. It holds references to
 * the missile's object, sprite, transform, HP slider and EffectPack, plus speed, angle, positions
 * and flags.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    [HideInInspector]
    public bool m_Enable = false;
    public GameObject MissileObj;
    public UISprite m_MissileSprite;
    private float m_fDieTime;
    [HideInInspector]
    public bool m_isDie = true;
    [HideInInspector]
    bool m_isActive = false;
    public Transform m_ThisTrans;
    public UISlider m_HPBar;

    public float m_fMoveSpeed;
    Vector3 m_DummyPos;
    Vector3 m_vTargetDummyDir;
    Vector3 m_vTargetDummyRightDir;
    Vector3 m_vTargetPos = Vector3.zero;
    Vector3 m_vOldPos = Vector3.zero;

    public EffectPack m_EffectPack;
    public float m_fAngle;	
}
