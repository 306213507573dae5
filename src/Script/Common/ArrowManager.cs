/*
 * Pools Arrow objects by resource name. GetEmpty reuses a disabled arrow whose name matches, or
 * else loads the resource and instantiates a new arrow under m_ShowRoot. CreateArrow takes an
 * arrow for the skill's effect name and passes the attack data to it. Clear disables every pooled
 * arrow so later calls can reuse them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ArrowManager : MonoBehaviour
{
	public Transform m_ShowRoot;
	public GameObject m_Prefab;

	/// <summary>
	/// The pool only grows, because arrows are added and never removed.
	/// </summary>
	private List<Arrow> m_ArrowList = new List<Arrow>();


	public Arrow GetEmpty( string _ResourceName)
	{
		string ArrowName = string.Empty;
		ArrowName = _ResourceName;
		if (ArrowName == string.Empty)
			ArrowName = "EmptyArrow";


		// If the battle effect option is off, every arrow becomes the empty one.
		if (false == Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.BattleEffect))
			ArrowName = "EmptyArrow";

		// 화살이 많을경우 빈 화살로 교체해준다.
		int ShowCnt = 0;
		for (int i = 0; i < m_ArrowList.Count; i++)
		{
			if (m_ArrowList[i].m_Enable && m_ArrowList[i].m_ResourceName != "EmptyArrow")
				ShowCnt++;
		}
		// With five enabled non-empty arrows, ShowCnt is 5 and later arrows fall back to
		// "EmptyArrow".
		if (ShowCnt > 4)
			ArrowName = "EmptyArrow";
		

		for (int i = 0; i < m_ArrowList.Count; i++)
		{
			if (m_ArrowList[i].m_Enable == false &&
				m_ArrowList[i].m_ResourceName == ArrowName)
			{
				return m_ArrowList[i];
			}
		}
		
		
		UnityEngine.Object Res = UnityEngine.Resources.Load(ArrowName);
		// A missing resource falls back to "EmptyArrow", and a free pooled one is checked before
		// loading.
		if (Res == null)
		{
			ArrowName = "EmptyArrow";
			for (int i = 0; i < m_ArrowList.Count; i++)
			{
				if (m_ArrowList[i].m_Enable == false &&
					m_ArrowList[i].m_ResourceName == ArrowName)
				{
					return m_ArrowList[i];
				}
			}
			Res = UnityEngine.Resources.Load(ArrowName);
		}
		GameObject New = (GameObject)GameObject.Instantiate(Res);
		Arrow Script = New.GetComponent<Arrow>();
		Script.m_ResourceName = ArrowName;
		
		m_ArrowList.Add(Script);
		if (New != null)
		{
			Transform NewTr = New.transform;
			NewTr.parent = m_ShowRoot.transform;
			NewTr.localPosition = Vector3.zero;
			NewTr.localRotation = Quaternion.identity;
			NewTr.localScale = Vector3.one;
		}
		return Script;
	}

	public void CreateArrow( AttackData _pAttackData )
	{
		// Attacks without skill data create no arrow.
		if (_pAttackData.m_pSKT == null)
			return;

		Arrow New = GetEmpty( _pAttackData.m_pSKT.m_ArrowEffectName );
		New.SetArrow( _pAttackData );
	}
	public void Clear()
	{
		for (int i = 0; i < m_ArrowList.Count; i++)
		{
			m_ArrowList[i].Disable();
		}
	}

	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
