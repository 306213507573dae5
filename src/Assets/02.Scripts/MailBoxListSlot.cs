/*
 * Draws one row of the mailbox list inside a reusable scroll view: the mail's type icon, a
 * localized message, the sender, the send time, and the reward icon and count. The scroll view
 * hands each visible cell its data through UpdateData, which stores the mail and renders it. The
 * row button then either claims the reward through the mailbox window or, for plain mail, opens
 * the message reader. A mail type the switch does not handle leaves the icons and message from
 * whatever mail the reused cell last showed.
 */
using UnityEngine;

public class MailBoxListSlot : UIReuseScrollViewCell
{
  [HideInInspector]
  public bool m_isUse = false;


  public UISprite m_MailTypeSprite;
  public UILabel m_SenderLabel;
  public UILabel m_MessageLabel;
  public UILabel m_SendTimeLabel;
  public UISprite m_RewardTypeSprite;
  public UILabel m_RewardCntLabel;

  /// <summary>
  /// The mail this cell currently shows; each UpdateData or SetData replaces it, and the click
  /// handler reads it.
  /// </summary>
  MailBoxData m_pMailBoxData;

  public override void UpdateData(IReuseCellData CellData)
  {
      // Cell data of any other type is ignored, and the row keeps its previous content.
      ItemCellData pCell = CellData as ItemCellData;
      if (pCell == null)
          return;

      m_pMailBoxData = pCell.m_pMailBoxData;
      SetData(m_pMailBoxData);
  }

  // Use this for initialization
  void Start()
  {

  }
 
  // Update is called once per frame
  void Update()
  {
  }


  #region UserInteract Fucntion


  public void ClickGetRewardBtn()
  {
    // Only the exact type "Mail" opens the reader; every other type, unknown ones included, goes
    // straight to the reward claim.
    if (m_pMailBoxData.m_MailType != "Mail")
    {
      Main.m_MailBoxWindow.ClickGetRewardBtn(m_pMailBoxData);
    }
    else
    {
      Main.m_MailMessageWindow.OpenWindow(m_pMailBoxData);
    }
  }
  #endregion

  #region GameFucntion

  void UpdateWindow()
  {
    // Each case sets the type icon, a localized message looked up by a fixed id, and the reward
    // icon; the id and icon pairings live only in this switch.
    switch (m_pMailBoxData.m_MailType)
    {
        case "RaidReward":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon5";
                    // The raid, raid ticket and password chest messages insert m_TempValue into
                    // the text's {0} placeholder.
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(226), m_pMailBoxData.m_TempValue);
                    m_RewardTypeSprite.spriteName = "loby_icon_medal";
                    break;
                }
		case "RaidLastHitReward":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon5";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(227), m_pMailBoxData.m_TempValue);
                    m_RewardTypeSprite.spriteName = "loby_icon_medal";
                    break;
                }
		case "DayRaidTicket":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(228), m_pMailBoxData.m_TempValue);
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
		case "PasswordChestReward":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon2";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(229), m_pMailBoxData.m_TempValue);
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
		case "LosePvP":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon3";
                    // No arguments are passed here, so the looked-up text must contain no {n}
                    // placeholder, or string.Format throws a FormatException.
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(230));
                    m_RewardTypeSprite.spriteName = "loby_icon_coin";
                    break;
                }
		case "WinPvP":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon4";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(231));
                    m_RewardTypeSprite.spriteName = "loby_icon_coin";
                    break;
                }
		case "AzitReward":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon5";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(232));
                    m_RewardTypeSprite.spriteName = "loby_icon_coin";
                    break;
                }
        // Uses the same icons as the shared azit reward but its own message id, 362.
        case "PrivateAzitReward":
            {
                m_MailTypeSprite.spriteName = "ui_mail_icon5";
                m_MessageLabel.text = string.Format(ErrorList.GetErrorText(362));
                m_RewardTypeSprite.spriteName = "loby_icon_coin";
                break;
            }
		case "AdsReward":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(233));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
		case "RecomFriend":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(234));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
		case "InfinityDungeonReward":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(235));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
        case "TestTowerReward":
                {
                    m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(324));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
        // Plain mail sets a ruby reward icon like the other types, but its click opens the reader
        // instead of claiming.
        case "Mail":
                {
		            m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(236));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
        case "GuildBossReward":
                {
                    m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(20396));
                    m_RewardTypeSprite.spriteName = "loby_icon_medal";
                    break;
                }
        case "MaxDPSBattleReward":
                {
                    m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(20397));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
        case "AvgDPSBattleReward":
                {
                    m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(20398));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
        case "WorldBossReward":
                {
                    m_MailTypeSprite.spriteName = "ui_mail_icon1";
                    m_MessageLabel.text = string.Format(ErrorList.GetErrorText(20608));
                    m_RewardTypeSprite.spriteName = "loby_icon_ruby";
                    break;
                }
    }

    // Resizes both sprites to the native size of the sprites just chosen, so each icon keeps its
    // own dimensions.
    m_RewardTypeSprite.MakePixelPerfect();
    m_MailTypeSprite.MakePixelPerfect();

    // Only a sender of exactly "Admin" is replaced with a localized sender name; any other value
    // is shown as sent.
    if (m_pMailBoxData.m_From == "Admin")
    {
      m_SenderLabel.text = string.Format("{0}", ErrorList.GetErrorText(237));
    }
    else
    {
      m_SenderLabel.text = string.Format("{0}", m_pMailBoxData.m_From);
    }


    m_SendTimeLabel.text = string.Format("{0}", m_pMailBoxData.m_SendTime);
    // The N0 format adds group separators and no decimals; for example, 12345 shows as "12,345"
    // under an English culture.
    m_RewardCntLabel.text = string.Format("{0:N0}", m_pMailBoxData.m_Value);

  }

  /// <summary>
  /// Same entry point as UpdateData, for callers that hold the mail directly.
  /// </summary>
  public void SetData(  MailBoxData _pMailBoxData)
  {
    m_pMailBoxData = _pMailBoxData;

    UpdateWindow();
    
  }

  #endregion
}
