/*
 * Sizes a puzzle mask from its sprite and fits four edge sprites around it. The center sprite is
 * set and sized first. The right, top and bottom edges are then placed from that size. Last, the
 * whole slot moves to the given local position.
 */
using UnityEngine;

public class PuzzleMaskSlot : MonoBehaviour
{
	
public UISprite m_c;
public UISprite m_l;
public UISprite m_r;
public UISprite m_t;
public UISprite m_b;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void SetMask(string _MaskName, int _X , int _Y)
	{
		m_c.spriteName = _MaskName;
		// Resizes the center to the sprite's own pixel size. The edge math below reads this width
		// and height, so it must run first.
		m_c.MakePixelPerfect();

		Vector3 RightPos = m_r.gameObject.transform.localPosition;
		RightPos.x = m_c.width;
		m_r.gameObject.transform.localPosition = RightPos;
		
		m_t.width = m_c.width;
		m_b.width = m_c.width;

		Vector3 BottomPos = m_b.gameObject.transform.localPosition;
		// Local y grows upward, so the bottom edge goes at minus the height. For example, a
		// 64-pixel-tall mask puts it at y = -64.
		BottomPos.y = - m_c.height;
		m_b.gameObject.transform.localPosition = BottomPos;

		this.gameObject.transform.localPosition = new Vector3(_X , _Y , 0);

	}

	// Update is called once per frame
	void Update ()
	{
	
	}

}
