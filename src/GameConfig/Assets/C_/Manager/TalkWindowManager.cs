/*
 * Plays a scripted conversation as a sequence of "key=value" lines, with two side-placed face
 * panels and a shared speech frame. OpenWindow resets the state and shows the first step. After
 * that, Update waits for a pass flag that SetTalkPassAction raises, and each flag advances one
 * step through ShowNextSpeech. One step reads lines until a "speech" line is found, then updates
 * the speaker name, the face, an optional animator prefab and the visible panel. When the list
 * runs out, the window closes and the game moves to a follow-up state chosen by the talk type.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkWindowState
{
	/// <summary>
	/// A value of -1 means no face object is attached for the speaker.
	/// </summary>
	public int m_CharIndex;		
	/// <summary>
	/// Used as an index into the two-element face array, so it must be 0 or 1.
	/// </summary>
	public int m_CharSide;
	public int m_CharState;	
	public string m_CharName;
	public string m_Speech;	
	/// <summary>
	/// This and m_SetAniName are cleared once applied, so each one takes effect only in the step
	/// that names it.
	/// </summary>
	public string m_LoadFileName = string.Empty;
	public string m_SetAniName = string.Empty;
	/// <summary>
	/// Names the action that must happen before the talk advances; ShowNextSpeech resets it to
	/// "mouseclick" with a count of 1 at every step.
	/// </summary>
	public string m_CurTalkPassActionString = "mouseclick";
	public int m_CurTalkPassActionRequireCnt = 0;

	// 초기화 값
	public void Reset()
	{
		// Only the speaker and speech fields are cleared here; the pass action fields are set
		// again by each ShowNextSpeech step.
		m_CharIndex = 0;
		m_CharSide = 0;
		m_CharState = 0;
		m_CharName = string.Empty;
		m_Speech = string.Empty;
	}
}

public class Point2D {
	public int _mX;
	public int _mY;
	public Point2D( int _X, int _Y )
	{
		_mX = _X;
		_mY = _Y;
	}

}

public class TalkWindowManager : MonoBehaviour 
{
	/// <summary>
	/// Index 0 and index 1 are the two speaker sides, selected by m_CharSide.
	/// </summary>
	private TalkWindowRightFace[] m_TalkWindowRightFace = new TalkWindowRightFace[2];

	NGUI_MyPanelManager m_MainPanel;
	public bool m_isVisible = false;
	TalkWindowState m_TalkWindowState = new TalkWindowState();
	TalkWindowRightFace m_pCurTalkWindowRightFace;
	GameObject m_TalkBoxFrameObj;

	List<string> m_CurTalkList;
	int m_CurCTT_SubIndex = 0;
	int m_OldCharIndex = 0;
	/// <summary>
	/// While true, the next step seeds m_OldCharIndex from the current speaker instead of comparing
	/// against it, so the first speaker never triggers a side flip.
	/// </summary>
	bool m_FirstOldCharIndexisSame = true;

	AnimatorLink m_CurAnimatorLink;	
	GameObject m_pCurAnimatorObj = null;
	
	private TalkType m_TalkType = TalkType.StageIntro;
    
	/// <summary>
	/// Raised by SetTalkPassAction and consumed by Update, which advances at most one step per
	/// frame.
	/// </summary>
	private bool m_TalkPass = false;
	private bool m_InitGUI = false;

	private float m_ClickInterval = 0.0f;



	public void InitGUI()
	{
		// The guard keeps the ID lookups to a single run, however many times this is called.
		if( m_InitGUI == false )
		{
			m_InitGUI = true;

			m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(4700);

			UIPanel pPanel = NGUI_IDManager.FindInID<UIPanel>(4700);
			pPanel.InstantLateUpdate = true;

			m_TalkWindowRightFace[0] = NGUI_IDManager.FindInID<TalkWindowRightFace>(4701);
			m_TalkWindowRightFace[1] = NGUI_IDManager.FindInID<TalkWindowRightFace>(4702);
			m_TalkBoxFrameObj = NGUI_IDManager.FindInID<Transform>(4703).gameObject;
		}
	}

	public int GetPuzzleMatchCnt()
	{		
		// Only the "normalpiece" action exposes its required count; every other action reports 1.
		if( m_TalkWindowState.m_CurTalkPassActionString == "normalpiece" )
			return m_TalkWindowState.m_CurTalkPassActionRequireCnt;
		else
			return 1;
	}

	public void SetTalkPassAction(string _TalkPassAction, int _TempValue)
	{
		// A report for any action other than the one the current step waits for is ignored, so a
		// click cannot skip a step that needs pieces.
		if( m_TalkWindowState.m_CurTalkPassActionString != _TalkPassAction )
			return;

		switch( _TalkPassAction )
		{
		case "mouseclick":				
			m_TalkPass = true;			
			break;
		case "normalpiece":			
			// The count must match exactly: with "normalpiece^3", a report of 2 or 4 does not
			// pass, but a report of 3 does.
			if( _TempValue == m_TalkWindowState.m_CurTalkPassActionRequireCnt )
			{				
				m_TalkPass = true;
			}			
			break;
		case "settingend":
			if( _TempValue == m_TalkWindowState.m_CurTalkPassActionRequireCnt )
			{
				m_TalkPass = true;
			}
			break;
		}
	}

	// 목적 : 토크 창을 연다.
	public void OpenWindow(TalkType _TalkType, List<string> _CurTalkList)
	{
		m_CurTalkList = _CurTalkList;
		m_TalkType = _TalkType;

		m_isVisible = true;   		
		
		m_CurCTT_SubIndex = 0;
		// Clearing the state before the first step keeps the speaker and speech of an earlier
		// conversation from carrying over.
		m_FirstOldCharIndexisSame = true;
		m_TalkWindowState.Reset();

		ShowNextSpeech();		
		
		m_MainPanel.BringIn();
	}

	public void CloseWindow()
	{		
		m_isVisible = false;
		m_MainPanel.Dismiss();

		if( m_pCurAnimatorObj != null )
		{
			Destroy(m_pCurAnimatorObj);
		}

		NGUI_IDManager.ClearSubObj( m_TalkWindowRightFace[0].m_NPCTalkSortOrderController );		
		NGUI_IDManager.ClearSubObj( m_TalkWindowRightFace[1].m_NPCTalkSortOrderController );			
	}

	void ShowNextSpeech()
	{
		// Reached when every line has been consumed, and also when the list is empty from the
		// start.
		if( m_CurCTT_SubIndex >= m_CurTalkList.Count )
		{
			CloseWindow();
			switch( m_TalkType )
			{
			case TalkType.Intro:
				Main.m_Lobby.SetState( LOBBYSTATE.CREATENICKNAME );				
				break;
			case TalkType.StageIntro:
				Main.m_Stage.SetState( GAMEROOMSTATE.PLAYING );
				break;
			case TalkType.StageEnd:
				// A floor value of 10000 returns to the lobby; any other floor goes on to the
				// level-up state.
				if( Main.m_Stage.GetCurStageTable().m_Floor == 10000 )
				{
					Main.m_Lobby.SetState( LOBBYSTATE.LOBBY );
				}
				else
				{
					Main.m_Stage.SetState( GAMEROOMSTATE.SHOWLEVELUP );
				}				

				break;
			case TalkType.FirstLobbyTalk:
				if( Main.m_UserData.iGetDayRewardArrayIndex != -1 )
				{
					Main.m_DayRawardWindow.OpenWindow( Main.m_UserData.iGetDayRewardArrayIndex );
					// Resetting to -1 lets the reward window open only once per pending index.
					Main.m_UserData.iGetDayRewardArrayIndex = -1;	
				}
				break;
			case TalkType.TutorialTalk:				
				break;
			}
		}
		else		
		{			
			Main.m_SFXManager.PlaySound("talknext_touch");			
			
			m_TalkWindowState.m_CurTalkPassActionString = "mouseclick";
			m_TalkWindowState.m_CurTalkPassActionRequireCnt = 1;

			// Every key is checked with Contains, so one line can set several fields, and lines
			// before the speech line accumulate. For example, "charindex=5",
			// "mustNeedAction=normalpiece^3", "speech=Hi" form one step that needs three pieces.
			for( int i = m_CurCTT_SubIndex; i < m_CurTalkList.Count; ++i )
			{
				string sText = m_CurTalkList[i];
				// The position advances per line, so a step that runs off the end without a speech
				// line ends the talk on the next advance.
				m_CurCTT_SubIndex = i + 1;
				if( sText.Contains("charindex") )
				{
					m_TalkWindowState.m_CharIndex = int.Parse(sText.Replace("charindex=", string.Empty));
				}
				if( sText.Contains("charstate") )
				{
					m_TalkWindowState.m_CharState = int.Parse(sText.Replace("charstate=", string.Empty));
				}
				if( sText.Contains("charside") )
				{
					m_TalkWindowState.m_CharSide = int.Parse(sText.Replace("charside=", string.Empty));					
				}
				if( sText.Contains("loadanifile") )
				{
					m_TalkWindowState.m_LoadFileName = sText.Replace("loadanifile=", string.Empty);					
				}
				if( sText.Contains("setaniname") )
				{
					m_TalkWindowState.m_SetAniName = sText.Replace("setaniname=", string.Empty);
				}		
				if( sText.Contains("mustNeedAction") )
				{					
					string TempValue = sText.Replace("mustNeedAction=", string.Empty);
					string[] AryTempValue = TempValue.Split('^');				

					m_TalkWindowState.m_CurTalkPassActionString = AryTempValue[0];
					// The text after '^' must parse as an integer; "normalpiece^3" gives the
					// action "normalpiece" with a count of 3.
					m_TalkWindowState.m_CurTalkPassActionRequireCnt = int.Parse(AryTempValue[1]);
				}
				if( sText.Contains("SetMask") )
				{
					string TempValue = sText.Replace("SetMask=", string.Empty);
					string[] AryTempValue = TempValue.Split('^');
				}
				if( sText.Contains("SetPieceType") )
				{
					string TempValue = sText.Replace("SetPieceType=", string.Empty);
					string[] AryTempValue = TempValue.Split('^');
				}
				if( sText.Contains("speech") )
				{					
					m_TalkWindowState.m_Speech = sText.Replace("speech=", string.Empty);					
					m_CurCTT_SubIndex = i + 1;							
					break;
				}		
			}

			if( m_TalkWindowState.m_Speech.Length <= 0 )
			{
				m_TalkBoxFrameObj.SetActive(false);
			}
			else
			{
				m_TalkBoxFrameObj.SetActive(true);
			}
			//씬위치의 캐릭터 인덱스와 좌우위치의 캐릭터 인덱스 선택 동기화
			if( m_FirstOldCharIndexisSame ) //처음에만 한번 동기화
			{
				m_FirstOldCharIndexisSame = false;
				m_OldCharIndex = m_TalkWindowState.m_CharIndex;
			}
			// A change of speaker flips the side between 0 and 1. If speaker 2 was on side 0 and
			// speaker 5 comes next without a charside line, speaker 5 appears on side 1.
			if( m_OldCharIndex != m_TalkWindowState.m_CharIndex )
			{
				m_OldCharIndex = m_TalkWindowState.m_CharIndex;
				if( m_TalkWindowState.m_CharSide == 0 )
				{
					m_TalkWindowState.m_CharSide = 1;
				}
				else if( m_TalkWindowState.m_CharSide == 1 )
				{
					m_TalkWindowState.m_CharSide = 0;
				}
			}			
			
			m_pCurTalkWindowRightFace = m_TalkWindowRightFace[m_TalkWindowState.m_CharSide];			
			TalkTable pCTTTable = Main.m_GameTableManager.Find_TKT_Table(m_TalkWindowState.m_CharIndex);
			if(pCTTTable != null)
			{
				m_TalkWindowState.m_CharName = string.Format("{0}", pCTTTable.CharName[ Main.m_UserData.m_SelectedLanguageIndex ]);
			}
			else
			{
				m_TalkWindowState.m_CharName = string.Empty;
			}

			if( m_TalkWindowState.m_LoadFileName.Length > 0 )
			{
				Object pFile = Resources.Load( m_TalkWindowState.m_LoadFileName );			
				if( pFile != null )
				{
					// The prefab is placed under the main panel with a zeroed local transform, and
					// its AnimatorLink is kept so setaniname can drive it.
					m_pCurAnimatorObj = Instantiate( pFile ) as GameObject;
					if( m_pCurAnimatorObj != null )
					{
						Transform MyObjectTransform = m_pCurAnimatorObj.transform;
						MyObjectTransform.parent = m_MainPanel.gameObject.transform;
						MyObjectTransform.localPosition = Vector3.zero;
						MyObjectTransform.localRotation	= Quaternion.identity;
						MyObjectTransform.localScale = Vector3.one;
						
						m_CurAnimatorLink = m_pCurAnimatorObj.GetComponent<AnimatorLink>() as AnimatorLink;
					}
				}

				m_TalkWindowState.m_LoadFileName = string.Empty;
			}

			// The prefab is loaded above this point, so a setaniname in the same step already
			// targets the new animator. A fade time of 0 switches the animation at once.
			if( m_TalkWindowState.m_SetAniName.Length > 0 )
			{
				if( m_CurAnimatorLink != null )
				{
					m_CurAnimatorLink.m_AnimatorLink.CrossFade( m_TalkWindowState.m_SetAniName, 0.0f );
				}

				m_TalkWindowState.m_SetAniName = string.Empty;
			}

			// The controller is cleared before attaching, so the side holds only the current
			// speaker's face.
			NGUI_IDManager.ClearSubObj( m_pCurTalkWindowRightFace.m_NPCTalkSortOrderController );			
			if( m_TalkWindowState.m_CharIndex != -1 )
				Main.m_TalkWindowManager.AttachFaceObj( m_TalkWindowState.m_CharIndex , m_pCurTalkWindowRightFace.m_NPCTalkSortOrderController );					

			m_pCurTalkWindowRightFace.m_CharName.text = m_TalkWindowState.m_CharName;
			m_pCurTalkWindowRightFace.m_Speech.text = m_TalkWindowState.m_Speech;

			// With no speech text, both faces and the frame are hidden; otherwise only the
			// speaker's side is shown.
			if( m_TalkWindowState.m_Speech.Length > 0 )
			{
				if( m_TalkWindowState.m_CharSide == 0 )
				{
					m_TalkWindowRightFace[0].ShowWindow(true); 	m_TalkWindowRightFace[1].ShowWindow(false);
				}
				else
				{
					m_TalkWindowRightFace[0].ShowWindow(false); m_TalkWindowRightFace[1].ShowWindow(true);
				}
				m_TalkBoxFrameObj.SetActive(true);
			}
			else
			{
				m_TalkBoxFrameObj.SetActive(false);
				m_TalkWindowRightFace[0].ShowWindow(false); m_TalkWindowRightFace[1].ShowWindow(false);
			}
		}
	}

	public void AttachFaceObj( int _iNPCIndex, GameObject _pParent)
	{
		// Returns without attaching anything when the index is -1, when no table row exists, or
		// when the image file name is empty.
		if( _iNPCIndex == -1 )
			return;

		TalkTable pTalkTable = Main.m_GameTableManager.Find_TKT_Table(_iNPCIndex);
		
		string m_strNPCJopChangeImageFileName = string.Empty;
		
		if( pTalkTable != null)
		{
			m_strNPCJopChangeImageFileName = string.Format( "{0}", pTalkTable.ImageFileName );
		}
		
		if( m_strNPCJopChangeImageFileName == string.Empty )
			return;

		GameObject pObj = Instantiate(Resources.Load(m_strNPCJopChangeImageFileName)) as GameObject;
		if( pObj != null )
		{
			Transform pTransfrom = pObj.transform;
			// The loaded face is parented under the given controller and reset to a local
			// identity, so it sits at the controller's origin.
			pTransfrom.parent = _pParent.transform;
			pTransfrom.localPosition = Vector3.zero;
			pTransfrom.localRotation = Quaternion.identity;
			pTransfrom.localScale = Vector3.one;
		}
	}

	// Use this for initialization
	void Start ()
	{		
		
	}

	// Update is called once per frame
	void Update ()
	{
		if( m_isVisible )
		{
            if (Input.GetMouseButtonDown(0))
            {
                // A click only reaches the pass logic through SetTalkPassAction, which drops it
                // unless the current step waits for "mouseclick".
                SetTalkPassAction("mouseclick", 1);
            }

			m_ClickInterval -= Time.deltaTime;

			if( m_TalkPass )
			{				
				m_TalkPass = false;
				ShowNextSpeech();
			}			
		}
	}
}
