/*
 * Shows one clan chat message in a reusable scroll row and offers chat-ban and server-ban popups
 * for its sender. UpdateData and SetData both store the ChatData and apply the same colour-option
 * filter before setting the label.
 */
using UnityEngine;

public class ClanChatLine : UIReuseScrollViewCell {
    [HideInInspector]
    public bool m_isUse = false;

    public UILabel m_MessageLabel;

    private ChatData m_pClanChatData = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellData pItemCellData = CellData as ItemCellData;

        if (pItemCellData == null) {
            return;
        }

        m_pClanChatData = pItemCellData.m_pClanChatData;
        
        string strContent = m_pClanChatData.m_Message;
        // When the ChatColor option is off, bracketed six-hex-digit colour codes such as [ff0000]
        // are removed from the message, case-insensitively; when it is on, the text is shown as
        // received.
        if (Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.ChatColor) == true)
        { }
        else
            strContent = System.Text.RegularExpressions.Regex.Replace(m_pClanChatData.m_Message, @"\[[0-9a-f]{6}\]", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        m_MessageLabel.text = strContent;
    }

    public void SetData(ChatData _pClanChatData) {
        m_pClanChatData = _pClanChatData;
        string strContent = m_pClanChatData.m_Message;
        if(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.ChatColor) == true)
        { }
        else
            strContent = System.Text.RegularExpressions.Regex.Replace(m_pClanChatData.m_Message, @"\[[0-9a-f]{6}\]", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        m_MessageLabel.text = strContent;
    }

    void ClickBanBtn() {
        // A message whose user ID is "-1" opens no ban popup.
        if (m_pClanChatData.m_UserID == "-1")
            return;
        // The popup text is a format template fetched from ErrorList, with the message itself
        // inserted.
        string sPopupTxt = string.Format(ErrorList.GetErrorText(106), m_pClanChatData.m_Message);
        // The sender's ID is stored on the message box manager before the popup is queued. This
        // handler and ClickServerBanBtn differ only in the message type they pass.
        Main.m_MessageBoxManager.m_BanChatUserID = m_pClanChatData.m_UserID;
        Main.m_MessageBoxManager.Add_Message(GameMessageType.BanChat, sPopupTxt);        
    }

    void ClickServerBanBtn()
    {
        if (m_pClanChatData.m_UserID == "-1")
            return;
        string sPopupTxt = string.Format(ErrorList.GetErrorText(106), m_pClanChatData.m_Message);
        Main.m_MessageBoxManager.m_BanChatUserID = m_pClanChatData.m_UserID;
        Main.m_MessageBoxManager.Add_Message(GameMessageType.ServerBanChat, sPopupTxt);
    }
}
