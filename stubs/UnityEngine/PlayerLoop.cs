// Stand-in for Unity's player loop: steps frames in simulated time (Start, FixedUpdate once a frame, Update, coroutines,
// LateUpdate, end of frame, deferred Destroy). The player program and the tests drive it.
// An exception thrown from a callback or a coroutine is logged to standard error and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the live objects, the enabled behaviours and the running coroutines in static lists
	/// that Component and GameObject fill, and each Step walks them phase by phase over copies, so
	/// callbacks may enable, disable or start things without breaking the walk. Destroy requests
	/// made inside a frame wait in a queue that Step empties at its end, and Reset clears the
	/// lists, the clock and the random seed.
	/// </summary>
	public static class PlayerLoop
	{
		internal static readonly HashSet<GameObject> s_Objects = new HashSet<GameObject>();
		internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_ToDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Simulated seconds per frame.</summary>
		public static float StepSeconds = 1f / 30f;

		/// <summary>Every exception a callback or coroutine threw, in order.</summary>
		public static readonly List<Exception> LoggedExceptions = new List<Exception>();

		static bool s_InFrame;

		/// <summary>Every live GameObject of the scene.</summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			return new List<GameObject>(s_Objects);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			s_InFrame = true;
			try
			{
				Time.Advance(StepSeconds);
				WWW.WaitForPending();

				foreach (Behaviour b in s_Behaviours.ToArray())
				{
					if (!b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
					{
						b.m_Started = true;
						object r = CallMethod(b, "Start", null);
						if (r is IEnumerator routine && b is MonoBehaviour mb)
							mb.StartCoroutine(routine);
					}
				}
				foreach (Behaviour b in s_Behaviours.ToArray())
				{
					if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
						CallMethod(b, "FixedUpdate", null);
				}
				foreach (Behaviour b in s_Behaviours.ToArray())
				{
					if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
						CallMethod(b, "Update", null);
				}
				ResumeCoroutines(false);
				foreach (Behaviour b in s_Behaviours.ToArray())
				{
					if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
						CallMethod(b, "LateUpdate", null);
				}
				ResumeCoroutines(true);
			}
			finally
			{
				s_InFrame = false;
			}
			FlushDestroyed();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
				Step();
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds * Math.Max(Time.timeScale, 0.0001f);
			int frames = 0;
			while (Time.time < end && frames++ < 1000000)
				Step();
		}

		/// <summary>Runs frames until no request has been started or pending for quietSeconds of simulated time.</summary>
		public static void RunUntilIdle(float quietSeconds = 1f, float maxSeconds = 120f)
		{
			float quiet = 0f;
			float spent = 0f;
			int lastCount = WWW.s_Started;
			while (quiet < quietSeconds && spent < maxSeconds)
			{
				Step();
				spent += StepSeconds;
				if (WWW.s_Started != lastCount || WWW.s_Pending.Count > 0)
				{
					lastCount = WWW.s_Started;
					quiet = 0f;
				}
				else
				{
					quiet += StepSeconds;
				}
			}
		}

		/// <summary>Destroys every object and resets time: a fresh scene.</summary>
		public static void Reset()
		{
			foreach (GameObject go in new List<GameObject>(s_Objects))
			{
				if (go.transform.parent == null)
					go.DestroyNow();
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_ToDestroy.Clear();
			LoggedExceptions.Clear();
			WWW.WaitForPending();
			WWW.s_Pending.Clear();
			Time.ResetClock();
			Random.Reseed();
			Application.isQuitting = false;
		}

		internal static int s_PassId;

		static void ResumeCoroutines(bool endOfFrame)
		{
			int pass = ++s_PassId;
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
					continue;
				if (co.IsReady(endOfFrame, pass))
					co.Step();
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void DestroyLater(Object obj)
		{
			if (!s_ToDestroy.Contains(obj))
				s_ToDestroy.Add(obj);
			if (!s_InFrame)
				FlushDestroyed();
		}

		static void FlushDestroyed()
		{
			while (s_ToDestroy.Count > 0)
			{
				Object obj = s_ToDestroy[0];
				s_ToDestroy.RemoveAt(0);
				if (obj is GameObject go)
					go.DestroyNow();
				else if (obj is Component c)
					c.DestroyNow();
			}
		}

		public static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			LoggedExceptions.Add(e);
			Console.Error.WriteLine(e.ToString());
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			s_Methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a method by name, private ones too, as Unity's messages do; returns its result.</summary>
		public static object CallMethod(object target, string name, object value)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Waiting;
		float m_WakeTime;
		int m_YieldFrame;
		int m_YieldPass;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Stack.Clear();
		}

		internal bool IsReady(bool endOfFrame, int pass)
		{
			if (m_Waiting is WaitForEndOfFrame)
				return endOfFrame && m_YieldPass < pass;
			if (endOfFrame)
				return false;
			if (m_Waiting == null)
				return m_YieldFrame < Time.frameCount;
			if (m_Waiting is WaitForSeconds)
				return Time.time >= m_WakeTime;
			if (m_Waiting is Coroutine co)
				return co.m_Done;
			if (m_Waiting is WWW www)
				return www.isDone;
			// Any other yielded value resumes at the next pass that is not end of frame, so a
			// coroutine started in Start or Update that yields, say, a number resumes in the same
			// frame, unlike Unity, which waits for the next frame as with null.
			return true;
		}

		internal void Step()
		{
			while (!m_Done)
			{
				if (!m_Owner || !m_Owner.gameObject.activeInHierarchy)
				{
					Stop();
					return;
				}
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					PlayerLoop.LogException(e);
					Stop();
					return;
				}
				// Its own step deactivated or destroyed its owner: it is stopped.
				if (m_Done)
					return;
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
						m_Done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Waiting = current;
				m_YieldFrame = Time.frameCount;
				m_YieldPass = PlayerLoop.s_PassId;
				if (current is WaitForSeconds wait)
					m_WakeTime = Time.time + wait.m_Seconds;
				return;
			}
		}
	}
}
