using UnityEngine;

/// <summary>
/// The message texts by number, from Resources/Table/ErrorList.txt.
/// </summary>
public class ErrorList
{
	public static string GetErrorText(int _Index) { throw new System.NotImplementedException("SKELETON"); }
}
