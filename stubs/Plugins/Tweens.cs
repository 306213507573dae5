// Stand-ins for the LeanTween and iTween plug-ins: tweens run over simulated time on a driver object,
// setting positions and scales, calling the update and completion callbacks. Easing is linear.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeInSine,
	easeInQuart,
	easeInQuint,
	easeInElastic,
	punch
}

public class LTDescr
{
	internal GameObject m_Target;
	internal float m_Time;
	internal float m_Passed;
	internal float m_From;
	internal float m_To;
	internal int m_Repeat = 1;
	internal Action<float> m_Apply;
	internal Action<float> m_OnUpdate;
	internal Action m_OnComplete;

	/// <summary>
	/// Ignored in this stub, so every tween runs linearly; LeanTween applies the chosen easing.
	/// </summary>
	public LTDescr setEase(LeanTweenType easeType)
	{
		return this;
	}

	/// <summary>
	/// Ignored here, so the tween ends after its repeat count; in LeanTween it makes the tween
	/// loop.
	/// </summary>
	public LTDescr setLoopClamp()
	{
		return this;
	}

	public LTDescr setRepeat(int repeat)
	{
		m_Repeat = repeat;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		m_OnUpdate = onUpdate;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		m_OnComplete = onComplete;
		return this;
	}

	// Advances the tween; true when it has ended.
	internal bool Advance(float dt)
	{
		if (!m_Target)
			return true;
		m_Passed += dt;
		float ratio = m_Time <= 0f ? 1f : Mathf.Clamp(m_Passed / m_Time, 0f, 1f);
		float val = m_From + (m_To - m_From) * ratio;
		m_Apply?.Invoke(ratio);
		m_OnUpdate?.Invoke(val);
		if (ratio < 1f)
			return false;
		// setRepeat(-1) loops forever in LeanTween, but here it ends after one pass, since -1
		// counts down to -2.
		if (--m_Repeat > 0)
		{
			m_Passed = 0f;
			return false;
		}
		m_OnComplete?.Invoke();
		return true;
	}
}

public class TweenDriver : MonoBehaviour
{
	static TweenDriver s_Driver;
	readonly List<Func<float, bool>> m_Tweens = new List<Func<float, bool>>();

	internal static void Run(Func<float, bool> advance)
	{
		if (!s_Driver)
			s_Driver = new GameObject("~TweenDriver").AddComponent<TweenDriver>();
		s_Driver.m_Tweens.Add(advance);
	}

	void Update()
	{
		foreach (Func<float, bool> advance in m_Tweens.ToArray())
		{
			bool done = true;
			try
			{
				done = advance(Time.deltaTime);
			}
			catch (Exception e)
			{
				PlayerLoop.LogException(e);
			}
			if (done)
				m_Tweens.Remove(advance);
		}
	}
}

public static class LeanTween
{
	static LTDescr Add(GameObject target, float time, float from, float to, Action<float> apply)
	{
		LTDescr d = new LTDescr { m_Target = target, m_Time = time, m_From = from, m_To = to, m_Apply = apply };
		TweenDriver.Run(d.Advance);
		return d;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		return Add(gameObject, time, from, to, null);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		return Add(gameObject, delayTime, 0f, 1f, null).setOnComplete(callback);
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.position;
		return Add(gameObject, time, 0f, 1f, r => t.position = Vector3.Lerp(from, to, r));
	}

	public static LTDescr move(GameObject gameObject, Vector2 to, float time)
	{
		return move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = t.localPosition.x;
		return Add(gameObject, time, 0f, 1f, r => t.localPosition = new Vector3(Mathf.Lerp(from, to, r), t.localPosition.y, t.localPosition.z));
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		float from = t.localPosition.y;
		return Add(gameObject, time, 0f, 1f, r => t.localPosition = new Vector3(t.localPosition.x, Mathf.Lerp(from, to, r), t.localPosition.z));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3 from = t.localScale;
		return Add(gameObject, time, 0f, 1f, r => t.localScale = Vector3.Lerp(from, to, r));
	}
}

public class iTween
{
	public enum EaseType
	{
		linear,
		easeOutQuint,
		easeInOutCirc
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		bool local = args["islocal"] is bool b && b;
		Vector3 from = local ? t.localPosition : t.position;
		Vector3 to = args["position"] is Vector3 p ? p : from;
		if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
		Run(target, args, r =>
		{
			if (local)
				t.localPosition = Vector3.Lerp(from, to, r);
			else
				t.position = Vector3.Lerp(from, to, r);
		});
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		// Turns nothing in this stub: only the clock, delay, looping and completion message run.
		// iTween rotates the object.
		Run(target, args, null);
	}

	static void Run(GameObject target, Hashtable args, Action<float> apply)
	{
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		float delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		bool loop = args["looptype"] is string looptype && looptype != "none";
		string onComplete = args["onComplete"] as string ?? args["oncomplete"] as string;
		GameObject completeTarget = (args["onCompleteTarget"] ?? args["oncompletetarget"]) as GameObject ?? target;
		float passed = 0f;
		TweenDriver.Run(dt =>
		{
			if (!target)
				return true;
			passed += dt;
			float r = time <= 0f ? 1f : Mathf.Clamp((passed - delay) / time, 0f, 1f);
			apply?.Invoke(r);
			if (r < 1f)
				return false;
			if (loop)
			{
				passed = delay;
				return false;
			}
			if (onComplete != null && completeTarget)
				completeTarget.SendMessage(onComplete);
			return true;
		});
	}
}
