/*
 * Tints a sky background, a cloud material and two town textures (day and night) according to the
 * hour of the day. Start fills two 24-entry color tables, one sky tint and one star alpha per
 * hour. InitGUI must run first: it finds the widgets and snaps the time to the current wall-clock
 * hour through Main.m_SkyManager. After that, Update resyncs to the clock every 60 seconds. Each
 * frame it moves the drawn hour toward the target hour and blends the colors of the two hours
 * around it.
 */
using UnityEngine;
using System;

public class SkyManager : MonoBehaviour
{						
	/// <summary>
	/// Sky tint per hour, indexed 0–23. The drawn color is always a blend of two neighbouring
	/// entries, so each entry is the exact color at that whole hour.
	/// </summary>
	Color32[]			m_TimeColor = new Color32[24];	
	/// <summary>
	/// Only the alpha varies: 255 at night, falling to 0 at hour 12. It sets how much of the night
	/// texture shows and, inverted, the day texture.
	/// </summary>
	Color32[]			m_StarTimeColor = new Color32[24];

	/// <summary>
	/// Hour the sky is moving toward. AddCurTime can push it past 24, so it is compared modulo 24.
	/// </summary>
	float				m_fTargetTime;
	public DateTime		m_LastCheckTime;

	/// <summary>
	/// Hour currently drawn, kept in the range 0–24. Update advances it toward m_fTargetTime.
	/// </summary>
	float				m_fCurTime;
	/// <summary>
	/// Seconds left until the next resync with the wall clock. It counts down in Update.
	/// </summary>
	float 				m_UpdateTime = 60.0f;	

	UISprite			m_SkyBGSprite;
	Renderer			m_CloudSprite;
    UITexture			m_TownNightTexture;
    UITexture			m_TownDayTexture;
	UILabel				m_CurDayLabel;

    public bool	        m_LobbySkyBGUpdate = false;

    bool		        m_InitGUI = false;

    /// <summary>
    /// Forces one redraw in Update even when the drawn hour already matches the target, for example
    /// right after SetCurTime sets both to the same value.
    /// </summary>
    bool                m_UpdateOnce = false;

    GameObject          m_DayObjRoot;

    GameObject          m_ShowRoot;

    /// <summary>
    /// Runs only once. It finds widgets by fixed NGUI ids, then sets the time to the current hour.
    /// Update does nothing until this has set m_InitGUI.
    /// </summary>
    public void InitGUI()
	{
		if( m_InitGUI )
			return;
		m_InitGUI = true;

		m_SkyBGSprite		= NGUI_IDManager.FindInID<UISprite>(8001);
		m_TownNightTexture  = NGUI_IDManager.FindInID<UITexture>(8002);
        m_TownDayTexture	= NGUI_IDManager.FindInID<UITexture>(8005);
        m_CurDayLabel		= NGUI_IDManager.FindInID<UILabel>( 8003 );
		m_CloudSprite		= NGUI_IDManager.FindInID<Renderer>( 8004 );

        m_DayObjRoot        = NGUI_IDManager.FindInID<Transform>(8006).gameObject;

        System.DateTime dateStart = System.DateTime.Now;
        Main.m_SkyManager.SetCurTime(dateStart.Hour);

        m_LastCheckTime = System.DateTime.Now;

        m_ShowRoot = NGUI_IDManager.FindInID<Transform>(8007).gameObject;
    }

	void Start()
	{
		m_TimeColor[0] = new Color32(53,53,53,255);
		m_TimeColor[1] = new Color32(53,53,53,255);
		m_TimeColor[2] = new Color32(53,53,53,255);
		m_TimeColor[3] = new Color32(10,10,10,255);
		m_TimeColor[4] = new Color32(62,31,56,255);
		m_TimeColor[5] = new Color32(112,45,80,255);
		m_TimeColor[6] = new Color32(191,82,138,255);
		m_TimeColor[7] = new Color32(255,156,207,255);
		m_TimeColor[8] = new Color32(255,202,230,255);
		m_TimeColor[9] = new Color32(255,255,255,255);
		m_TimeColor[10] = new Color32(255,255,255,255);
		m_TimeColor[11] = new Color32(255,255,255,255);
		m_TimeColor[12] = new Color32(255,255,255,255);
		m_TimeColor[13] = new Color32(255,255,255,255);
		m_TimeColor[14] = new Color32(255,255,255,255);
		m_TimeColor[15] = new Color32(255,255,255,255);
		m_TimeColor[16] = new Color32(255,255,255,255);
		m_TimeColor[17] = new Color32(255,154,181,255);
		m_TimeColor[18] = new Color32(255,122,158,255);
		m_TimeColor[19] = new Color32(251,92,135,255);
		m_TimeColor[20] = new Color32(148,75,134,255);
		m_TimeColor[21] = new Color32(53,53,53,255);
		m_TimeColor[22] = new Color32(53,53,53,255);
		m_TimeColor[23] = new Color32(53,53,53,255);

		m_StarTimeColor[0] = new Color32(255,255,255,255);
		m_StarTimeColor[1] = new Color32(255,255,255,255);
		m_StarTimeColor[2] = new Color32(255,255,255,255);
		m_StarTimeColor[3] = new Color32(255,255,255,255);
		m_StarTimeColor[4] = new Color32(255,255,255,225);
		m_StarTimeColor[5] = new Color32(255,255,255,200);
		m_StarTimeColor[6] = new Color32(255,255,255,175);
		m_StarTimeColor[7] = new Color32(255,255,255,80);
		m_StarTimeColor[8] = new Color32(255,255,255,40);
		m_StarTimeColor[9] = new Color32(255,255,255,20);
		m_StarTimeColor[10] = new Color32(255,255,255,10);
		m_StarTimeColor[11] = new Color32(255,255,255,5);
		m_StarTimeColor[12] = new Color32(255,255,255,0);
		m_StarTimeColor[13] = new Color32(255,255,255,5);
		m_StarTimeColor[14] = new Color32(255,255,255,7);
		m_StarTimeColor[15] = new Color32(255,255,255,15);
		m_StarTimeColor[16] = new Color32(255,255,255,30);
		m_StarTimeColor[17] = new Color32(255,255,255,100);
		m_StarTimeColor[18] = new Color32(255,255,255,125);
		m_StarTimeColor[19] = new Color32(255,255,255,150);
		m_StarTimeColor[20] = new Color32(255,255,255,175);
		m_StarTimeColor[21] = new Color32(255,255,255,200);
		m_StarTimeColor[22] = new Color32(255,255,255,225);
		m_StarTimeColor[23] = new Color32(255,255,255,255);
	}

