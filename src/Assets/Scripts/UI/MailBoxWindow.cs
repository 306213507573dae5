using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;												// IEnumerator형 사용.	//IEnumerator 함수를 쓰면 StartCoroutine으로 실행시킬 수 있다.
using System.Collections.Generic;

public class MailBoxData
{
	public string       m_From;
	public string   	m_To;
	public string     	m_SendTime;
	public string 		m_MailType;
	public int			m_TempValue;
	public int   		m_Value;
	public int          m_UniqueIndex;
	public string		m_Message;
}

public class MailBoxWindow : MonoBehaviour
{
	NGUI_MyPanelManager	m_MainPanel;
	public bool 		m_isVisible = false;
	
	UIPanel 			m_UIScrollViewPanel;
	UIReuseScrollView 	m_UIScrollView; //리스트(스크롤)뷰의 위치, 크기를 잡아줌 - 스크롤에 들어가있는 항목들의 갯수만 늘어난다.
	UIReuseGrid 		m_Grid; //우편의 아이템들의 위치를 잡아줌(배치) - 줄이 차면 하나씩 아래로 떨어지게 만들어줌
	GameObject 			m_SlotPrefab;

	bool 				m_InitGUI = false;

	List<MailBoxListSlot> 	m_SlotList = new List<MailBoxListSlot>();
	
	[HideInInspector]
	GameObject  		m_LobbyNoticeCntLabelRoot;
	UILabel 			m_LobbyNoticeCntLabel;
	public List<MailBoxData>	m_MailList = new List<MailBoxData>();
	float				m_UpdateInvenLefeTime = 1000000000.0f;

	public void InitGUI()
	{
		if( m_InitGUI )
		{			
		}
		else
		{ //생성기			
			m_InitGUI = true;			
			m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(3200);			
			m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(3205);
			m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(3205);
			m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>(3206);			
			m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(3299).gameObject;
			m_SlotPrefab.SetActive(false);
			
			NGUI_IDManager.SetButtonEvent(3204, this.gameObject, "CloseWindow");			//돌아가기 버튼			
			NGUI_IDManager.SetButtonEvent(3207, this.gameObject, "ClickAllGet");			//모두받기 버튼
						
			m_LobbyNoticeCntLabel = NGUI_IDManager.FindInID<UILabel>(3208);
			m_LobbyNoticeCntLabelRoot = NGUI_IDManager.FindInID<Transform>(3209).gameObject;
		}
	}
	
	//로비 업데이터
	public void UpdateLobbyNoticeCnt()
	{
		if( m_MailList.Count <= 0 )
		{
			m_LobbyNoticeCntLabelRoot.SetActive(false);
		}
		else
		{
			m_LobbyNoticeCntLabel.text = string.Format( "{0}", m_MailList.Count );
			m_LobbyNoticeCntLabelRoot.SetActive(true);
		}
	}

	public string GetMailUniqueIndexArrayString()
	{
		string strMailUniqueIndexArray = string.Empty;
		//우편 수령
		for( int i = 0; i < m_MailList.Count; ++i )
		{
			if( m_MailList[i].m_MailType == "Mail" )
			{
				continue;
			}

			if( strMailUniqueIndexArray != string.Empty )
			{
				strMailUniqueIndexArray += ",";
			}
			strMailUniqueIndexArray += m_MailList[i].m_UniqueIndex.ToString();

			if( m_MailList[i].m_MailType == "WinPvP" )
			{
				Main.m_AchievementListWindow.AddAchievementCnt(13, 1);
			}
			if( m_MailList[i].m_MailType == "AzitReward" )
			{
				Main.m_AchievementListWindow.AddAchievementCnt(17, 1);
			}
			if( m_MailList[i].m_MailType == "PasswordChestReward" )
			{
				Main.m_AchievementListWindow.AddAchievementCnt(19, 1);
			}
		}
		return strMailUniqueIndexArray;
	}

	void ClickAllGet()
	{
		if( m_MailList.Count <= 0 )
		{
			return;
		}
		string strMailUniqueIndexArray = GetMailUniqueIndexArrayString();
		if( strMailUniqueIndexArray == string.Empty )
		{
			return;
		}
		StartCoroutine( REQ_GetMailBoxReward(strMailUniqueIndexArray) ); //전체보상받는 부분
	}

