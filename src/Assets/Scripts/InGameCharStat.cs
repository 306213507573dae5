using UnityEngine;

public class InGameCharStat : MonoBehaviour
{
	public void Init(Heron _Heron, InGameCharStatOpenType _OpenType) { throw new System.NotImplementedException("SKELETON"); }
	public void ShowGetExp(int _Exp) { throw new System.NotImplementedException("SKELETON"); }
}
