using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class MessageBoxTests : IDisposable
{
	const string Key = "0123456789abcdef0123456789abcdef";

	public MessageBoxTests()
	{
		PlayerLoop.Reset();
		Main.m_MessageBoxManager = new GameObject("MessageBoxManager").AddComponent<MessageBoxManager>();
		Main.m_MessageBoxManager.InitGUI();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	static void Press(int _ID)
	{
		NGUI_IDManager.FindInID<UIButton>(_ID).gameObject.SendMessage("OnClick");
	}

	static string ShownText()
	{
		return NGUI_IDManager.FindInID<UILabel>(97001).text;
	}

	static bool isShown()
	{
		return NGUI_IDManager.FindInID<NGUI_MyPanelManager>(97000).gameObject.activeSelf;
	}

	[Fact]
	public void ConfirmOkSendsThePreparedRequestAndCancelSendsNothing()
	{
		int iPort = FreePort();
		HttpListener pListener = new HttpListener();
		pListener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
		pListener.Start();
		try
		{
			Main.m_PHPServerLayer = new GameObject("PHPServerLayer").AddComponent<PHPServerLayer>();
			Main.m_PHPServerLayer.url = "http://127.0.0.1:" + iPort + "/";
			Main.m_PHPServerLayer.tempkey = Key;
			Main.m_UserData = new GameObject("UserData").AddComponent<UserData>();
			Main.m_UserData.m_UserInfo.m_ID = "user1";
			Main.m_DefenseTownWindow = new GameObject("DefenseTownWindow").AddComponent<DefenseTownWindow>();

			Main.m_MessageBoxManager.Add_Message(GameMessageType.ResetRaid, "reset?");
			Press(97003);
			Assert.False(isShown());
			Assert.False(Main.m_PHPServerLayer.isSending());

			Main.m_MessageBoxManager.Add_Message(GameMessageType.ResetRaid, "reset?");
			Press(97002);
			Assert.False(isShown());
			Assert.True(Main.m_PHPServerLayer.isSending());

			HttpListenerContext pContext = pListener.GetContext();
			string strBody = new StreamReader(pContext.Request.InputStream).ReadToEnd();
			string strJson = AES256.Decrypt256(WebUtility.UrlDecode(strBody.Substring("data=".Length)), Key);
			Assert.Contains("\"select\":\"resetraid\"", strJson);
			pContext.Response.Close();
		}
		finally
		{
			pListener.Stop();
			PlayerLoop.Reset();
		}
		Assert.Empty(PlayerLoop.LoggedExceptions);
	}

	[Fact]
	public void ASecondMessageWaitsUntilTheFirstCloses()
	{
		Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "first");
		Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "second");
		Assert.Equal("first", ShownText());
		Assert.False(NGUI_IDManager.FindInID<Transform>(97003).gameObject.activeSelf);

		Press(97002);
		Assert.True(isShown());
		Assert.Equal("second", ShownText());

		Press(97002);
		Assert.False(isShown());
		Assert.Empty(PlayerLoop.LoggedExceptions);
	}

	[Fact]
	public void ErrorTextsComeFromTheTable()
	{
		Assert.Equal("Not enough rubies.", ErrorList.GetErrorText(123));
		Assert.Equal("Expand the hero inventory for 500 rubies?", string.Format(ErrorList.GetErrorText(127), 500));
		Assert.Equal("99999", ErrorList.GetErrorText(99999));
	}

	class PressTarget : MonoBehaviour
	{
		public int m_Presses;

		void ClickMe()
		{
			m_Presses++;
		}
	}

	[Fact]
	public void AButtonPressReachesTheNamedMethod()
	{
		PressTarget pTarget = new GameObject("Target").AddComponent<PressTarget>();
		NGUI_IDManager.SetButtonEvent(97199, pTarget.gameObject, "ClickMe");

		Press(97199);

		Assert.Equal(1, pTarget.m_Presses);
	}

	static int FreePort()
	{
		TcpListener pListener = new TcpListener(IPAddress.Loopback, 0);
		pListener.Start();
		int iPort = ((IPEndPoint)pListener.LocalEndpoint).Port;
		pListener.Stop();
		return iPort;
	}
}