	public void ClickGetRewardBtn( MailBoxData _pData ) //우편함보상 버튼 누르면 한개만 바로 보상받기.
	{
		if( _pData.m_MailType == "WinPvP" )
		{
			Main.m_AchievementListWindow.AddAchievementCnt(13, 1);
		}
		if( _pData.m_MailType == "AzitReward" )
        {
			Main.m_AchievementListWindow.AddAchievementCnt(17, 1);
		}
		if( _pData.m_MailType == "PasswordChestReward" )
        {
			Main.m_AchievementListWindow.AddAchievementCnt(19, 1);
		}
		StartCoroutine( REQ_GetMailBoxReward(_pData.m_UniqueIndex.ToString()) );//파라메터의 값에 인덱스를 주어 1개만 보상받기 한다.
	}

	public void RemoveMail( string strMailUniqueIndexArray )
	{
		string[] Split = strMailUniqueIndexArray.Split(',');
		for( int i = 0; i < Split.Length; ++i )
		{
			int iMailUniqueIndex = int.Parse(Split[i]);
			MailBoxData pRemoveData = m_MailList.Find( delegate(MailBoxData rdm) 
			{
				return rdm.m_UniqueIndex == iMailUniqueIndex;
			});
			if( pRemoveData != null )
			{
				m_MailList.Remove(pRemoveData);// 실제 배열에서 인덱스 값을 꺼내서 지워준다.
			}
		}
	}

	public void OpenWindow()
	{
		StartCoroutine( "REQ_GetMailList" ); //우편함에 들어왔을 떄 처리해주는 부분
		m_MainPanel.BringIn();
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	void ClearList()// 에러처리 관련 코드임
	{
		m_Grid.ClearItem(false);
		if( m_Grid.m_cellList != null )
		{
			for( int i = 0; i < m_Grid.m_cellList.Length; ++i )
			{
				if( m_Grid.m_cellList[i].gameObject != null )//계산 가능 여부 검사
				{
					m_Grid.m_cellList[i].gameObject.SetActive(false);
				}
			}
		}
	}
	#region
	//사용중인 항목과 대기중인 항목의 갯수를 따지는 리스트
	MailBoxListSlot GetEmptySlot()
	{
		for( int i = 0; i < m_SlotList.Count; ++i )
		{
			if( false == m_SlotList[i].m_isUse )
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		
		GameObject cloneObject = NGUITools.AddChild( m_Grid.gameObject, m_SlotPrefab );
		UIPanel Child_Panel = cloneObject.GetComponent<UIPanel>();
		if( Child_Panel )
		{
			UnityEngine.Object.Destroy( Child_Panel );
		}
		
		MailBoxListSlot script = cloneObject.GetComponent<MailBoxListSlot>();
		
		if( script != null )
		{
			script.m_isUse = true;
			script.gameObject.SetActive(true);
			m_SlotList.Add( script );
		}
		
		return script;
	}
	#endregion 
	
	//리스트의 갯수에 따른 우편함의 위치 업데이트
	public void UpdateWindow()
	{
		ClearList(); //리스트 초기화 - 우편함 정렬을 위한 리스트
		for( int i = 0; i < m_MailList.Count; ++i )
		{
			MailBoxData pData = m_MailList[i];

			ItemCellData pNewData = new ItemCellData(); //리스트의 갯수를 늘리는 코드
			pNewData.m_Index = m_Grid.MaxCellData;   //리스트 항목에 따라 우편함을 늘리고 다시 정렬	
			
			pNewData.m_pMailBoxData = pData; //하나하나 정보를 가져올 때 사용한다.

			m_Grid.AddItem( pNewData, false );
		}

		m_Grid.UpdateAllCellData(); //우편함을 정렬해주는 코드 마지막에 업데이트 해준다.
		
		m_UpdateInvenLefeTime = 0.1f;
		UpdateLobbyNoticeCnt(); //리스트가 없어도 코드를 갖는다.
	}

	//리스트(슬롯)에서 항목 하나하나가 작동하는 방식에 대한 코드 이다.
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;		
		if(  m_UpdateInvenLefeTime < 0.0f )
		{
			m_UpdateInvenLefeTime = 1000000000.0f;
			
			m_UIScrollViewPanel.alpha = 0.999f; //스크롤이 안움직임, 스크롤이 움직여야 아래의 코드가 실행됨. - 가려진 슬롯에 정보가 안담기더라도 정보를 출력해줌 if의 값이 NULL인 경우 에러처리
			m_UIScrollViewPanel.alpha = 1.0f;// 눈에 보이는 모든 슬롯들의 데이터를 초기화 해준다.
			// 에러가 발생하는 조건에 대한 처리 - 눈에 보이는 모든 슬롯들의 데이터를 초기화 해준다.
			if( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}				
			if( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}			
						
			m_UIScrollView.UpdateScrollbars(true);
			
			if( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f; //스크롤 방식에 대한 초기화 - 위쪽을 세팅해주고  -값을 줘서 스크롤 아래쪽을 세팅해주는 부분
			}						
		}		
	}

	public IEnumerator REQ_GetMailList()
	{
		while( Main.m_PHPServerLayer.isSending() ) { yield return new WaitForSeconds( 0.1f ); }		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>(); 
		dic.Add( "select", "getmaillist" );
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
		
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form );
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}
	
