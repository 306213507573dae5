// Stand-in for Unity's UnityEngine.Object: names, the destroyed-equals-null rule, Destroy and Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroy here removes the object at once when called outside PlayerLoop.Step, unlike Unity,
	/// which always waits until the end of the frame.
	/// </summary>
	public class Object
	{
		string m_Name = string.Empty;
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : (other == null && m_Destroyed);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj)
		{
			if (obj)
				PlayerLoop.DestroyLater(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
				return GameObject.Clone(go, null);
			if (original is Component c)
				return GameObject.Clone(c.gameObject, null).GetComponent(c.GetType());
			return original;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}
	}
}
