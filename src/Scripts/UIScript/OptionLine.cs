/*
 * Links one option row's on/off toggle to its m_isEnable flag and turns it into the "1"/"0" text
 * that the options window saves and loads.
 */
using UnityEngine;

public class OptionLine : MonoBehaviour {

    public OptionTypeIndex  m_OptionTypeIndex;
    public UILabel          m_Text;
    public UIToggle         m_OnOffToggle;

    public UISlider         m_UseTimingSlider;

    public bool             m_isEnable;

    /// <summary>
    /// Runs on every toggle change. It sends the new state through SetIntValue so that m_isEnable
    /// follows the toggle.
    /// </summary>
    public void ClickCheck()
    {
        if (m_OnOffToggle.value == true)
        {
            SetIntValue(1);
        }
        else
        {
            SetIntValue(0);
        }
    }

    // Use this for initialization
    void Start () 
    {
        // The handlers are attached at Start, so toggle or slider changes made before Start do not
        // reach them.
        EventDelegate.Add(m_UseTimingSlider.onChange, OnValueChanged);
        EventDelegate.Add(m_OnOffToggle.onChange, ClickCheck);
    }
    // Update is called once per frame
	void Update () 
    {
	}
    public void OnValueChanged()
    {
        print(m_UseTimingSlider.value);
    }

    /// <summary>
    /// Only 1 turns the option on; 0 or any other number turns it off. The toggle is set again as
    /// well, so a value loaded from a file shows on screen.
    /// </summary>
    public void SetIntValue(int _Enable)
    {
        if (_Enable == 1)
        {
            m_isEnable = true;
            m_OnOffToggle.value = true;
        }
        else
        {
            m_isEnable = false;
            m_OnOffToggle.value = false;
        }
    }
    /// <summary>
    /// Reads the toggle, not m_isEnable, so the saved text follows what is on screen.
    /// </summary>
    public string GetIntValue()
    {
        if (m_OnOffToggle.value == true)
        {
            return "1";
        }
        else
        {
            return "0";
        }
    }
}
