using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The widgets of the GUI by id. An id asked for the first time gets its object, named by its id.
/// </summary>
public class NGUI_IDManager : MonoBehaviour
{
	static Dictionary<int, GameObject> m_IDObjects = new Dictionary<int, GameObject>();

	// Every object made for an id, in order (Main puts each window's widgets under its panel).
	public static List<GameObject> m_CreatedObjects = new List<GameObject>();

	public static GameObject FindObject(int _ID)
	{
		GameObject obj;
		if (m_IDObjects.TryGetValue(_ID, out obj) && obj != null)
		{
			return obj;
		}
		obj = new GameObject(_ID.ToString());
		m_IDObjects[_ID] = obj;
		m_CreatedObjects.Add(obj);
		return obj;
	}

	public static T FindInID<T>(int _ID)
	{
		return FindObject(_ID).GetComponent<T>();
	}

	// A press of the button calls the method of that name on the target's script that has it.
	public static void SetButtonEvent(int _ID, GameObject _Target, string _FuncName)
	{
		UIButton pButton = FindInID<UIButton>(_ID);
		foreach (MonoBehaviour pScript in _Target.GetComponents<MonoBehaviour>())
		{
			for (System.Type pType = pScript.GetType(); pType != typeof(MonoBehaviour); pType = pType.BaseType)
			{
				if (pType.GetMethod(_FuncName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null)
				{
					EventDelegate.Set(pButton.onClick, new EventDelegate(pScript, _FuncName));
					return;
				}
			}
		}
	}

	public static void ClearSubObj(GameObject _Obj)
	{
		for (int i = 0; i < _Obj.transform.childCount; ++i)
		{
			Destroy(_Obj.transform.GetChild(i).gameObject);
		}
	}
}
