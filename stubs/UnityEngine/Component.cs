// Stand-in for Unity's Component, Transform, Behaviour and MonoBehaviour (lifecycle and coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Forwards lookups and names to the owning GameObject and runs Awake, OnEnable, OnDisable and
	/// OnDestroy through PlayerLoop as activation changes, with coroutines kept in PlayerLoop's
	/// list.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		/// <summary>
		/// A missing component of an attachable type is added and returned here, whereas Unity
		/// returns null.
		/// </summary>
		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		internal virtual void OnBecameActive()
		{
		}

		internal virtual void OnBecameInactive()
		{
		}

		internal virtual void DestroyNow()
		{
			m_Destroyed = true;
			if (m_GameObject != null)
				m_GameObject.m_Components.Remove(this);
		}
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform value, bool worldPositionStays)
		{
			if (m_Parent == value)
				return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 world = position;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = value;
			if (value != null)
				value.m_Children.Add(this);
			if (worldPositionStays)
				position = world;
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive)
				gameObject.PropagateActive(nowActive);
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public Vector3 position
		{
			// Sums local positions up the chain, ignoring parent rotation and scale, unlike Unity,
			// which applies both.
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 right
		{
			// Setter only, turning about z by the angle of x and y and ignoring z; Unity's right
			// also has a getter.
			set { localRotation = Quaternion.Euler(0f, 0f, (float)(Math.Atan2(value.y, value.x) * 180.0 / Math.PI)); }
		}

		internal void CopyLocal(Transform other)
		{
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_Running;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (!gameObject.activeInHierarchy || !m_Awoken)
					return;
				if (value)
					Enable();
				else
					Disable();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}

		internal override void OnBecameActive()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				PlayerLoop.CallMethod(this, "Awake", null);
			}
			if (m_Enabled && !m_Destroyed && gameObject.activeInHierarchy)
				Enable();
		}

		internal override void OnBecameInactive()
		{
			if (m_Enabled)
				Disable();
			StopAll();
		}

		void Enable()
		{
			if (m_Running)
				return;
			m_Running = true;
			PlayerLoop.s_Behaviours.Add(this);
			PlayerLoop.CallMethod(this, "OnEnable", null);
		}

		void Disable()
		{
			if (!m_Running)
				return;
			m_Running = false;
			PlayerLoop.s_Behaviours.Remove(this);
			PlayerLoop.CallMethod(this, "OnDisable", null);
		}

		internal virtual void StopAll()
		{
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
				return;
			if (m_Running)
				Disable();
			StopAll();
			if (m_Awoken)
				PlayerLoop.CallMethod(this, "OnDestroy", null);
			base.DestroyNow();
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = PlayerLoop.CallMethod(this, methodName, null) as IEnumerator;
			return routine == null ? null : StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			PlayerLoop.s_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in PlayerLoop.s_Coroutines.ToArray())
			{
				if (co.m_Owner == this && co.m_MethodName == methodName)
					co.Stop();
			}
		}

		internal override void StopAll()
		{
			foreach (Coroutine co in PlayerLoop.s_Coroutines.ToArray())
			{
				if (co.m_Owner == this)
					co.Stop();
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
