/*
 * Runs the nickname creation window: ClickOK checks the typed name and sends it with the
 * recommendation code through the server layer, and RES_CreateName applies the reply.
 * m_isSendMessage blocks repeat sends until the request coroutine ends, and m_CreateNameComplete,
 * set on success, ends the wait in courtnCreateNickName.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CreateNickName : MonoBehaviour 
{
	private bool m_InitGUI;
	private NGUI_MyPanelManager m_MainPanel;

	UIInput m_NameInput;
	UIInput m_RecommandNameInput;
	/// <summary>
	/// Set only by a successful reply; courtnCreateNickName polls it.
	/// </summary>
	private bool m_CreateNameComplete;

	
	private bool m_isSendMessage;
	public bool m_isVisible;


	private void Start()
	{

	}

	private void Update()
	{
		
	}

	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		m_InitGUI = true;
		
		
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>( 8200 );

		m_NameInput = NGUI_IDManager.FindInID<UIInput>( 8201 );
		m_RecommandNameInput = NGUI_IDManager.FindInID<UIInput>(8204);
		NGUI_IDManager.SetButtonEvent( 8203, gameObject, "ClickOK" );
	}

	public void OpenWindow()
	{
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
		if( m_isSendMessage == true )
			return;
		// An empty name does nothing; a name failing isContainBadMentID shows a message and is not
		// sent.
		if( m_NameInput.value != string.Empty )
		{
			if( CommonFuctions.isContainBadMentID( m_NameInput.value ) == true )
			{
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(129) );
				return;
			}

			// Set before the coroutine starts so further clicks return early until
			// SendCreateNickName clears it.
			m_isSendMessage = true;
			StartCoroutine( SendCreateNickName( m_NameInput.value, m_RecommandNameInput.value ) );
		}
	}
	public IEnumerator SendCreateNickName( string _StrNickName, string _RecomCode )//플레이어 닉네임
	{
		yield return StartCoroutine( Main.m_PHPServerLayer.REQ_CreateNickName( _StrNickName, _RecomCode ) );
	
		m_isSendMessage = false;
	}

	public IEnumerator courtnCreateNickName()
	{
		// Polls every 0.1 seconds until success, then waits 0.5 seconds more before finishing.
		while(!m_CreateNameComplete)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.5f);

		yield return null;
	}


	public string RES_CreateName( string _Result, string _text )
	{
		switch( _Result )
		{
			case "0": // 오류.
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "fail" );
				break;
			case "2": // 닉네임 중 중복.
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 131 ) );
				break;
			case "6": // 닉네임 중 비속어.
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 132 ) );
				break;
			case "1": // 성공.
				string[] splitET = _text.Split('&');
				string[][] profile = new string[splitET.Length][];
				for(int i=0;i<splitET.Length;i++)
				{
					string str = splitET[i];
					profile[i] = str.Split('`');
				}
				// The last '&' segment is skipped; field 1 of each record becomes the nickname, so
				// with several records the last one wins.
				for(int i=0; i<profile.Length-1; i++)
				{
					string strUserId = profile[i][0];
					string strNickName = profile[i][1];
					
					//닉네임 갱신
					Main.m_UserData.SetUserNickName( strNickName );
				}

				CloseWindow();
				m_CreateNameComplete = true;
				break;
		}
		return _Result;
	}

	
}
