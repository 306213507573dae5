/*
 * Lets the user enter an ID that is saved to the local file "UDID" and handed to the login window;
 * the window also shows the device's OpenUDID value. InitGUI must run first, and its guard makes
 * repeat calls do nothing.
 */
using UnityEngine;

public class UDIDLoginWindow : MonoBehaviour
{
    bool m_InitGUI = false;
    NGUI_MyPanelManager m_MainPanel;
    UIInput m_NameInput;
    UILabel m_CurDeviceUDIDLabel;
    bool m_isSendMessage;
    public bool m_isVisible = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(8260);
        m_NameInput = NGUI_IDManager.FindInID<UIInput>(8261);
        m_CurDeviceUDIDLabel = NGUI_IDManager.FindInID<UILabel>(8266);

        NGUI_IDManager.SetButtonEvent(8262, gameObject, "ClickOK");
        NGUI_IDManager.SetButtonEvent(8263, gameObject, "CloseWindow");

        NGUI_IDManager.SetButtonEvent(8264, gameObject, "OpenWindow");
    }

    public void OpenWindow()
    {
        // If the file read returns a saved ID, it is pre-filled with surrounding whitespace
        // trimmed.
        string _GoogleID = Main.m_FileIO.readStringFromFile("UDID");
        if(_GoogleID != null)
        {
            m_NameInput.value = _GoogleID.Trim();
        }
        m_CurDeviceUDIDLabel.text = string.Format("UDID : {0}", OpenUDID.GetUDID());
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    void ClickOK()
    {
        // Only an empty string is refused, so whitespace-only input passes. The file gets the
        // untrimmed text, while the login window gets the trimmed one.
        if (m_NameInput.value != string.Empty)
        {
            Main.m_FileIO.writeStringToFile(m_NameInput.value,"UDID");
            Main.m_LoginWindow.m_GoogleID = m_NameInput.value.Trim();
            CloseWindow();
            Main.m_LoginWindow.OpenWindow(true);
        }
    }
}
