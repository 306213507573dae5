// Stand-in for NGUI's widgets: each holds the values the game sets; nothing is drawn. A press reaches
// a widget as NGUI's UICamera sends it, as the message "OnClick".
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	public int width = 100;
	public int height = 100;

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public float alpha
	{
		get { return m_Color.a; }
		set { m_Color.a = value; }
	}

	/// <summary>
	/// Does nothing in this stub; NGUI's resizes the widget to its sprite's or texture's pixel
	/// size.
	/// </summary>
	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string m_Text = string.Empty;
	public Color effectColor;
	public FontStyle fontStyle;
	public Color gradientTop;
	public Color gradientBottom;

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? string.Empty; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool m_IsEnabled = true;

	public bool isEnabled
	{
		get { return m_IsEnabled; }
		set { m_IsEnabled = value; }
	}

	void OnClick()
	{
		if (m_IsEnabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public int sortingOrder;
	public Vector2 clipOffset;
	public bool InstantLateUpdate;
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
}

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int numberOfSteps;
	[SerializeField] float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (numberOfSteps > 1)
				v = (float)System.Math.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == m_Value)
				return;
			m_Value = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
}

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	public void UpdatePosition()
	{
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
	}
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string m_Value = string.Empty;

	public string value
	{
		get { return m_Value; }
		set { m_Value = value ?? string.Empty; }
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool optionCanBeNone;
	[SerializeField] bool m_Value;

	public bool value
	{
		get { return m_Value; }
		set { Set(value); }
	}

	public void Set(bool state)
	{
		if (m_Value == state)
			return;
		m_Value = state;
		EventDelegate.Execute(onChange);
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>
	/// Plays nothing and returns null here; NGUI's plays the clip and returns its AudioSource.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		return null;
	}
}

public class UIDrawCall : MonoBehaviour
{
	/// <summary>
	/// Empty in this stub; NGUI's destroys the inactive draw calls.
	/// </summary>
	public static void ReleaseInactive()
	{
	}
}