	public int GetCurTime()
	{
		return (int)m_fTargetTime;
	}

	/// <summary>
	/// Sets the target and the drawn hour together, so the sky jumps with no animation. For
	/// example, 25 gives a target of 25 and a drawn hour of 1.
	/// </summary>
	public void SetCurTime( int _Time )
	{
		m_fTargetTime	= _Time;

		m_fCurTime		= _Time%24;
        m_UpdateOnce = true;

        UpdateCurDayLabel();
	}

    public void UpdateCurDayLabel()
    {
    }

    /// <summary>
    /// Moves only the target. Update then walks the drawn hour forward to it at no more than 0.05
    /// hour per frame.
    /// </summary>
    public void AddCurTime(float _AddTime)
	{
		m_fTargetTime	+= _AddTime;
        UpdateCurDayLabel();
    }

	/// <summary>
	/// Turns the clock into a fractional hour. For example, 14:30 gives 14.5.
	/// </summary>
	private void UpdateClicntTimeSky()
	{
		System.DateTime dateStart				= System.DateTime.Now;
		m_fTargetTime							= dateStart.Hour + dateStart.Minute/60.0f;
	}
	
	void Update()
	{
		if( !m_InitGUI )
			return;
		if( !this.gameObject.activeSelf )
			return;

		// Every 60 seconds of active frames, the time snaps back to the whole wall-clock hour and
		// the countdown restarts.
		m_UpdateTime -= Time.deltaTime;
		if( m_UpdateTime < 0.0f )
		{
            m_UpdateTime = 60.0f;

			TimeSpan CurTimeSpan	= DateTime.Now - m_LastCheckTime;
			double TotalSecond		= CurTimeSpan.TotalSeconds;
			System.DateTime dateStart	= System.DateTime.Now;
			
			Main.m_SkyManager.SetCurTime(dateStart.Hour);
			m_LastCheckTime = DateTime.Now;

            m_UpdateOnce = true;

            int stepSec = (int)dateStart.Hour % 2;
        }

        // Animates only while the drawn hour is more than 0.1 hour off the target (modulo 24), or
        // when a redraw has been forced.
        if( Mathf.Abs( (float)(m_fTargetTime%24) - m_fCurTime ) > 0.1f || m_UpdateOnce )
		{
            m_UpdateOnce = false;

            UpdateCurDayLabel();

            // The step is capped at 0.05 hour and always goes forward, so a target behind the
            // drawn hour is reached by wrapping past 24 to 0.
            m_fCurTime	+= Mathf.Min(Time.deltaTime*(float)(1), 0.05f);
			if( m_fCurTime > 24 )
				m_fCurTime = 0;
			
			// Time1 is the hour below and Time2 the hour above. For example, 6.5 gives 6 and 7
			// with a ratio of 0.5, so the color is halfway between entries 6 and 7. At exactly 6.0
			// both are 6. Above 23, Time2 wraps to 0.
			int Time1 = (int)m_fCurTime; 
			int Time2 = (int)( m_fCurTime + 0.99999f );
			if( Time2 >= 24 )
				Time2 = 0;
			
			float fRatio = m_fCurTime - (int)m_fCurTime;

			m_SkyBGSprite.color		= Color32.Lerp(m_TimeColor[Time1], m_TimeColor[Time2], fRatio );
			m_CloudSprite.material.color		= Color32.Lerp(m_TimeColor[Time1], m_TimeColor[Time2], fRatio );

			Color StarTime		= Color32.Lerp(m_StarTimeColor[Time1], m_StarTimeColor[Time2], fRatio );
            // Converted to Color, so the alpha is in 0–1. The day and night textures always add up
            // to full opacity.
            m_TownDayTexture.alpha = 1.0f - StarTime.a;

            m_TownNightTexture.alpha		= StarTime.a;

            // Day objects show only while the star alpha is under 0.2. For example, hour 8 (40/255
            // ≈ 0.16) shows them, while hour 7 (80/255 ≈ 0.31) hides them.
            if (StarTime.a < 0.2f)
			{
                m_DayObjRoot.SetActive(true);
            }
            else
            { 
                m_DayObjRoot.SetActive(false);
            }
		}
    }
}
