using UnityEngine;

public class StageNetworkLayer : MonoBehaviour 
{
    public StageNetworkLayer ()
    {
    }

    public void CrateStage () 
    {
    }

    public void DeleteStage ()
    {
    }

    public void UpdateStage ()
    {	
    }
	
    public void GetAllStage() 
    {
    }

    /// <summary>
    /// Unity calls this once, before the component's first Update.
    /// </summary>
    void Start () 
    {	
    }

    /// <summary>
    /// Unity calls this once per frame while the component is enabled.
    /// </summary>
    void Update () 
    {
    }
}
