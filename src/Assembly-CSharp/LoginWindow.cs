/*
 * Runs the login screen. Awake sets up Google Play Games and Start attempts a sign-in, whose
 * callback opens the login choice view. From there, the Google, guest and UDID paths lead to the
 * server list, and picking a server closes the panel, points Main.m_PHPServerLayer at that server,
 * stores its index and calls Main.m_Lobby.ClickLogin. OpenWindow relies on the panel and the two
 * roots found by InitGUI, so InitGUI must have run before the sign-in callback fires.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Stores;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LoginWindow : MonoBehaviour
{
	private NGUI_MyPanelManager m_MainPanel;

	private GameObject m_LoginSelectRoot;

	private GameObject m_ServerSelectRoot;

	private bool m_InitGUI;

	public string m_SaveGoogleID = string.Empty;

	public string m_GoogleID = string.Empty;

	public string m_GoogleUserNickName = string.Empty;

	public string m_NickName = string.Empty;

	private void Awake()
	{
		// Saved games are enabled in the configuration. Activate makes Play Games the platform
		// behind Social, so the Social.localUser calls below go through it.
		PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(configuration);
		PlayGamesPlatform.Activate();
	}

	private void Start()
	{
		// The sign-in result only decides whether the logout button appears. The login choice view
		// opens either way.
		Social.localUser.Authenticate(gpgsLoginCallback);
	}

	public void InitGUI()
	{
		if (!m_InitGUI)
		{
			m_InitGUI = true;
			m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(1000);
			NGUI_IDManager.SetButtonEvent(1005, base.gameObject, "ClickLoginA");
			NGUI_IDManager.SetButtonEvent(1006, base.gameObject, "ClickLoginB");
			NGUI_IDManager.SetButtonEvent(1007, base.gameObject, "ClickLoginC");
			NGUI_IDManager.SetButtonEvent(1008, base.gameObject, "ClickLoginD");
			NGUI_IDManager.SetButtonEvent(1009, base.gameObject, "ClickLoginE");
			NGUI_IDManager.SetButtonEvent(1020, base.gameObject, "ClickLogout");
			NGUI_IDManager.SetButtonEvent(1021, base.gameObject, "ClickLogin1");
			NGUI_IDManager.SetButtonEvent(1022, base.gameObject, "ClickLogin2");
			NGUI_IDManager.SetButtonEvent(1023, base.gameObject, "ClickLogin3");
			NGUI_IDManager.SetButtonEvent(1024, base.gameObject, "ClickLogin4");
			NGUI_IDManager.SetButtonEvent(1025, base.gameObject, "ClickLogin5");
			NGUI_IDManager.SetButtonEvent(1041, base.gameObject, "ClickGoogleLogin");
			NGUI_IDManager.SetButtonEvent(1042, base.gameObject, "ClickGuestLogin");
			NGUI_IDManager.SetButtonEvent(1043, base.gameObject, "ClickUDIDLogin");
			NGUI_IDManager.SetButtonEvent(1045, base.gameObject, "ClickGooglelogout");
			m_ServerSelectRoot = NGUI_IDManager.FindInID<Transform>(1004).gameObject;
			m_LoginSelectRoot = NGUI_IDManager.FindInID<Transform>(1040).gameObject;
		}
	}

	private void ClickGooglelogout()
	{
		if (PlayGamesPlatform.Instance.IsAuthenticated())
		{
			PlayGamesPlatform.Instance.SignOut();
		}
	}

	/// <summary>
	/// If the player is already signed in, this reuses the id saved by the start-up callback
	/// instead of signing in again. Otherwise it signs in and reads the id fresh on success. Both
	/// paths end at the server list, and a failure only shows a message.
	/// </summary>
	private void ClickGoogleLogin()
	{
		if (!PlayGamesPlatform.Instance.IsAuthenticated())
		{
			Social.localUser.Authenticate(delegate(bool success)
			{
				if (success)
				{
					m_GoogleID = Social.localUser.id;
					OpenWindow(true);
					return;
				}
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "GooglePlayService Fail");
			});
		}
		else
		{
			m_GoogleID = m_SaveGoogleID;
			OpenWindow(true);
		}
	}

	private void ClickGuestLogin()
	{
		// Guest login puts the device UDID into m_GoogleID, the same field the Google paths fill,
		// and goes straight to the server list.
		m_GoogleID = OpenUDID.GetUDID();
		OpenWindow(true);
	}

	private void ClickUDIDLogin()
	{
		Main.m_UDIDLoginWindow.OpenWindow();
	}

	/// <summary>
	/// Unlike ClickGooglelogout, this also tells the user to restart. Neither method clears
	/// m_GoogleID or m_SaveGoogleID.
	/// </summary>
	private void ClickLogout()
	{
		if (PlayGamesPlatform.Instance.IsAuthenticated())
		{
			PlayGamesPlatform.Instance.SignOut();
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "GooglePlayService Logout. Please Restart");
		}
	}

	private void gpgsLoginCallback(bool _result)
	{
		if (_result)
		{
			m_SaveGoogleID = Social.localUser.id;
			m_GoogleUserNickName = Social.localUser.userName;
			// Object 1020 is the logout button, and it is switched on only after a successful
			// sign-in.
			NGUI_IDManager.FindInID<Transform>(1020).gameObject.SetActive(true);
			OpenWindow(false);
		}
		else
		{
			// On failure the id fields keep their old values, and only the nickname marks a device
			// login.
			m_GoogleUserNickName = "DeviceLogin";
			OpenWindow(false);
		}
	}

	/// <summary>
	/// ClickLogin1 to ClickLogin5 differ only in the server they pick: ClickLoginN uses ServerN and
	/// stores index N-1, so ClickLogin3 sets Server3 and index 2. The url and index are set before
	/// Main.m_Lobby.ClickLogin is called, so they are in place when it runs.
	/// </summary>
	private void ClickLogin1()
	{
		Main.m_SFXManager.PlaySound("menu_open", true, 1f);
		CloseWindow();
		print("ClickLogin");
		Main.m_PHPServerLayer.url = Main.m_PHPServerLayer.Server1;
		Main.m_UserData.m_SelectedServerIndex = 0;
		Main.m_Lobby.ClickLogin();
	}

	private void ClickLogin2()
	{
		Main.m_SFXManager.PlaySound("menu_open", true, 1f);
		CloseWindow();
		print("ClickLogin");
		Main.m_PHPServerLayer.url = Main.m_PHPServerLayer.Server2;
		Main.m_UserData.m_SelectedServerIndex = 1;
		Main.m_Lobby.ClickLogin();
	}

	private void ClickLogin3()
	{
		Main.m_SFXManager.PlaySound("menu_open", true, 1f);
		CloseWindow();
		print("ClickLogin");
		Main.m_PHPServerLayer.url = Main.m_PHPServerLayer.Server3;
		Main.m_UserData.m_SelectedServerIndex = 2;
		Main.m_Lobby.ClickLogin();
	}

	private void ClickLogin4()
	{
		Main.m_SFXManager.PlaySound("menu_open", true, 1f);
		CloseWindow();
		print("ClickLogin");
		Main.m_PHPServerLayer.url = Main.m_PHPServerLayer.Server4;
		Main.m_UserData.m_SelectedServerIndex = 3;
		Main.m_Lobby.ClickLogin();
	}

	private void ClickLogin5()
	{
		Main.m_SFXManager.PlaySound("menu_open", true, 1f);
		CloseWindow();
		print("ClickLogin");
		Main.m_PHPServerLayer.url = Main.m_PHPServerLayer.Server5;
		Main.m_UserData.m_SelectedServerIndex = 4;
		Main.m_Lobby.ClickLogin();
	}

	public void OpenWindow(bool _isServerSelect)
	{
		// Closes the UDID login window before showing this one. Passing true shows only the server
		// list, and false shows only the login choice.
		Main.m_UDIDLoginWindow.CloseWindow();
		if (_isServerSelect)
		{
			m_LoginSelectRoot.SetActive(false);
			m_ServerSelectRoot.SetActive(true);
		}
		else
		{
			m_LoginSelectRoot.SetActive(true);
			m_ServerSelectRoot.SetActive(false);
		}
		m_MainPanel.BringIn();
	}

	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
	}
}
