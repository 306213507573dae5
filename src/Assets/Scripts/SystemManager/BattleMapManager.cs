/*
 * Owns the moving battle camera and plays a short vertical shake on it. ShockCamera tweens the
 * camera's local y toward the given value with an elastic ease, unless the battle effect option is
 * off. When the tween completes, HitMoveEndEvent puts y back to 0. InitGUI only sets a one-time
 * flag.
 */
using UnityEngine;
using UnitySteer2D.Behaviors;

public class BattleMapManager : MonoBehaviour {

    private UISprite    m_BGSprite;
    private bool        m_InitGUI;
    public  Transform   m_BattleMovingCamera;  
    public  Camera      m_BattleCamera;
	
	public void InitGUI()
    {
        // The flag makes repeated calls return at once.
        if(m_InitGUI) return;
        m_InitGUI = true;
    
    }
	
	private void HitMoveEndEvent()
	{
		// 흔들림 차지 벡터.
		Vector3		m_ShockValue = m_BattleMovingCamera.gameObject.transform.localPosition;
		// Only y is reset, so the x position set by BattleMap survives the end of the shake.
		m_ShockValue.y = 0.0f;
		m_BattleMovingCamera.gameObject.transform.localPosition = m_ShockValue;
	}
	
	//-------------------------------------------------------------------------------------------
    public void ShockCamera (float _Value )
	{
		// 옵션에서 화면흔들기를 끄면.
        if(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.BattleEffect) == false)
            return;
		
		// A 0.25 second easeInElastic move with one clamped repeat. The completion callback then
		// snaps y back to 0, so the camera is not left at _Value.
		LeanTween.moveLocalY(m_BattleMovingCamera.gameObject, _Value, 0.25f).setEase(LeanTweenType.easeInElastic).setLoopClamp().setRepeat(1).setOnComplete(HitMoveEndEvent);
    }
	
	//-------------------------------------------------------------------------------------------
	// Use this for initialization
	void Start ()
    {	
    }
	
	// Update is called once per frame
	void Update ()
    {
    }
}
