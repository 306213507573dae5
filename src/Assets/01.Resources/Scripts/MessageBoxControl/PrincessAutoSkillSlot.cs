/*
 * Converts a skill slot's three toggles and slider to and from one comma-separated string:
 * SetStateString reads it into the controls, GetCurStateString writes the same format back, and
 * the other handlers only print values.
 */
using UnityEngine;
using System.Globalization;

public class PrincessAutoSkillSlot : MonoBehaviour {

    public UISprite m_SkillIconSprite;
    public UIToggle[] m_AutoToggle = new UIToggle[3];
    public UISlider m_UseTimingSlider;

    void Start()
    {
        // Subscribes OnValueChanged so that each slider change prints the new value.
        EventDelegate.Add(m_UseTimingSlider.onChange,OnValueChanged);
    }
    void Update()
    {
    }
    public void SetStateString(string _StateString)
    {
        // The string needs at least four fields, or indexing throws; "1,0,1,0.5" turns toggles 0
        // and 2 on, toggle 1 off, and sets the slider to 0.5.
        string[] StateSplit = _StateString.Split(',');
        for(int i = 0; i < 3; i++)
        {
            if(int.Parse(StateSplit[i])==1)
            {
                m_AutoToggle[i].value = true;
            }
            else
            {
                m_AutoToggle[i].value = false;
            }
        }
        m_UseTimingSlider.value = float.Parse(StateSplit[3], CultureInfo.InvariantCulture);
    }

    public string GetCurStateString()
    {
        string stateString = string.Empty;

        for (int i = 0; i < m_AutoToggle.Length; i++)
        {
            if (m_AutoToggle[i].value)
            {
                stateString += "1,";
            }
            else
            {
                stateString += "0,";
            }
        }

        // Invariant culture keeps the decimal point as ".", matching the parse in SetStateString.
        stateString += m_UseTimingSlider.value.ToString(CultureInfo.InvariantCulture);
        return stateString;
    }

    public void ClickNorCheck()
    {
        print(m_AutoToggle[0].value);
    }
    public void ClickRaidCheck()
    {
        print(m_AutoToggle[1].value);
        
    }
    public void ClickPVPCheck()
    {
        print(m_AutoToggle[2].value);
    }

    public void OnValueChanged()
    {
        print(m_UseTimingSlider.value);
    }
}
