/*
 * Moves the battle camera along x with the ally front line and shifts background layers to make a
 * parallax effect. Each frame, a front line of zero or more becomes the move value, and the
 * camera's local x is set to it. Every assigned layer is then placed at the move value times (1
 * minus its multiple), so layers with smaller multiples receive a larger x offset.
 */
using UnityEngine;

public class BattleMap : MonoBehaviour {

    /// <summary>
    /// When set, adds 10 × deltaTime to the move value. The value is reset from the front line each
    /// frame, so this does not build up over time.
    /// </summary>
    public bool TestMode;    
    /// <summary>
    /// Index i uses m_LayerMoveMultiple[i], so this array must not be longer than the seven
    /// multiples.
    /// </summary>
    public Transform[]  m_MapLayers = new Transform[7]; // 0,  맨앞에 있는 레이어.
    private float   m_fCurMoveValue;
    private Transform m_BattleStageTrans;
    float[]   m_LayerMoveMultiple = new float[] { 1.0f, 0.8f, 0.6f, 0.4f, 0.2f, 0.1f, 0.01f };
    
    // Use this for initialization
    void Start ()
    {
        m_BattleStageTrans = Main.m_BattleManager.m_StageRoot.transform;
    }
    
	// Update is called once per frame
	void Update ()
    {
        // 전진.
        if ( Main.m_BattleManager.m_fCurAllyFrontLine >= 0 )
        {
            // When the front line is negative this step is skipped and the last move value is
            // kept, so the camera and layers stay where they were.
            m_fCurMoveValue = Main.m_BattleManager.m_fCurAllyFrontLine;
            if ( TestMode )
                m_fCurMoveValue += 10.0f * Time.deltaTime;

            Vector3     m_CameraPosition = Main.m_BattleMapManager.m_BattleMovingCamera.localPosition;
            m_CameraPosition.x = m_fCurMoveValue;
            Main.m_BattleMapManager.m_BattleMovingCamera.localPosition = m_CameraPosition;         
        }

        // 배경도 움직이는 효과.
        for ( int i = 0; i < m_MapLayers.Length; ++i )
        {
            if ( m_MapLayers[i] != null )
            {
                Vector3     m_LayerPosition = m_MapLayers[i].localPosition;
                // With a move value of 100, layer 0 (multiple 1.0) gets x = 0 and layer 6
                // (multiple 0.01) gets x = 99.
                m_LayerPosition.x = m_fCurMoveValue * ( 1.0f - m_LayerMoveMultiple[i] );
                m_MapLayers[i].localPosition = m_LayerPosition;
            }
        }
    }
}
