/*
 * Edits one character's auto-skill settings, which are three on/off toggles and a timing slider,
 * saved and restored as one comma-separated string. SetStateString fills the controls from such a
 * string and GetCurStateString builds it back. The click and slider handlers only print current
 * values to the log.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using System;
using System.Globalization;
using Soomla.Highway;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent( typeof( BoxCollider ) )]
public class CharAutoSkillSlot : MonoBehaviour
{
    public UISprite     m_SkillIconSprite;
    public UISlider     m_UseTimingSlider;
    public UIToggle[]   m_AutoToggle = new UIToggle[3];
    // Use this for initialization
    void Start ()
    {
        // Registers OnValueChanged so that every slider change is printed.
        EventDelegate.Add( m_UseTimingSlider.onChange, OnValueChanged );
    }
	
	// Update is called once per frame
	void Update ()
    {
    }
	

    public void SetStateString( string _StateString )
    {
        // Expects at least four parts: three toggle flags, then the slider value. Fewer parts
        // throw an index error, and a non-integer flag throws in int.Parse.
        string[]		AutoState = _StateString.Split( ',' );

        for ( int i = 0; i < 3; ++i )
        {
            if ( int.Parse( AutoState[i] ) == 1 )
            {
                m_AutoToggle[i].value = true;
            }
            else
            {
                m_AutoToggle[i].value = false;
            }
        }
        // Invariant culture matches the format GetCurStateString writes, so '.' is the decimal
        // point in any locale.
        m_UseTimingSlider.value = float.Parse( AutoState[3], CultureInfo.InvariantCulture );

    }

    public string GetCurStateString()
    {
        string	_StateString = string.Empty;
        // Writes one flag per toggle, then the slider: on, off, on with 0.5 gives "1,0,1,0.5".
        for ( int i = 0; i < m_AutoToggle.Length; ++i )
        {
            if ( m_AutoToggle[i].value == true )
            {
                _StateString += "1,";
            }
            else
            {
                _StateString += "0,";
            }
        }
        // Invariant culture never writes a decimal comma that would break the split when the
        // string is loaded.
        _StateString += m_UseTimingSlider.value.ToString( CultureInfo.InvariantCulture );
        return _StateString;
    }

    public void ClickNorCheck()
    {
        print( m_AutoToggle[0].value );        
    }

    public void ClickRaidCheck()
    {
        print( m_AutoToggle[1].value );
    }

    public void ClickPVPCheck()
    {
        print( m_AutoToggle[2].value );
    }

    public void OnValueChanged()
    {
        print( m_UseTimingSlider.value );
    }
}
