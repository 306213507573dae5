// Stand-in for Unity's GameObject: components, activation, SendMessage, and the two rules that
// replace the scene and the prefabs (GetComponent attaches what is missing; a newly attached
// component's empty public GameObject/Component fields, and the empty elements of the arrays it
// allocates for them, get child objects of their own; the joins a prefab makes inside itself are
// the scene's to give, through prefabJoins).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each object's component list and Transform tree, carries activation changes down to
	/// components and children, and copies hierarchies for Instantiate by mapping every original
	/// object to its copy before copying fields through that map.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		readonly Transform m_Transform;
		bool m_ActiveSelf = true;
		internal bool m_IsAsset;

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!isAsset)
				PlayerLoop.s_Objects.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_IsAsset || m_Destroyed)
					return false;
				Transform parent = m_Transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			bool nowActive = activeInHierarchy;
			if (wasActive != nowActive)
				PropagateActive(nowActive);
		}

		internal void PropagateActive(bool nowActive)
		{
			foreach (Component c in m_Components.ToArray())
			{
				if (nowActive)
					c.OnBecameActive();
				else
					c.OnBecameInactive();
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf)
					child.gameObject.PropagateActive(nowActive);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			FillEmptyFields(c);
			if (prefabJoins != null)
				prefabJoins(c);
			if (activeInHierarchy)
				c.OnBecameActive();
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			}
			return null;
		}

		static bool CanAttach(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
				&& type != typeof(Transform) && !type.ContainsGenericParameters;
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && CanAttach(type))
				c = AddComponent(type);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>
		/// When no active object below holds one, a missing component of an attachable type is
		/// added to this object itself, where Unity returns null.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			Component c = FindInChildren(typeof(T));
			if (c == null && CanAttach(typeof(T)))
				c = AddComponent(typeof(T));
			return (T)(object)c;
		}

		Component FindInChildren(Type type)
		{
			if (!activeInHierarchy && m_Transform.parent != null)
				return null;
			Component c = FindComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in m_Transform.m_Children)
			{
				c = child.gameObject.FindInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed)
					found.Add(t);
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed)
					found.Add(t);
			}
			foreach (Transform child in m_Transform.m_Children)
				child.gameObject.CollectInChildren(found, includeInactive);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// A name that no Behaviour defines is passed over silently here, whereas Unity's
		/// SendMessage by default logs an error for a message with no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in m_Components.ToArray())
			{
				if (c is Behaviour)
					PlayerLoop.CallMethod(c, methodName, value);
			}
		}

		// Rule 2: the scene or prefab would have linked each public GameObject/Component field.
		[ThreadStatic] static List<Type> s_Owners;

		/// <summary>Not Unity's: called with each component once attached, to join what its prefab joined (a button to its method).</summary>
		public static Action<Component> prefabJoins;

		// The field (and array element) rule 2 made this object for.
		Component m_LinkOwner;
		FieldInfo m_LinkField;
		int m_LinkIndex = -1;

		/// <summary>Not Unity's: a child rule 2 made for a field that no longer holds it (the code pointed the field at
		/// another widget); the scene never held it.</summary>
		public bool isLeftover
		{
			get
			{
				if (m_LinkField == null)
					return false;
				object value = m_LinkField.GetValue(m_LinkOwner);
				if (m_LinkIndex >= 0)
					value = value is Array array && m_LinkIndex < array.Length ? array.GetValue(m_LinkIndex) : null;
				return !(ReferenceEquals(value, this) || value is Component held && ReferenceEquals(held.m_GameObject, this));
			}
		}

		void FillEmptyFields(Component c)
		{
			if (!(c is Behaviour))
				return;
			if (s_Owners == null)
				s_Owners = new List<Type>();
			s_Owners.Add(c.GetType());
			try
			{
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.IsInitOnly)
						continue;
					object value = f.GetValue(c);
					if (value == null && IsLinkable(f.FieldType))
						f.SetValue(c, MakeLinked(f.FieldType, f.Name, c, f, -1));
					else if (value is Array array && IsLinkable(f.FieldType.GetElementType()))
					{
						for (int i = 0; i < array.Length; i++)
						{
							if (array.GetValue(i) == null)
								array.SetValue(MakeLinked(f.FieldType.GetElementType(), f.Name + "[" + i + "]", c, f, i), i);
						}
					}
				}
			}
			finally
			{
				s_Owners.RemoveAt(s_Owners.Count - 1);
			}
		}

		/// <summary>
		/// A type that any component now being filled is an instance of is refused, so a field of
		/// an owner's own type or base stays null rather than recursing without end.
		/// </summary>
		static bool IsLinkable(Type type)
		{
			return (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
				&& !s_Owners.Exists(o => type.IsAssignableFrom(o));
		}

		object MakeLinked(Type type, string name, Component owner, FieldInfo field, int index)
		{
			GameObject child = new GameObject(name);
			child.m_LinkOwner = owner;
			child.m_LinkField = field;
			child.m_LinkIndex = index;
			child.layer = layer;
			child.transform.SetParent(m_Transform, false);
			if (type == typeof(GameObject))
				return child;
			if (type == typeof(Transform))
				return child.transform;
			return child.AddComponent(type);
		}

		// Instantiate: a copy of the hierarchy and its components, links inside it pointing at the copies.
		internal static GameObject Clone(GameObject original, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(original, map);
			copy.name = original.name + "(Clone)";
			if (parent != null)
			{
				copy.m_Transform.m_Parent = parent;
				parent.m_Children.Add(copy.m_Transform);
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component src && !(src is Transform))
					CopyFields(src, (Component)pair.Value, map);
			}
			if (copy.activeInHierarchy)
				copy.PropagateActive(true);
			return copy;
		}

		static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.m_ActiveSelf = original.m_ActiveSelf;
			copy.layer = original.layer;
			copy.m_Transform.CopyLocal(original.m_Transform);
			map[original] = copy;
			map[original.m_Transform] = copy.m_Transform;
			foreach (Component c in original.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = copy;
				copy.m_Components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.m_Transform.m_Children)
			{
				if (child.gameObject.m_Destroyed)
					continue;
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.m_Transform.m_Parent = copy.m_Transform;
				copy.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return copy;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			// Any other value, such as an instance of a serializable class or a non-generic
			// collection, is shared by reference with the original, unlike Unity's Instantiate,
			// which gives serialized class values copies of their own.
			return value;
		}

		internal void DestroyNow()
		{
			if (m_Destroyed)
				return;
			if (activeInHierarchy)
				PropagateActive(false);
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in m_Components.ToArray())
				c.DestroyNow();
			m_Destroyed = true;
			PlayerLoop.s_Objects.Remove(this);
			if (m_Transform.m_Parent != null)
				m_Transform.m_Parent.m_Children.Remove(m_Transform);
			m_Transform.m_Parent = null;
		}
	}
}
