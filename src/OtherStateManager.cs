/*
 * Keeps a private list of OtherState entries, each holding only a state type; RemoveAllState
 * empties it and nothing in this class adds to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherState
{
    public OtherStateType m_StateType;

}

public class OtherStateManager : MonoBehaviour
{
    List<OtherState> m_OtherStateList = new List<OtherState>();

    void RemoveAllState()
    {
        m_OtherStateList.Clear();        
    }

	// Update is called once per frame
    void Update()
    {
    
    }
}