	public string RES_GetMailList( string _Result, string _text )
	{
		switch( _Result ) 
		{
		case "0":				
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );								
			break;
		case "2":				
			break;
		case "1": //result 값이 1을 리턴받았을 때
			{		
				string[] row = _text.Split( '&' );
				string[][] col = new string[ row.Length ][];
				
				for( int i = 0; i < row.Length; ++i )
					col[i] = row[i].Split( '`' );

				m_MailList.Clear();
				for( int i = 0; i < (col.Length - 1); ++i )
				{	//서버에서 보내준 목록 하나하나 return값을 이용해서 결과를 받는다.
					MailBoxData data = new MailBoxData();
					data.m_From = col[i][0];  
					data.m_To = col[i][1];                                       
					data.m_SendTime = col[i][2];                             
					data.m_MailType = col[i][3];                                   
					data.m_TempValue = int.Parse(col[i][4]);                          
					data.m_Value = int.Parse(col[i][5]);                    
					data.m_UniqueIndex = int.Parse(col[i][6]);         
					data.m_Message = col[i][7]; //서버에 있는 우편함의 정보들을 클라이언트 측에 받아온다.                         
					m_MailList.Add( data );
				}
				UpdateWindow(); //클라이언트 측에서는 배열에 하나씩 저장한다.
				break;
			}
		}
		return _Result;
	}	

	
	IEnumerator REQ_GetMailBoxReward( string strMailUniqueIndexArray )
	{
		while( Main.m_PHPServerLayer.isSending() ) { yield return new WaitForSeconds( 0.1f ); }
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>(); 
		dic.Add( "select", "getmailboxreward" );
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "MailUniqueIndexArray", strMailUniqueIndexArray );
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form );
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}
	
	public string RES_GetMailBoxReward( string _Result, string _text )
	{//보상받기 버튼을 눌렀을 때 리슽트 값을 넘겨 받고 " , " 으로 배열을 받아오게 했기 떄문에 사용되는 코드
	// 리턴값을 가공한다.
		switch( _Result ) 
		{
		case "0":				
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );								
			break;
		case "2":				
			break;
		case "1":
			{		
				string[] row = _text.Split( '&' );
				string[][] col = new string[ row.Length ][];				
				for( int i = 0; i < row.Length; ++i )
					col[i] = row[i].Split( '`' );
							
				for( int i = 0; i < (col.Length - 1); ++i )
				{
					int col_offSet1 = 1;
					int seedcnt = int.Parse( col[i][col_offSet1++] );
					int medal = int.Parse( col[i][col_offSet1++] );
					long gold = long.Parse( col[i][col_offSet1++] );								
					long RaidTicket = long.Parse( col[i][col_offSet1++] );					
					string strMailUniqueIndexArray = col[i][col_offSet1++];
					Main.m_UserData.m_JewelController.SetValue( seedcnt );
					Main.m_UserData.m_GoldController.SetValue( gold );
					Main.m_UserData.m_MedalController.SetValue( medal );
					Main.m_UserData.m_RaidTicketController.SetValue( RaidTicket );

					RemoveMail( strMailUniqueIndexArray );
					UpdateWindow();	
				}
				break;
			}
		}
		return _Result;
	}	

}
