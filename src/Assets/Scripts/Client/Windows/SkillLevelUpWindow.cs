/*
 * Shows four princess skill slots, each filled from the skill table using the skill's index and
 * the level held in user data. LoadPrincessSkillLevelState fills those levels from a
 * comma-separated string. REQ_PrincessSkillUpgrade asks the server to raise one skill.
 * RES_PrincessSkillUpgrade writes back the new level and gold and redraws the slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillLevelUpWindow : MonoBehaviour {
	private GameObject m_MainPanel = null;
	public	bool			m_isVisible = false;
	
	private bool			m_InitGUI = false;
	
	SkillListSlot[] m_SlotList = new SkillListSlot[4];
	
	[HideInInspector]
	public void InitGUI(){
		if(m_InitGUI){
			return;
		}
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(6790).gameObject;
		
		for(int i=0; i<m_SlotList.Length ; i++){
			m_SlotList[i] = NGUI_IDManager.FindInID<SkillListSlot>(6791+i);
		}
	}
	
	
	public void OpenWindow(){

		UpdateWindow();
		m_MainPanel.SetActive(true);
		m_isVisible = true;
	}
	
	public void CloseWindow(){
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}

	/// <summary>
	/// Slot i always shows skill type i. m_PrincessSkillLevel must therefore hold at least four
	/// entries, one level per type.
	/// </summary>
	public void UpdateWindow(){
		for(int i =0;i  < m_SlotList.Length ; i++){
			int PrincessLevel		= Main.m_UserData.m_PrincessSkillLevel[i];
			
			PrincessSkillTable pPST	=	Main.m_GameTableManager.Find_PST_Table(i, PrincessLevel);
			
			m_SlotList[i].SetData(pPST);
		}	
	}
	
	void Update () {
	}		
	
#region @PACKET
	
	/// <summary>
	/// Waits in 0.1 s steps while another request is in flight, then sends the skill type to
	/// upgrade.
	/// </summary>
	public IEnumerator REQ_PrincessSkillUpgrade(int _Type){
		while(Main.m_PHPServerLayer.isSending()){
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "princessskillupgrade");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("SkillType", _Type.ToString());

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1"){
		}
	}
	
	/// <summary>
	/// Replies "0", "2" and "3" only show a message. For "1", each record except the final piece
	/// gives type, new level and gold balance. The type is used directly as the index into the
	/// level array.
	/// </summary>
	public string RES_PrincessSkillUpgrade(string _Result, string _text){
		switch(_Result){
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
			break;
		case "2":	// max level
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "max level");
			break;
		case "3":	// not enough gold
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "not enough gold");
			break;
		case "1":
			string[] firstSplit = _text.Split('&');
			string[][] totalData = new string[firstSplit.Length][];
			
			// 두번째 파싱
			for(int i=0; i<firstSplit.Length; i++){
				totalData[i] = firstSplit[i].Split('`');
			}
			
			for(int i=0; i<totalData.Length-1; i++){
				string serverResult	= totalData[i][0];
				
				int _UpgradeType	= int.Parse(totalData[i][1]);
				int _UpgradeLevel	= int.Parse(totalData[i][2]);
				long _MyGold		= long.Parse(totalData[i][3]);
				
				Main.m_UserData.m_PrincessSkillLevel[_UpgradeType] = _UpgradeLevel;
				Main.m_UserData.m_GoldController.SetValue(_MyGold);
				
				UpdateWindow();
			}
			
			break;
		}

		return _Result;
	}	
#endregion	
		
	/// <summary>
	/// An empty string leaves the levels untouched. Otherwise the string needs at least as many
	/// comma-separated integers as the level array has entries; for example, "3,1,0,2" sets four
	/// levels in order.
	/// </summary>
	public void LoadPrincessSkillLevelState(string _strData){
		if(_strData == string.Empty)
			return;
		
		string[] strArr	= _strData.Split(',');
		
		for(int i =0 ;i  < Main.m_UserData.m_PrincessSkillLevel.Length ; i++){
			Main.m_UserData.m_PrincessSkillLevel[i]		= int.Parse(strArr[i]);
		}
	}
}
