/*
 * Each frame, moves the battle camera to the allied front line and shifts the background layers in
 * proportion to it, so that the layers scroll at different speeds. The current offset is kept
 * between frames.
 */
using UnityEngine;

public class LobbyBG : MonoBehaviour {
    /***************
     * 배경쪽이라...
     *
     */

    float               m_fCurMoveValue;
    Transform           m_BattleStageTrans;
    public Transform[]  m_MapLayers = new Transform[7];
    float[]             m_LayerMoveMultiple = new float[] { 1, 0.8f, 0.6f, 0.4f, 0.2f, 0.1f, 0.01f };
	// Use this for initialization
	void Start () 
    {
        m_BattleStageTrans = Main.m_BattleManager.m_StageRoot.transform;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // A negative front line leaves the camera where it is, and the layers are placed again
        // from the last stored offset.
        if (Main.m_BattleManager.m_fCurAllyFrontLine >= 0)
        {
            m_fCurMoveValue = Main.m_BattleManager.m_fCurAllyFrontLine;
            Vector3 BSMPosition = Main.m_BattleMapManager.m_BattleMovingCamera.localPosition;
            BSMPosition.x = m_fCurMoveValue;
            Main.m_BattleMapManager.m_BattleMovingCamera.localPosition = BSMPosition;
        }

        // Each layer needs a matching entry in m_LayerMoveMultiple, so there can be at most seven
        // layers. Example: offset 10 puts layer 0 (multiple 1) at x 0 and layer 6 (multiple 0.01)
        // at x 9.9.
        for (int i = 0; i < m_MapLayers.Length; ++i)
        {
            Vector3 vMapPosition = m_MapLayers[i].localPosition;
            vMapPosition.x = m_fCurMoveValue * (1 - m_LayerMoveMultiple[i]);
            m_MapLayers[i].localPosition = vMapPosition;
        }
	}
}
