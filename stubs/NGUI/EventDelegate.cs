// Stand-in for NGUI's EventDelegate: a callback, or a target and the name of one of its methods.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback m_Callback;
	readonly MonoBehaviour m_Target;
	readonly string m_MethodName;

	public EventDelegate(Callback call)
	{
		m_Callback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_MethodName = methodName;
	}

	public MonoBehaviour target
	{
		get { return m_Callback != null ? m_Callback.Target as MonoBehaviour : m_Target; }
	}

	public string methodName
	{
		get { return m_Callback != null ? m_Callback.Method.Name : m_MethodName; }
	}

	public bool Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}
		if (m_Target)
		{
			PlayerLoop.CallMethod(m_Target, m_MethodName, null);
			return true;
		}
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Add(list, del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		// This stub adds a delegate even when it is already in the list, unlike NGUI, whose Add
		// skips a duplicate.
		if (list != null && ev != null)
			list.Add(ev);
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
			return;
		list.Clear();
		list.Add(del);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
		{
			try
			{
				del.Execute();
			}
			catch (Exception e)
			{
				PlayerLoop.LogException(e);
			}
		}
	}
}
